/*
 * Tracks loaded AssetBundles across scene changes with two maps. Calls must come in this order.
 * First, PreLoadSceneAseet runs before the new scene loads, turning the current map into the
 * "last" map and starting an empty one. Next, loads in the new scene register bundles with
 * AddBundleInNowScene. Finally, after loading, DelLastSceneBundle unloads each old bundle that was
 * not registered again. For example, a bundle named "ui" that is added again in the new scene
 * survives.
 */
using GameLogic.Load;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic.Load
{
    class CSAssetBundleData
    {
        static Dictionary<string, AssetBundle> m_dicNowSceneBundle = new Dictionary<string, AssetBundle>();//当前场景已加载的LoadAsyn的ab映射
        static Dictionary<string, AssetBundle> m_dicLastSceneBundle = new Dictionary<string, AssetBundle>();//记录上个场景在切换场景之前待释放的ab.

        /// <summary>
        /// 当前场景加载ab时调用
        /// </summary>
        public static void AddBundleInNowScene(string sBundleName, AssetBundle Bundle) {
            // Registering the same name again replaces the stored bundle.
            m_dicNowSceneBundle[sBundleName] = Bundle;
        }

        /// <summary>
        /// 在载入新场景之后要清除掉上个场景占用的ab包
        /// </summary>
        public static void DelLastSceneBundle()
        {
            foreach (var nowBundleItem in m_dicLastSceneBundle)
            {
                if (!m_dicNowSceneBundle.ContainsKey(nowBundleItem.Key))
                {
                    AssetBundle thisAssetBundle = nowBundleItem.Value;
                    SCR_ResourcesLoad.RemoveAlreadyLoadAsset(nowBundleItem.Key);
                    // Unload(false) frees the bundle but keeps assets already loaded from it. The
                    // loader's cache entry for it is removed first.
                    thisAssetBundle.Unload(false);
                }
            }
            m_dicLastSceneBundle.Clear();
        }

        /// <summary>
        /// 在载入场景之前调用
        /// </summary>
        public static void PreLoadSceneAseet()
        {
            // The old map object itself becomes the "last" map, with no copy made.
            m_dicLastSceneBundle = m_dicNowSceneBundle;
            m_dicNowSceneBundle = new Dictionary<string, AssetBundle>();

        }
    }
}
