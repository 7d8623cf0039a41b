/*
 * Holds one city marker. ShowInfo stores the city id and reads its PassType, ZoneId and County
 * from City_Common; a click plays a sound and forwards the id to
 * FirstLoginPassInfoPanel.OnClickPass.
 */
using UnityEngine;
//关卡item  控制位置  点击后回调FirstLoginPassInfoPanel刷新
public class FirstLoginPassItem : MonoBehaviour 
{

    private int m_PassId;
    private int m_ZoneId;
    private int m_CountyId;

    public int m_PassType = 1;
    public int m_NameDirect = 2;

    void Awake() 
    {
    }

    void  OnClickFun(GameObject Obj)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.DialogOpen);

        FirstLoginPassInfoPanel.GetInst().OnClickPass(m_PassId);
    }

    #region 命令集合
    public void ShowInfo(int iPassId)
    {
        m_PassId = iPassId;

        ConfigRow BattleInfo = ConfigData.GetValue("City_Common", iPassId.ToString());

        m_PassType = int.Parse(BattleInfo.GetValue("PassType"));
        m_ZoneId = int.Parse(BattleInfo.GetValue("ZoneId"));
        m_CountyId = int.Parse(BattleInfo.GetValue("County"));
    }
    #endregion
}
