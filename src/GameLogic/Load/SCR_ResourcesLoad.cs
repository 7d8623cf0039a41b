/*
 * Loads Unity assets either straight from Resources or from AssetBundle files under the persistent
 * data path, and hands each result to a callback. Paths listed in the bundle table are queued as
 * load messages and served one at a time by the instance registered in Awake. A static flag keeps
 * a second run from starting while one is active, so requests made from inside a callback join the
 * running queue. For each request, every listed bundle that is neither cached nor on the remote
 * list is read from disk and cached, and the main asset of the last listed bundle is passed back.
 * The setters and SetLoadURLFileList must fill the static tables before any bundle request is
 * made.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

namespace GameLogic.Load{
    /// <summary>
    /// 资源加载器
    /// </summary>
    public class SCR_ResourcesLoad : MonoBehaviour
    {
        /// <summary>
        /// 资源加载完成回调
        /// </summary>
        /// <param name="obj">Object.</param>
        public delegate void ResourcesLoadCallback(UnityEngine.Object obj);

        /// <summary>
        /// Set in Awake and used to start the queue, so an instance must have woken before the
        /// first bundle request.
        /// </summary>
        static SCR_ResourcesLoad g_ResourcesLoad;
        //文件键值对list,为可变的比较多的资源
        static Dictionary<string, int> m_dicAssetBundle = new Dictionary<string, int>();

        //资源是否正在加载中
        static bool bIsLoadingAssetBundle = false;

        //文件路径list,为可变比较多的资源
        static Dictionary<string, string[]> m_dicFilePathList = new Dictionary<string, string[]>();

        //本地资源路径索引列表,为可变的资源
        static Dictionary<string, string[]> m_dicLocalFilePathList = new Dictionary<string, string[]>();

        //文件加载消息,用于顺序加载资源使用
        static List<CSLoadMsg> lstLoadMsg = new List<CSLoadMsg>();

        public static bool m_bIsDevelop = true;    // 是否是开发人员模式

        //已经加载过的资源
        static Dictionary<string, UnityEngine.Object> dicAlreadyLoadAsset = new Dictionary<string, UnityEngine.Object>();

        //资源包集合列表
        static Dictionary<string, AssetBundle> m_dicRelyOnAsset = new Dictionary<string, AssetBundle>();

        //资源远程文件地址列表,及资源大小
        static Dictionary<string, int> m_dicLoadURLFile = new Dictionary<string, int>();

        //本地资源包路径
        static string m_sLocalBundlePath = Application.persistentDataPath + "/AssetBundle/";

        //设置包资源文件列表
        public static Dictionary<string, int> f_dicAssetBundle
        {
            // Replaces the whole table. A path goes through bundles only if it is a key here, and
            // each such key must also be a key of the file path list.
            set { m_dicAssetBundle = value; }
        }

        //设置远程资源路径列表
        public static Dictionary<string, string[]> f_dicFilePathList
        {
            // Values are bundle file names relative to the local bundle folder. LoadAsset treats
            // the last one as the main bundle, so each array needs at least one entry.
            set { m_dicFilePathList = value; }
        }

        //设置本地资源路径列表
        public static Dictionary<string, string[]> f_dicLocalFilePathList
        {
            set { m_dicLocalFilePathList = value; }
        }

        //是否是开发模式
        public static bool f_bIsDevelop
        {
            set { m_bIsDevelop = value; }
        }

        void Awake()
        {
            // Registers this instance as the one that runs the queue. A later Awake replaces it.
            g_ResourcesLoad = this;
        }

        /// <summary>
        /// 同步加载资源
        /// </summary>
        /// <returns>The load.</returns>
        /// <param name="sPath">S path.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T ResourcesLoad<T>(string sPath) where T : UnityEngine.Object
        {
            // Skips the bundle tables and the queue, so it only finds assets under a Resources
            // folder.
            return Resources.Load<T>(sPath);
        }

        /// <summary>
        /// 资源加载
        /// </summary>
        /// <param name="Callback">Callback.</param>
        /// <param name="sPath">加载路径.</param>
        /// <param name="typeFile">文件类型.</param>
        public static void ResourcesLoad(ResourcesLoadCallback Callback, string sPath, System.Type typeFile)
        {
            // Paths with no bundle entry are loaded from Resources at once, and the callback fires
            // before this method returns, with null when nothing is found.
            if (!m_dicAssetBundle.ContainsKey(sPath))
            {
                UnityEngine.Object obj = Resources.Load(sPath, typeFile);
                if (Callback != null)
                {
                    Callback(obj);
                }
                return;
            }


            // Throws KeyNotFoundException if the bundle table lists sPath but the file path list
            // does not.
            string[] arrFilePath = m_dicFilePathList[sPath];

            CSLoadMsg LoadMsg = new CSLoadMsg(Callback, sPath, arrFilePath, typeFile);
            lstLoadMsg.Add(LoadMsg);

            // Starts a run only when none is active. During a run, including from inside a
            // callback, the new message is appended and served after the ones ahead of it.
            if (bIsLoadingAssetBundle == false)
            {
                g_ResourcesLoad.LoadAssetBundle();
            }
        }

        /// <summary>
        /// 加载资源包
        /// </summary>
        void LoadAssetBundle()
        {
            // Always serves the head of the list. The message stays there until LoadAsset removes
            // it, so the head is also the request in progress.
            if (lstLoadMsg.Count > 0)
            {
                bIsLoadingAssetBundle = true;
                ResourcesLoadCallback Callback = lstLoadMsg[0].f_funCallBack;
                string[] arrfilePath = lstLoadMsg[0].f_arrfilePath;
                System.Type typeFile = lstLoadMsg[0].f_typeFile;
                string _sLoadfilePath = lstLoadMsg[0].f_sLoadfilePath;
                LoadAsset(Callback, _sLoadfilePath, arrfilePath, typeFile);
            }
            else
            {
                // Clearing the flag once the list is empty lets the next ResourcesLoad call start
                // a new run.
                bIsLoadingAssetBundle = false;
            }
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="Callback">Callback.</param>
        /// <param name="sLoadFilePath">Load file path.</param>
        /// <param name="arrPath">Bundle paths.</param>
        /// <param name="typeFile">Type file.</param>
        void LoadAsset(ResourcesLoadCallback Callback, string sLoadFilePath, string[] arrPath, System.Type typeFile)
        {
            // 本地Unity3D包地址
            string strLocalAssetBundleUrlPath = string.Empty;

            // 获取包的主包
            string keyMainAssetBundleKey = string.Empty;

            // 载入文件
            if (m_sLocalBundlePath != null)
            {
              
                //判断是否需要加载其他资源包中的资源段
                for (int i = 0; i < arrPath.Length; ++i)
                {
                    // A bundle is read from disk only once. Cached bundles are reused, and names
                    // put on the remote list by SetLoadURLFileList are not read locally.
                    if (!m_dicRelyOnAsset.ContainsKey(arrPath[i]) && !m_dicLoadURLFile.ContainsKey(arrPath[i]))
                    {
                        // 本地Unity3D包地址
                        strLocalAssetBundleUrlPath = m_sLocalBundlePath + arrPath[i];

                        // 载入本地包
                        AssetBundle LocalAsseBundle = AssetBundle.LoadFromFile(strLocalAssetBundleUrlPath);

                        // 添加到已经加载资源
                        dicAlreadyLoadAsset[arrPath[i]] = LocalAsseBundle.mainAsset;

                        // 如果之前没有加载
                        if (!m_dicRelyOnAsset.ContainsKey(arrPath[i]))
                        {
                            // Cached under its file name so that later requests sharing this
                            // dependency reuse it. The bundle is also registered with the current
                            // scene's bundle data.
                            m_dicRelyOnAsset[arrPath[i]] = LocalAsseBundle;
                        }

                        // 在当前场景-添加资源包缓存
                        CSAssetBundleData.AddBundleInNowScene(arrPath[i], LocalAsseBundle);
                    }
                }

                // 主包键值
                keyMainAssetBundleKey = arrPath[arrPath.Length - 1];
            }

            //获取当前要加载的资源
            UnityEngine.Object obj = null;

            // A main bundle only listed remotely and not loaded yet leaves obj null.
            if (dicAlreadyLoadAsset.ContainsKey(sLoadFilePath))
            {
                // The main bundle key is the last entry of the path array, so dependencies must
                // come first. For example, with ["shared", "hero"] the result comes from "hero".
                obj = dicAlreadyLoadAsset[keyMainAssetBundleKey];
            }
            else if (m_dicRelyOnAsset.ContainsKey(keyMainAssetBundleKey))
            {
                // Covers a main bundle that an earlier request already loaded and cached.
                obj = m_dicRelyOnAsset[keyMainAssetBundleKey].mainAsset;
            }

            //上一次加载完毕后从队列中移除
            lstLoadMsg.RemoveAt(0);

            //执行资源加载完成后的回调
            if (Callback != null)
            {
                // The message is removed before this call, so a bundle request queued by the
                // callback sees the flag still set and is served by the call that follows. Each
                // queued message adds a LoadAssetBundle/LoadAsset pair to the call stack until the
                // list empties.
                Callback(obj);
            }

            //载入下一个资源
            LoadAssetBundle();
        }

        /// <summary>
        /// 设置URL包资源路径
        /// </summary>
        public static void SetLoadURLFileList()
        {
            // 文件夹路径
            string strFilePath = string.Empty;

            // Each key keeps its directory and has its full path flattened with underscores,
            // keeping the same int value. For example, with '/' as separator, "ui/panel" becomes
            // "ui/Assets_Resources_ui_panel". Existing entries are not cleared, so a repeat call
            // only adds or overwrites.
            foreach (KeyValuePair<string, int> pair in m_dicAssetBundle)
            {
                // 获取路径字符串中的文件夹路径
                strFilePath = Path.GetDirectoryName(pair.Key);

                // 重定向实际路径,Editor路径
                m_dicLoadURLFile[strFilePath + "/Assets_Resources_" + pair.Key.Replace("/", "_")] = pair.Value;
            }
        }

        /// <summary>
        /// 移除已经被加载的
        /// </summary>
        /// <param name="sBundleLoadFilePath">Bundle load file path.</param>
        public static void RemoveAlreadyLoadAsset(string sBundleLoadFilePath)
        {
            // Drops only the cached bundle reference. The stored main asset stays in the
            // already-loaded table and the bundle is not unloaded here, so a later request naming
            // it reads it from disk again unless it is on the remote list.
            m_dicRelyOnAsset.Remove(sBundleLoadFilePath);
        }
    }
}
