/*
 * Singleton that returns a Sprite for a prefab name by trying three sources in turn. First comes a
 * localized prefab from LanguageTool, then "NewRes/Prefabs/Sprite/" plus the name, and last a
 * fixed placeholder prefab with a warning logged. In every case the sprite is read from the
 * prefab's SpriteRenderer, so each prefab is expected to carry one.
 */
using UnityEngine;

namespace GameLogic.Load
{
    class CSLoadAtlas
    {
        static CSLoadAtlas ms_instance;
        CSLoadAtlas()
        {

        }
        public Sprite LoadSprite(string sPrefabName)
     {
            //首先是非英文预设(英文会直接读Asset)
            GameObject unEnglishObj = LanguageTool.UIToEnglishOrNot(sPrefabName);
            if (unEnglishObj != null)
            {
                Sprite thisSprite0 = unEnglishObj.GetComponent<SpriteRenderer>().sprite;
                return thisSprite0;
            }

            //然后是NewRes/Prefabs目录
            string sLoadPrefabPath1 = "NewRes/Prefabs/Sprite/"+sPrefabName;
            GameObject thisGameObject1 = SCR_ResourcesLoad.ResourcesLoad<GameObject>(sLoadPrefabPath1);
            if (thisGameObject1 != null)
            {
                Sprite thisSprite1 = thisGameObject1.GetComponent<SpriteRenderer>().sprite;
                return thisSprite1;
            }

            //若上述两种都没有的时候读取空的Sprite
            Debug.LogWarning("不存在预设NewRes/Prefabs/Sprite/"+ sPrefabName);

            // The placeholder path is fixed, so every missing sprite shows the same image.
            sLoadPrefabPath1 = "NewRes/Prefabs/Sprite/MainLineUI/renwuxinxidi";

            GameObject thisGameObject = SCR_ResourcesLoad.ResourcesLoad<GameObject>(sLoadPrefabPath1);
            Sprite thisSprite = thisGameObject.GetComponent<SpriteRenderer>().sprite;
            return thisSprite;
        }

        public static CSLoadAtlas f_instance
        {
            get
            {
                if (ms_instance == null)
                    ms_instance = new CSLoadAtlas();
                return ms_instance;
            }
        }
    }
}
