/*
 * Two clickable pieces created by EightFigurePanel.Init: a reward box that forwards clicks to
 * OnBoxClick and a stage button that forwards to OnModelClick. Both pass null, and the panel acts
 * on its current stage rather than on the piece's own stage id.
 */
using UnityEngine;
using DG.Tweening;
using GameLogic;
using UnityEngine.UI;

/// <summary>
/// 远征BOX奖励
/// </summary>
public class FarAwardBox : MonoBehaviour
{
    public Button m_GetBtn;
    public Image m_StateImg;

    public int m_iCpId;//4关领取宝箱1 8关领取宝箱2


    void Awake()
    {
        m_GetBtn.onClick.AddListener(GetAward);
    }


    void GetAward()
    {
        EightFigurePanel.GetInst().OnBoxClick(null);
    }    
}

/// <summary>
/// 关卡单元
/// </summary>
public class FarPassItem : MonoBehaviour
{
    public Button m_ShowBtn;
    public Image m_PassState;
    public int iCpId;


    void Awake()
    {
        m_ShowBtn.onClick.AddListener(ShowFarPassInfo);
    }

    void ShowFarPassInfo()
    {
        EightFigurePanel.GetInst().OnModelClick(null);
    }
}
