/*
 * Keeps a static list of CSTick timers shared by all callers: RegisterTick creates and adds one,
 * OnFixedUpdate advances each in registration order, and UnRegisterTick or Clear removes them;
 * keep the returned tick to unregister it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Tool.Tick
{
    class CSTickMgr
    {
        public static List<CSTick> ms_lstTick = new List<CSTick>();

        public static CSTick RegisterTick(CSTick.TickCallBack tickCallBack, float fTickTime)
        {
            CSTick csTick = new CSTick(tickCallBack, fTickTime);
            ms_lstTick.Add(csTick);
            return csTick;
        }
        public static void UnRegisterTick(CSTick csTick)
        {
            ms_lstTick.Remove(csTick);
        }
        public static void OnFixedUpdate()
        {
            for (int i = 0; i < ms_lstTick.Count; i++)
            {
                ms_lstTick[i].OnFixedUpdate();
            }
        }
        public static void Clear()
        {
            ms_lstTick.Clear();
        }

    }
}
