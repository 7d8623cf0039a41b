/*
 * Works out which hero slots of one side take part in an active bond. It checks every pair of
 * non-zero hero ids in slot order and marks both slots of each active pair in isLineActive.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Code.UI.Common;

public class FetterPanel : MonoBehaviour
{
    public GameObject _gameObject;

    #region 方法

    /// <summary>
    /// 战场上初始化羁绊的连线表现内容
    /// </summary>
    public void InitFetter(Enum_EntitySide side)
    {
        List<int> hero_ids = new List<int>();
        bool is_mine = false;
        if (side == Enum_EntitySide.Mine)
        {
            is_mine = true;
            hero_ids = SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex);
        }
        else
        {
            hero_ids = SceneInit.GetInst().GetEnemyHerosIds(SceneBase.ms_uEnemyHeroIndex);
        }
        int lineIndex = 0;
        bool[] isLineActive = new bool[5] { false, false, false, false, false };
        // lineIndex counts pairs as for five slots (4+3+2+1 = 10). An empty slot i skips its 4-i
        // pairs, so an empty slot 1 adds 3.
        for (int i = 0, length = hero_ids.Count; i < length; ++i)
        {
            if (hero_ids[i] != 0)
            {
                for (int j = i + 1; j < length; ++j)
                {
                    if (hero_ids[j] != 0)
                    {
                        bool isActive = HeroData.IsContactActive(hero_ids[i], hero_ids[j], is_mine);
                        if (isActive)
                        {
                            isLineActive[i] = true;
                            isLineActive[j] = true;
                        }
                    }
                    lineIndex++;
                }
            }
            else
            {
                lineIndex += (4 - i);
            }
        }
    }
    #endregion
}
