/*
 * Counts attack sounds per character id and checks that count against the AttackMaxNum column of
 * HeroAudio_Client. Callers raise the count with AddAudioNum and lower it with DelAudioNum, and
 * ask IsCanPlayAudio before starting another sound.
 */
using System.Collections.Generic;

namespace Assets.Code.Sound
{
    class CSAttackAudioNumMgr
    {
        private CSAttackAudioNumMgr()
        {
            m_pHeroAudio = ConfigData.GetValue("HeroAudio_Client");
        }
        
        public void AddAudioNum(int iCharID)
        {
            if (!m_dicAudioNum.ContainsKey(iCharID))
            {
                m_dicAudioNum[iCharID] = 0;
            }
            // The first add for an id creates the entry at 0, so one call leaves the count at 1.
            m_dicAudioNum[iCharID]++;
        }

        public void DelAudioNum(int iCharID)
        {
            // Unknown ids and counts already at 0 are left alone, so the count never goes
            // negative.
            if (m_dicAudioNum.ContainsKey(iCharID))
            {
                if (m_dicAudioNum[iCharID] >= 1)
                {
                    m_dicAudioNum[iCharID]--;
                }
            }
        }

        public bool IsCanPlayAudio(int iCharID)
        {
            ConfigRow hero = m_pHeroAudio.GetRow((iCharID).ToString());
            // With AttackMaxNum 3 and a count of 3 this returns false. An id with no count returns
            // true without reading the column, because && short-circuits.
            if (m_dicAudioNum.ContainsKey(iCharID) && m_dicAudioNum[iCharID] >= int.Parse(hero.GetValue("AttackMaxNum")))
            {
                return false;
            }
            return true;
        }

        private ConfigTable m_pHeroAudio;
        private Dictionary<int, int> m_dicAudioNum = new Dictionary<int, int>();
        private static CSAttackAudioNumMgr ms_instance;
        /// <summary>
        /// Created lazily on first access; the private constructor means this getter is the only
        /// way to get an instance.
        /// </summary>
        public static CSAttackAudioNumMgr f_instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new CSAttackAudioNumMgr();
                }

                return ms_instance;
            }
        }
    }
}
