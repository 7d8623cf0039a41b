/*******************************
日期:2016-11-14
功能：家族系统协议
********************************/

using System;


/// <summary>
/// Routes family-system messages to static FamilyPanel callbacks by a one-byte subtype. Codes 1 to
/// 7 each have a handler.
/// </summary>
public class FamilyService : IService
{
    //家族（FA）
    private const Int32 FAMILY_INIT = 1;            //家族列表获取/初次进入界面
    private const Int32 FAMILY_MEMBERS = 2;            //家族成员数据获取
    private const Int32 FAMILY_LEVEL_UP = 3;            //家族升级
    private const Int32 FAMILY_PRESTIGE_UP = 4;            //家族威望加成
    private const Int32 FAMILY_VISIT_AWARD = 5;            //家族拜访冢族
    private const Int32 FAMILY_VISIT_REFRESH = 6;            //家族拜访冢族刷新
    private const Int32 FAMILY_VISIT_INIT = 7;            //家族拜访冢族进入界面数据初始化

    public FamilyService()
    {

    }
    /// <summary>
    /// Reads only the subtype byte. The chosen FamilyPanel method reads the rest of the buffer, and
    /// this class keeps no state.
    /// </summary>
    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        int type = data.readByte();

        switch (type)
        {
            //家族（FA）界面协议
            case FAMILY_INIT:
                FamilyPanel.ShowPanel_SCB(data);
                break;
            case FAMILY_MEMBERS:
                FamilyPanel.Members_SCB(data);
                break;
            case FAMILY_LEVEL_UP:
                FamilyPanel.LevelUp_SCB(data);
                break;
            case FAMILY_PRESTIGE_UP:
                FamilyPanel.PrestigeOk_SCB(data);
                break;
            // The visit award, refresh and entry-init codes go to the Affinity callbacks.
            case FAMILY_VISIT_AWARD:
                FamilyPanel.AffinityOk_SCB(data);
                break;
            case FAMILY_VISIT_REFRESH:
                FamilyPanel.AffinityRefresh_SCB(data);
                break;
            case FAMILY_VISIT_INIT:
                FamilyPanel.Affinity_SCB(data);
                break;
            default:
                break;
        }
    }
}
