/*
 * Routes PvP messages to PVPPanel handlers that read their own data from the buffer.
 * CMultiDataRecoder is a plain holder for a code and two counts set in its constructor.
 */
using UnityEngine;
public class CMultiDataRecoder
{
    public int m_code;
    public int m_sCount; //总攻击次数
    public int m_rCount; //报纸总次数
    public CMultiDataRecoder(int code,int sc,int rc)
    {
        m_code = code;
        m_sCount = sc;
        m_rCount = rc;
    }
}

public class PVPService : IService
{
    private const int PVP_INIT = 1;
	private const int PVP_CHANGE_FORMATION = 2;
	private const int PVP_REFRESH_ENEMY = 3;
	private const int PVP_FIGHT = 4;
	private const int PVP_FIGHT_END = 5;
    private const int PVP_REFRESH_USED_COUNT = 6;
    private const int PVP_RECORD = 7;
    private const int PVP_RECORD_INFO = 8;
    public PVPService()
    {
    }


    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {         
        int cmd = data.readByte();

        // Unknown subtypes are ignored without reading further.
        switch (cmd)
        {
            case PVP_INIT:
                PVPPanel.GetInst().ShowPanel_SCB(data);
                break;
            case PVP_CHANGE_FORMATION:
                PVPPanel.GetInst().ChangeFormation_SCB(data);
                break;
            case PVP_REFRESH_ENEMY:
                PVPPanel.GetInst().RefreshEnemy_SCB(data);
                break;
            case PVP_FIGHT:
        		// After the panel's fight data, a fight reply carries quest, activity,
        		// activity-state and main-action-count sections, read in that order from the same
        		// buffer.
        		PVPPanel.GetInst().Fight_SCB(data);
                QuestPanel.UpdateAllQuests(data);
                QuestActivity.UpdateAllActivities(data);
                ActivityData.SetActivityState(data);
                ActivityData.SetActiMainActionCount(data);
        		break;
            case PVP_FIGHT_END:
                PVPPanel.GetInst().FightEnd_SCB(data);
                break;
            case PVP_REFRESH_USED_COUNT:
                PVPPanel.GetInst().RefreshUsedCount_SCB(data);
                break;

            case PVP_RECORD:
                PVPPanel.GetInst().Record_SCB(data);
                break;

            case PVP_RECORD_INFO:
                PVPPanel.GetInst().RecordInfo_SCB(data);
                break;
                
            default :
                break;
        }            
    }          
}
