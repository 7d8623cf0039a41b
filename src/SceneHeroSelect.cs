/*
 * Maps six hero-selection slots to lock ids and handles their clicks. It is a plain class with a
 * lazily created singleton. A slot index from 0 to 5 picks a hero id from m_HeroIdList, and
 * m_HeroToLock turns that id into a lock id; for example, slot 3 gives 1004, which gives lock 3.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Code.UI.Common;

public class SceneHeroSelect
{
    private int[] m_HeroIdList;
    private Dictionary<int, int> m_HeroToLock;

    public static SceneHeroSelect inst;

    public SceneHeroSelect()
    {
        m_HeroIdList = new int[] {1001, 1002, 1003, 1004, 1005, 1006};

        Dictionary<int, int> dicTmp = new Dictionary<int, int>();
        dicTmp.Add(1001, 2);
        dicTmp.Add(1002, 2);
        dicTmp.Add(1003, 4);
        dicTmp.Add(1004, 3);
        dicTmp.Add(1005, 4);
        dicTmp.Add(1006, 7);

        m_HeroToLock = dicTmp;
    }

    public static SceneHeroSelect GetInst()
    {
        if (inst == null)
        {
            inst = new SceneHeroSelect();
        }

        return inst;
    }

    public void CheckLock(int nIndex, GameObject obj, Vector3 pos, bool isSetState)
    {
        // The lock check always runs, and the object is shown or hidden by its state only when
        // isSetState is true; a state above 0 shows it.
        int nState = Lock.CheckLock(m_HeroToLock[m_HeroIdList[nIndex]], obj, pos);
        if (isSetState)
        {
            obj.SetActive(nState > 0);
        }
    }

    private void CheckGuideClick(int iBtnIndex)
    {
        if (iBtnIndex == 1001) Lock.OnClickCheckLock(4);
        if (iBtnIndex == 1003) Lock.OnClickCheckLock(11);
    }

    public void OnSelectFun(int nIndex)
    {
        // Both click flags on SelectLogoBtn must be true, or the click is ignored.
        if (!SelectLogoBtn.GetInst().m_bClickState || !SelectLogoBtn.GetInst().m_bBtnClickState)
        {
            return;
        }

        int iOpenID = m_HeroIdList[nIndex];

        int nState = Lock.OnClickCheckLock(m_HeroToLock[iOpenID]);

        // State 0 shows the slot's HeroBtnText from SelectFunction_Client and stops.
        if (nState == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetValue("SelectFunction_Client", iOpenID.ToString(), "HeroBtnText"), null, 2, 100, null);
            return;
        }
        // States 2 and 1 run the same steps; any other state does nothing.
        if (nState == 2)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();

            MainScenePanel.GetInst().ActiveUILayerB();

            // The click flag is cleared here and set back to true at the start of DoFun.
            SelectLogoBtn.GetInst().m_bBtnClickState = false;

            DoFun(nIndex);
        }
        else if (nState == 1)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();

            MainScenePanel.GetInst().ActiveUILayerB();

            SelectLogoBtn.GetInst().m_bBtnClickState = false;

            DoFun(nIndex);
        }

    }

    public void DoFun(int nIndex)
    {
        SelectLogoBtn.GetInst().m_bBtnClickState = true;
        SelectLogoBtn.GetInst().SetHeroIndex(m_HeroIdList[nIndex]);
    }

}
