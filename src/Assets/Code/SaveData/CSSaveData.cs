/*
 * Stores string and float values by key in XML files under the app's persistent data path, with an
 * in-memory cache. Values go either to a per-account file named through SetFileName or to the
 * shared ClientData.xml, depending on the data type argument. Each save reloads the target file,
 * replaces the key's element and writes the whole file back. Each file has the form Msg > key >
 * sDataType/sMsg, with each value kept in an attribute named after its element. SetFileName clears
 * the cache, so it should run when the account changes and before any logical data is read or
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography;
using LitJson;
using Assets.Code.Framework;
using UnityEngine;

namespace Assets.Code.SaveData
{
    /// <summary>
    /// CSSaveData 
    /// 数据保存类
    /// </summary>
    public class CSSaveData
    {
        #region 自定义函数

        /// <summary>
        /// Read once, when the class is first used.
        /// </summary>
        private static string _FileLocation = Application.persistentDataPath;  //文件路径


        private static string ms_sOtherDataFileName = "ClientData.xml";          //数据文件名

        //key文件
        private static string ms_sLogicalDataFileName;                   //逻辑数据

        //文件名字
        private static string ms_sSaveFileName;                          //数据文件名
                                           
                                           //逻辑数据
        private static Dictionary<string, Dictionary<string, string>> m_AllData = new Dictionary<string, Dictionary<string, string>>();
                                           //返回值
        private static string m_sKey = string.Empty;
        /// <summary>
        /// These three fields carry one save request from the saveData overloads into WriteDataMsg.
        /// They are overwritten on every save.
        /// </summary>
        private static string m_sDataType = string.Empty;
        private static string m_sMsg = string.Empty;

        /// <summary>
        /// 设置逻辑数据文件
        /// </summary>
        /// <param name="sServerAndUserName">服务器和用户名</param>
        public static void SetFileName(string sServerAndUserName)
        {
            // Cached values belong to the previous account's file, so they are dropped when the
            // file name changes.
            m_AllData.Clear();
            if (sServerAndUserName != null)
            {
                // For example "srv1_alice" gives "ClientData_srv1_alice.xml". A null argument
                // falls back to the shared file's name.
                ms_sLogicalDataFileName = "ClientData_" + sServerAndUserName + ".xml";

            }
            else
            {
                ms_sLogicalDataFileName = "ClientData.xml";
            }
        }

        /// <summary>
        /// string类型存储文本
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="sMsg"></param>
        /// <param name="sDataType"></param>
        public static void saveData(string sKey, string sMsg, string sDataType = "逻辑数据")
        {

            m_sKey = sKey;
            m_sDataType = "string";
            // The value is stored as text. The float overload stores fMsg.ToString() and tags the
            // entry "float", and reading gives the text back.
            m_sMsg = ((object)sMsg).ToString();
            WriteDataMsg(sDataType);
        }

        /// <summary>
        /// float类型存储文本
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="fMsg"></param>
        /// <param name="sDataType"></param>
        public static void saveData(string sKey, float fMsg, string sDataType = "逻辑数据")
        {
            m_sKey = sKey;
            m_sDataType = "float";
            m_sMsg = fMsg.ToString();
            WriteDataMsg(sDataType);
        }

        /// <summary>
        /// 根据某个Key,读取出各种类型的值
        /// </summary>
        /// <param name="skey"></param>
        /// <returns></returns>
        private static Dictionary<string, string> readData(string skey)
        {
            // Lookup order: the cache first, then ClientData.xml, then the logical file only if
            // the shared file gave no fields for the key. A key present in both files therefore
            // reads from the shared file.
            Dictionary<string, string> dicSaveData = new Dictionary<string, string>();

            //读取XML对应内容
            if (m_AllData.ContainsKey(skey))
            {
                return m_AllData[skey];
            }
            dicSaveData = ReadXml(skey, ms_sOtherDataFileName);
            if (dicSaveData.Count <= 0)
            {
                dicSaveData = ReadXml(skey, ms_sLogicalDataFileName);
            }

            return dicSaveData;

        }


        /// <summary>
        /// 根据某个Key,取出里面的值
        /// </summary>
        /// <param name="skey"></param>
        /// <returns></returns>
        public static string GetData(string skey)
        {
            // Returns an empty string when the key is found in neither the cache nor either file.
            string sValue = string.Empty;
            Dictionary<string, string> dicSaveData = readData(skey);
            if (dicSaveData.ContainsKey("sMsg"))
            {
                sValue = dicSaveData["sMsg"];
            }
            return sValue;

        }

        /// <summary>
        /// 读取XML文件,
        ///  如果XML不存在，则返回空数据
        /// </summary>
        /// <param name="skey"></param>

        static Dictionary<string, string> ReadXml(string skey, string sFileName)
        {
            // A missing file gives an empty dictionary. A file without a Msg root makes ChildNodes
            // fail on null, because nothing here guards it.
            Dictionary<string, string> dicSaveData = new Dictionary<string, string>();
            //判断，如果文件不存在，直接返回
            if (!System.IO.File.Exists(_FileLocation + "/" + sFileName))
            {
                return dicSaveData;
            }
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while it loads.
            xmldoc.XmlResolver = null;

            xmldoc.Load(_FileLocation + "/" + sFileName);


            XmlNode element = xmldoc.SelectSingleNode("Msg");

            XmlNodeList nodelist = element.ChildNodes;

            // If the key occurs more than once, later elements overwrite earlier fields.
            foreach (XmlElement childnode in nodelist)
            {
                if (childnode.Name == skey)
                {
                    foreach (XmlElement _childnode in childnode.ChildNodes)
                    {
                        dicSaveData[_childnode.Name] = _childnode.GetAttribute(_childnode.Name);
                    }
                }
            }

            // The cache is refreshed only for keys it already holds. New keys enter the cache when
            // they are saved.
            if (m_AllData.ContainsKey(skey))
            {
                m_AllData[skey] = dicSaveData;
            }

            return dicSaveData;
        }

        /// <summary>
        /// 将当前数据写入对应的XML文件
        /// </summary>
        /// <param name="sDataType"></param>
        private static void WriteDataMsg(string sDataType)
        {
            try
            {
                //判断分类，是否为逻辑数据，非逻辑数据存储在另外一个文件里面
                if (sDataType == "逻辑数据")
                {
                    ms_sSaveFileName = ms_sLogicalDataFileName;
                }
                else
                {
                    ms_sSaveFileName = ms_sOtherDataFileName;
                }
                //存储文本  重新写入，情况key,默认情况不加密
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                XmlNode element = null;
                // For a new file, the Msg root is created here and attached to the document
                // further down.
                if (!System.IO.File.Exists(_FileLocation + "/" + ms_sSaveFileName))
                {
                    //判断，如果文件不存在，创建一个文件，并且创建对应跟元素
                    element = xmldoc.CreateElement("Msg");
                }
                else
                {
                    xmldoc.Load(_FileLocation + "/" + ms_sSaveFileName);
                    element = xmldoc.SelectSingleNode("Msg");
                    //存在，则要查找对应Key,
                    XmlNodeList nodelist = element.ChildNodes;
                    foreach (XmlElement childnode in nodelist)
                    {
                        // Only the first element with this key is removed before the new one is
                        // added, so the key ends up at the end of Msg.
                        if (childnode.Name == m_sKey)
                        {
                            childnode.ParentNode.RemoveChild(childnode);
                            break;
                        }
                    }
                }

                // The key becomes an element name, so it must be a valid XML name. If not,
                // CreateElement throws and the catch below ignores it.
                XmlElement msgNode = xmldoc.CreateElement(m_sKey);


                XmlElement[] cds = new XmlElement[3];

                //存储值类型
                cds[0] = xmldoc.CreateElement("sDataType");
                cds[0].SetAttribute("sDataType", m_sDataType);

                //存储值
                cds[1] = xmldoc.CreateElement("sMsg");
                cds[1].SetAttribute("sMsg", ((object)m_sMsg).ToString());


                for (int i = 0; i < 2; i++)
                {
                    //存储到新的节点上面去
                    msgNode.AppendChild(cds[i]);
                    // The cache is updated with the same values that are written, so a later
                    // GetData returns them without reading the file.
                    if (m_AllData.ContainsKey(m_sKey))
                    {
                        m_AllData[m_sKey]["sDataType"] = m_sDataType;
                        m_AllData[m_sKey]["sMsg"] = m_sMsg;
                    }
                    else
                    {
                        Dictionary<string, string> dicSaveData = new Dictionary<string, string>();
                        dicSaveData["sDataType"] = m_sDataType;
                        dicSaveData["sMsg"] = m_sMsg;
                        m_AllData[m_sKey] = dicSaveData;
                    }

                }

                element.AppendChild(msgNode);
                // For a loaded file the root is already the document element, so this appends the
                // node already in place. For a new file it attaches the new root.
                xmldoc.AppendChild(element);


                xmldoc.Save(_FileLocation + "/" + ms_sSaveFileName);
            }
            catch (Exception ex)
            {
                // Only access errors show a notice; all other write failures are swallowed with no
                // sign.
                if (ex is UnauthorizedAccessException)
                {
                    // Shows static text "81052" from config.
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81052"));
                }
            }
        }

        #endregion
    }
}
