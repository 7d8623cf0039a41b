/*
 * Wraps a center fighter as a battle camp. The constructor assigns an ID, marks the center as in
 * the army, sets up its UI, and splits HP into per-hero shares.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Army
{
    /// <summary>
    /// 战斗阵营
    /// </summary>
    public class CSArmy
    {
        //阵营中心
        public FightBase m_center;
        public FightBase m_captain;
        //所带英雄
        public List<FightBase> m_lstHero;
        //单个英雄死亡占的HP量
        public float m_fSingleHpLimit = 1.0f;
        /// <summary>
        /// 阵营ID
        /// </summary>
        public int uID = 0;
        public float m_fPreHpLimit = 1.0f;
        private static int uSpawnID = 0;
        public bool m_bIsBeAttacked = true;

        public CSArmy(FightBase center)
        {
            // The counter is static and shared by every army, so the first army gets ID 1.
            uSpawnID++;
            uID = uSpawnID;
            m_center = center;
            m_center.m_bCenter = true;
            center.m_bInArmy = true;
            center.InitHeadUI();
            m_center.InitBloodAndBuff();
            m_lstHero = new List<FightBase>();
            // With 6 refresh heroes and 2 armies, the ratio is 3, so each share is 1/3.
            m_fSingleHpLimit = 1.0f / (center.m_CharData.m_uRefreshHeroNum / center.m_CharData.m_uArmyNum);
            // One share below full, which is 2/3 in that example.
            m_fPreHpLimit = 1.0f - m_fSingleHpLimit;
            m_bIsBeAttacked = false;
        }
    }
}
