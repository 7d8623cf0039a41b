/*
 * Startup component that holds the global language, country and currency and bootstraps the game.
 * Awake forces fullscreen and chooses the language from save data or the system language. Only in
 * the scene named "LoginScene" does it also read the battle-show flag, set sleep and frame-rate
 * settings and add the manager components. In every scene it creates the login panel, and it adds
 * the main tools panel unless the scene is "LoginExScene". Country and currency are stored
 * separately; each getter falls back on the other when its own value is None, using a fixed
 * six-pair table.
 */
using Assets.Code.Load;
using Assets.Code.SaveData;
using GameLogic.Load;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏启动类
/// </summary>
namespace Assets.Code.Framework
{
    class SCR_GameMain : MonoBehaviour
    {
        static Language m_eLanguage = Language.EN;
        public static Language f_eLanguage
        {
            get
            {
                return m_eLanguage;
            }
            set
            {
                m_eLanguage = value;
            }
        }

        static Country m_eCountry;
        /// <summary>
        /// When both fields are None, GetCountryByCurrency(None) finds no entry, so the result is
        /// Country.US.
        /// </summary>
        public static Country f_eCountry
        {
            get
            {
                if (m_eCountry == Country.None)
                {
                    return GetCountryByCurrency(m_eCurrency);
                }
                else
                {
                    return m_eCountry;
                }
            }
            set
            {
                m_eCountry = value;
            }
        }
        static Currency m_eCurrency;
        public static Currency f_eCurrency
        {
            // This getter passes the raw m_eCountry field, not the f_eCountry property, so the two
            // getters never call each other in a loop. With both fields None it returns
            // Currency.USD.
            get
            {
                if (m_eCurrency == Currency.None)
                {
                    return GetCurrencyByCountry(m_eCountry);
                }
                else
                {
                    return m_eCurrency;
                }
            }
            set
            {
                m_eCurrency = value;
            }
        }
        /// <summary>
        /// 根据货币类型返回国家
        /// </summary>
        static Country GetCountryByCurrency(Currency thisCurrency)
        {
            // The table is rebuilt and searched linearly on every call. For example, CAD gives CA;
            // any currency not listed, None included, gives US.
            Dictionary<Currency, Country> mDicTemp = new Dictionary<Currency, Country>();
            mDicTemp.Add(Currency.CNY, Country.CN);
            mDicTemp.Add(Currency.USD, Country.US);
            mDicTemp.Add(Currency.CAD, Country.CA);
            mDicTemp.Add(Currency.PHP, Country.PH);
            mDicTemp.Add(Currency.NOK, Country.NO);
            mDicTemp.Add(Currency.SEK, Country.SE);
            foreach (KeyValuePair<Currency, Country> item in mDicTemp)
            {
                if (thisCurrency == item.Key)
                {
                    return item.Value;
                }
            }
            return Country.US;
        }

        /// <summary>
        /// 根据国家返回货币类型
        /// </summary>
        static Currency GetCurrencyByCountry(Country thisCountry)
        {
            // Mirror of GetCountryByCurrency. For example, SE gives SEK; any country not listed,
            // None included, gives USD.
            Dictionary<Country, Currency> mDicTemp = new Dictionary<Country, Currency>();
            mDicTemp.Add(Country.CN, Currency.CNY);
            mDicTemp.Add(Country.US, Currency.USD);
            mDicTemp.Add(Country.CA, Currency.CAD);
            mDicTemp.Add(Country.PH, Currency.PHP);
            mDicTemp.Add(Country.NO, Currency.NOK);
            mDicTemp.Add(Country.SE, Currency.SEK);
            foreach (KeyValuePair<Country, Currency> item in mDicTemp)
            {
                if (thisCountry == item.Key)
                {
                    return item.Value;
                }
            }
            return Currency.USD;
        }


        void Awake()
        {
            Screen.fullScreen = true;

            f_eLanguage = SetLanguage();
            // Scenes other than "LoginScene" skip the battle flag, the frame settings and the
            // manager components, but still get the login UI below.
            if (SceneManager.GetActiveScene().name == "LoginScene")
            {
                SceneBase.m_bBattleShow = GetBattleShowState();
                SetGameParameter();
                AddComponentScripts();

            }
            //创建登录界面
            CreateLoginUI();


        }



        Language SetLanguage()
        {
            //先检查存档是否有语言, 有就直接使用
            if (!string.IsNullOrEmpty(CSSaveData.GetData("Language")))
            {
                // The saved text must be the exact name of a Language member, because Enum.Parse
                // throws on anything else.
                return (Language)System.Enum.Parse(typeof(Language), CSSaveData.GetData("Language"));
            }
            else
            {
                //没有, 使用手机的语言
                //简体中文
                if (Application.systemLanguage.ToString() == "Chinese" ||
                    Application.systemLanguage.ToString() == "ChineseSimplified" ||
                    Application.systemLanguage.ToString() == "ChineseTraditional")
                {
                    // Traditional Chinese is also mapped to zh_CN here.
                    return Language.zh_CN;
                }
                else
                {
                    //其余都用英文
                    return Language.EN;
                }
            }
        }

        private bool GetBattleShowState()
        {
            if (!string.IsNullOrEmpty(CSSaveData.GetData("BattleShow")))
            {
                // bool.Parse accepts "True" or "False" in any letter case. When the key is missing
                // or empty, the default is true.
                return bool.Parse(CSSaveData.GetData("BattleShow"));
            }
            else
            {
                return true;
            }
        }

        private void SetGameParameter()
        {
            // -1 is Unity's SleepTimeout.NeverSleep, so the screen never dims while the game runs.
            Screen.sleepTimeout = -1;
            Application.targetFrameRate = 30;
        }

        void AddComponentScripts()
        {
            // The four managers are attached to this same GameObject, so they share its lifetime.
            gameObject.AddComponent<SCR_TickMgr>();
            gameObject.AddComponent<SCR_UIPool>();
            gameObject.AddComponent<SCR_TextEffect>();
            gameObject.AddComponent<SCR_MsgPush>();
        }

        /// <summary>
        /// 创建登陆界面，与多人相关的
        /// </summary>
        void CreateLoginUI()
        {
            // The panel is kept in the static m_objLoginPanel so other code can reach it.
            m_objLoginPanel = CSPrefabMgr.f_instance.CreateUIGameObject("PRE_LoginPanel", Vector3.zero);

            if (SceneManager.GetActiveScene().name != "LoginExScene")
            {
                CSPrefabMgr.f_instance.CreateUIGameObject("PRE_MainTools", Vector3.zero);
            }

        }

        public static GameObject m_objLoginPanel = null;//游戏初始界面，写这里

        public static bool m_bIsOpenAccount;//是否进入账号管理界面 
    }
}
