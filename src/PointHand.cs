/*
 * A lazily created single instance; ShowAni passes its arguments straight to
 * SCR_GuideUIEffect.ShowGuide, adding true as the third argument.
 */
using UnityEngine;
using DG.Tweening;


public class PointHand
{
    private int m_ID;
    private static PointHand m_Inst = null;

    public static PointHand GetInst()
    {
        if (m_Inst == null)
        {
            m_Inst = new PointHand();
        }
        return m_Inst;
    }

    public void ShowAni(GameObject obj, bool bFlag = true, GuideType eGuideType = GuideType.eGT_Normal, GameObject parent = null, GameObject endParent = null)
    {
        SCR_GuideUIEffect.ShowGuide(obj, bFlag, true, eGuideType, parent: parent, endParent: endParent);
    }

    public void CloseAni(int id = 0)
    {
    }
}
