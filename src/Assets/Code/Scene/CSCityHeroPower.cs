/*
 * Builds two lookup trees once, in the static constructor, from the CityHeroPowerConfig_Client
 * table. Each tree is keyed by city ID, then end time, then camp, then hero ID. One tree holds
 * power amounts and the other holds a story skill ID. The two public lookups return the camp-level
 * dictionary for a pass ID and time, or null when either key is missing. When several rows share
 * all four keys, only the first row's values are kept.
 */
using System.Collections.Generic;
using Assets.Code.Scene;
using Assets.Code.UI.Common;
using Assets.Code.UI.Main;
using UnityEngine;
using Assets.Code.Character;
using Assets.Code.Data;
using Assets.Code.Sound;
using Assets.Code.Army;
using Assets.Code.Framework;

/// <summary>
/// 地图战士当前武将气势配置
/// </summary>

namespace Assets.Code.Scene
{
    public class CSCityHeroPower
    {
        //第一个Key是本地表ID，第二个key是结束时间，第三key是阵营，第四个KEY是武将ID，Value是增加的气势数值
        private static Dictionary<string, Dictionary<int, Dictionary<string, Dictionary<int, float>>>> dicCityHeroPowerData = new Dictionary<string, Dictionary<int, Dictionary<string, Dictionary<int, float>>>>();
        //记录一个特殊剧情技能ID
        private static Dictionary<string, Dictionary<int, Dictionary<string, Dictionary<int, int>>>> dicCityHeroPowerTaldIdData = new Dictionary<string, Dictionary<int, Dictionary<string, Dictionary<int, int>>>>();
        /// <summary>
        /// Runs once, before the class is first used. A row whose Time, HeroId or Power is not a
        /// number makes Parse throw. That failure surfaces as a TypeInitializationException on
        /// every use of the class.
        /// </summary>
        static CSCityHeroPower()
        {
            //城镇活动中对武将气势的特殊处理
            ConfigTable ConfigPowerTable = ConfigData.GetValue("CityHeroPowerConfig_Client");//读取气势配置表
            //读取数据
            foreach (KeyValuePair<string, ConfigRow> kvp in ConfigData.GetValue("CityHeroPowerConfig_Client").m_Data)
            {
                string CityID = kvp.Value.GetValue("CityID");//读取城镇ID
                int Time = int.Parse(kvp.Value.GetValue("Time"));//读取结束时间
                int HeroId = int.Parse(kvp.Value.GetValue("HeroId"));//读取武将ID
                string Camp = kvp.Value.GetValue("Camp");//读取武将阵营
                float lpower = float.Parse(kvp.Value.GetValue("Power"));//读取武将气势
                // An empty TaldId is stored as -1 instead of being parsed, so a row without a
                // skill ID still loads.
                int lTaldId = kvp.Value.GetValue("TaldId") == string.Empty ? -1 : int.Parse(kvp.Value.GetValue("TaldId"));//读取剧情技能ID
                if (!dicCityHeroPowerData.ContainsKey(CityID))
                {
                    dicCityHeroPowerData.Add(CityID, new Dictionary<int, Dictionary<string, Dictionary<int, float>>>());
                }

                if (!dicCityHeroPowerData[CityID].ContainsKey(Time))
                {
                    dicCityHeroPowerData[CityID].Add(Time, new Dictionary<string, Dictionary<int, float>>());
                }

                if (!dicCityHeroPowerData[CityID][Time].ContainsKey(Camp))
                {
                    dicCityHeroPowerData[CityID][Time].Add(Camp, new Dictionary<int, float>());
                }

                // A row that repeats an existing city, time, camp and hero combination leaves the
                // earlier power value in place.
                if (!dicCityHeroPowerData[CityID][Time][Camp].ContainsKey(HeroId))
                {
                    dicCityHeroPowerData[CityID][Time][Camp].Add(HeroId, lpower);
                }

                if (!dicCityHeroPowerTaldIdData.ContainsKey(CityID))
                {
                    dicCityHeroPowerTaldIdData.Add(CityID, new Dictionary<int, Dictionary<string, Dictionary<int, int>>>());
                }

                if (!dicCityHeroPowerTaldIdData[CityID].ContainsKey(Time))
                {
                    dicCityHeroPowerTaldIdData[CityID].Add(Time, new Dictionary<string, Dictionary<int, int>>());
                }

                if (!dicCityHeroPowerTaldIdData[CityID][Time].ContainsKey(Camp))
                {
                    dicCityHeroPowerTaldIdData[CityID][Time].Add(Camp, new Dictionary<int, int>());
                }

                // The same first-row-wins rule applies to the skill ID tree.
                if (!dicCityHeroPowerTaldIdData[CityID][Time][Camp].ContainsKey(HeroId))
                {
                    dicCityHeroPowerTaldIdData[CityID][Time][Camp].Add(HeroId, lTaldId);
                }
            }
        }

        /// <summary>
        /// 城镇战斗初始化武将气势配置
        /// </summary>
        /// <param name="PassId">关卡ID</param>
        /// <param name="iTime">倒计时时间</param>
        /// <returns></returns>
        public static Dictionary<string, Dictionary<int, float>> CityHeroPowerData(string PassId, int iTime)
        {
            // The time must match a configured end time exactly. The returned dictionary is the
            // stored one itself, so any change a caller makes to it affects later lookups too.
            if (!CSCityHeroPower.dicCityHeroPowerData.ContainsKey(PassId))
            {
                return null;
            }
            else
            {
                if (!CSCityHeroPower.dicCityHeroPowerData[PassId].ContainsKey(iTime))
                {
                    return null;
                }
                else
                {
                    return CSCityHeroPower.dicCityHeroPowerData[PassId][iTime];
                }
            }
        }


        /// <summary>
        /// 获取城镇战斗剧情技能的ID
        /// </summary>
        /// <param name="PassId"></param>
        /// <param name="iTime"></param>
        /// <returns></returns>
        public static Dictionary<string, Dictionary<int, int>> CityHeroPowerTaldIdData(string PassId, int iTime)
        {
            // Entries set to -1 in the result mark heroes whose row had no TaldId.
            if (!CSCityHeroPower.dicCityHeroPowerTaldIdData.ContainsKey(PassId))
            {
                return null;
            }
            else
            {
                if (!CSCityHeroPower.dicCityHeroPowerTaldIdData[PassId].ContainsKey(iTime))
                {
                    return null;
                }
                else
                {
                    return CSCityHeroPower.dicCityHeroPowerTaldIdData[PassId][iTime];
                }
            }
        }
    }
}
