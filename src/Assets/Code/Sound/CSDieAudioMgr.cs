/*
 * Picks one path at random from a semicolon-separated audio list. It also throttles death sounds
 * so only every fifth death on each side is reported as playable. Both are used through the lazily
 * created single instance.
 */
using System;

namespace Assets.Code.Sound
{
    class CSDieAudioMgr
    {
        private CSDieAudioMgr()
        {
            
        }

        public string GetPath(string sAudioStr)
        {
            // Split on a non-null string always gives at least one element: "a;b;c" returns one of
            // the three and "a" returns "a".
            string[] sarrPath = sAudioStr.Split(new char[] {';'});
            if (sarrPath.Length > 0)
            {
                return sarrPath[GetRandomNum(sarrPath.Length)];
            }
            else
                return null;
        }

        int oldPathNum = -1;
        private int GetRandomNum(int pathsCount)
        {
            if (pathsCount == 1)
	        {
		        return 0;
	        }

            int result = UnityEngine.Random.Range(0, pathsCount);
            // A draw equal to oldPathNum is redrawn recursively; oldPathNum starts at -1, which
            // Range(0, n) never returns.
            if (result == oldPathNum)
            {
                return GetRandomNum(pathsCount);
            }
            return result;
        }


        public bool IsCanPlayDieAudio(Enum_EntitySide eEntitySide)
        {
            if (eEntitySide == Enum_EntitySide.Mine)
            {
                m_iMineAudioNum++;
            }
            else
            {
                m_iEnemyAudioNum++;
            }

            // Each side has its own counter: calls 1 to 4 for Mine return false, call 5 resets
            // that counter and returns true.
            if (m_iMineAudioNum >= 5)
            {
                m_iMineAudioNum = 0;
                return true;
            }
            if (m_iEnemyAudioNum >= 5)
            {
                m_iEnemyAudioNum = 0;
                return true;
            }
            return false;
        }

        int m_iMineAudioNum;
        int m_iEnemyAudioNum;
        private static CSDieAudioMgr ms_instance;
        public static CSDieAudioMgr f_instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new CSDieAudioMgr();
                }
                return ms_instance;
            }
        }

    }
}
