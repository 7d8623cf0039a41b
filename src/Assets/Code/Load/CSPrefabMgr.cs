/*
 * Creates instances of assets from Resources paths, mostly by key through
 * CSObjectPathData.GetObjectPath. The synchronous variants load through
 * SCR_ResourcesLoad.ResourcesLoad. The coroutine variants call Resources.Load and hand the
 * instance to an asyncCallback. The UI variants then parent the copy, reset its scale and either
 * place it at a given local position or stretch its RectTransform over the parent. Coroutines only
 * run once a MonoBehaviour passes them to StartCoroutine, as SCR_AsyncLoadUIMgr does.
 */
using UnityEngine;
using System.Collections;
using System;
using GameLogic.Load;
using PigeonCoopToolkit.Effects.Trails;



namespace Assets.Code.Load
{
    class CSPrefabMgr
    {
        private CSPrefabMgr()
        {
        }

        private static CSPrefabMgr ms_instance;

        /// <summary>
        /// Created on first access and then reused. The class holds no instance state, so the
        /// instance only gives callers one shared access point.
        /// </summary>
        public static CSPrefabMgr f_instance
        {
            get {
                if (ms_instance == null)
                {
                    ms_instance = new CSPrefabMgr();
                }

                return ms_instance;
            }
        }


        /// <summary>
        /// The prefab's own scale and position are overwritten after parenting. Because vecPos is a
        /// Vector2, the local z always ends up 0. A null parentTransform leaves the object at the
        /// scene root.
        /// </summary>
        public GameObject CreateUIGameObject(string sName , Vector2 vecPos , Transform parentTransform = null  )
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            if (!string.IsNullOrEmpty(sPath))
            {
                GameObject go = UnityEngine.GameObject.Instantiate(GameLogic.Load.SCR_ResourcesLoad.ResourcesLoad<GameObject>(sPath)) as GameObject;

                if (go != null)
                {
                    go.transform.SetParent(parentTransform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = vecPos;
                }

                return go;
            }

            return null;
        }

        public GameObject CreateUIGameObjectBeAdapt(string sName, Vector2 vecPos, Transform parentTransform = null)
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            if (!string.IsNullOrEmpty(sPath))
            {
                GameObject go = UnityEngine.GameObject.Instantiate(GameLogic.Load.SCR_ResourcesLoad.ResourcesLoad<GameObject>(sPath)) as GameObject;

                if (go != null)
                {
                    go.transform.SetParent(parentTransform);
                    go.transform.localScale = Vector3.one;
                    // Zeroing both offsets makes the rect fill its anchor area, so with stretch
                    // anchors the panel covers its parent. The prefab root must carry a
                    // RectTransform, because GetComponent is dereferenced directly.
                    go.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                    go.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                    // Reset after the offsets so the pivot sits at the parent's origin; vecPos
                    // plays no part in this variant.
                    go.transform.localPosition = Vector3.zero;
                }

                return go;
            }

            return null;
        }


        public T CreateAsset<T>(string sName) where T : UnityEngine.Object
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            if (!string.IsNullOrEmpty(sPath))
            {
                T obj = UnityEngine.Object.Instantiate(GameLogic.Load.SCR_ResourcesLoad.ResourcesLoad<T>(sPath));
                // Renaming to the key replaces Unity's default "(Clone)" name on the copy.
                obj.name = sName;
                return obj;
            }

            return null;
        }
        /// <summary>
        /// Skips the key table and takes a raw Resources path; the copy keeps Unity's default clone
        /// name.
        /// </summary>
        public T CreateAssetByPath<T>(string sPath) where T : UnityEngine.Object
        {
            if (!string.IsNullOrEmpty(sPath))
            {
                T obj = UnityEngine.Object.Instantiate(GameLogic.Load.SCR_ResourcesLoad.ResourcesLoad<T>(sPath));
                return obj;
            }

            return null;
        }
        public GameObject CreateGameObject(string sName)
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            if (!string.IsNullOrEmpty(sPath))
            {
                GameObject go = UnityEngine.GameObject.Instantiate(GameLogic.Load.SCR_ResourcesLoad.ResourcesLoad<GameObject>(sPath)) as GameObject;
                go.name = sName;
                return go;
            }

            return null;
        }

        /// <summary>
        /// isAdapt chooses between the stretch layout of CreateUIGameObjectBeAdapt and the
        /// positioned layout of CreateUIGameObject. For an unknown key the coroutine ends without
        /// ever invoking callback.
        /// </summary>
        public IEnumerator AsyncCreateUIGameObject(  string sName, Vector2 vecPos, Transform parentTransform = null, asyncCallback callback = null , bool isAdapt = false)
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            if (!string.IsNullOrEmpty(sPath))
            {
                GameObject go = UnityEngine.GameObject.Instantiate(Resources.Load(sPath, typeof(GameObject)) as GameObject) as GameObject;
                // Yielding an ordinary object makes Unity resume the coroutine one frame later.
                // During that frame the instance already exists, unparented, at its prefab
                // transform.
                yield return go;

                if (go != null)
                {
                    go.transform.SetParent(parentTransform);
                    go.transform.localScale = Vector3.one;
                    if (isAdapt)
                    {
                        go.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                        go.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                        go.transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        go.transform.localPosition = vecPos;
                    }
                }

                if (callback != null)
                {
                    // The callback receives the instance only after it has been parented, scaled
                    // and placed.
                    callback.Invoke(go);
                }
            }
        }

        /// <summary>
        /// Does no parenting or placement, so the callback has to position the object, as
        /// SCR_AsyncLoadUIMgr.LoadMainSceneEffectLatter does.
        /// </summary>
        public IEnumerator AsyncCreateGameObject(String sName, asyncCallback callback)
        {
            string sPath = CSObjectPathData.GetObjectPath(sName);
            GameObject go = UnityEngine.GameObject.Instantiate(Resources.Load(sPath, typeof(GameObject)) as GameObject) as GameObject;
            yield return go;
            callback(go);
        }
        public IEnumerator AsyncCreateGameObjectByPath(String sPath, asyncCallback callback)
        {
            GameObject go = UnityEngine.GameObject.Instantiate(Resources.Load(sPath, typeof(GameObject)) as GameObject) as GameObject;
            yield return go;
            callback(go);
        }
        public GameObject CreateGameObjectByPath(string sPath)
        {
            if (!string.IsNullOrEmpty(sPath))
            {
                GameObject go = UnityEngine.GameObject.Instantiate(GameLogic.Load.SCR_ResourcesLoad.ResourcesLoad<GameObject>(sPath)) as GameObject;
                return go;
            }

            return null;
        }
        /// <summary>
        /// GetComponentsInChildren is called with includeInactive true, so disabled children are
        /// affected too. ClearSystem(true) runs whether bEnable is true or false.
        /// </summary>
        public static void SetTrailRendererEnable(Transform trans, bool bEnable)
        {
            SmokePlume[] arrayRenderer = trans.GetComponentsInChildren<SmokePlume>(true);
            for (int i = 0, lenth = arrayRenderer.Length; i < lenth; i++)
            {
                arrayRenderer[i].Emit = bEnable;
                arrayRenderer[i].ClearSystem(true);
            }
        }

    }
}
