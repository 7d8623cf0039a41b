/*
 * Read-only record of one load request: a callback, a path, an array of file paths and the
 * expected asset type. All four values are set only in the constructor.
 */
using System;

namespace GameLogic.Load
{
    class CSLoadMsg
    {
        /// <summary>
        /// The array is stored by reference, so later changes the caller makes to arrfilePath show
        /// up through f_arrfilePath.
        /// </summary>
        public CSLoadMsg(SCR_ResourcesLoad.ResourcesLoadCallback funCallBack,string sPath,string[] arrfilePath,Type typeFile)
        {
            m_funCallBack = funCallBack;
            m_arrfilePath = arrfilePath;
            m_typeFile = typeFile;
            m_sLoadfilePath = sPath;
        }

        SCR_ResourcesLoad.ResourcesLoadCallback m_funCallBack;

        public SCR_ResourcesLoad.ResourcesLoadCallback f_funCallBack
        {
            get
            {
                return m_funCallBack;
            }
        }

        string[] m_arrfilePath;
        public string[] f_arrfilePath
        {
            get
            {
                return m_arrfilePath;
            }
        }

        Type m_typeFile;
        public Type f_typeFile
        {
            get
            {
                return m_typeFile;
            }
        }

        string m_sLoadfilePath;
        public string f_sLoadfilePath
        {
            get
            {
                return m_sLoadfilePath;
            }
        }
    }
}
