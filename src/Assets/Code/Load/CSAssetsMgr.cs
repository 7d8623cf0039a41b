/*
 * Lazily created singleton that loads materials and textures through SCR_ResourcesLoad. For
 * materials, a name is first turned into a resource path by CSObjectPathData. The private
 * constructor makes f_instance the only way to get the object.
 */
using GameLogic.Load;
using UnityEngine;

namespace Assets.Code.Load
{
    class CSAssetsMgr
    {
        static CSAssetsMgr ms_instance;
        CSAssetsMgr()
        {
        }

        public static CSAssetsMgr f_instance
        {
            get
            {
                if (ms_instance == null)
                    ms_instance = new CSAssetsMgr();
                return ms_instance;
            }
        }

        /// <summary>
        /// 根据名字创建材质
        /// </summary>
        public Material CreateMaterial(string sName)
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            if (!string.IsNullOrEmpty(sPath))
            {
                // Instantiating gives the caller its own copy, so changing it does not touch the
                // loaded asset. Renaming the copy drops the "(Clone)" suffix Unity adds.
                Material thisMaterial = Object.Instantiate(SCR_ResourcesLoad.ResourcesLoad<Material>(sPath));
                thisMaterial.name = sName;
                return thisMaterial;
            }
            // An unknown name, whose path comes back null or empty, gives null instead of
            // throwing.
            return null;
        }

        /// <summary>
        /// 加载材质
        /// </summary>
        public Material LoadMaterial(string sName)
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            if (!string.IsNullOrEmpty(sPath))
            {
                // Unlike CreateMaterial, this returns whatever ResourcesLoad gives back, without
                // making a copy.
                Material thisMaterial = SCR_ResourcesLoad.ResourcesLoad<Material>(sPath);
                return thisMaterial;
            }
            return null;
        }

        /// <summary>
        ///  加载贴图资源
        /// </summary>
        public Texture LoadTexture(string sPath)
        {
            // LoadTexture takes a resource path directly, with no name lookup; a null or empty
            // path gives null.
            if (!string.IsNullOrEmpty(sPath))
            {
                Texture thisTexture = SCR_ResourcesLoad.ResourcesLoad<Texture>(sPath);
                return thisTexture;
            }
            return null;
        }
    }
}
