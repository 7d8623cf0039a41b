/*
 * Dispatches mail, quest-reward and PvP mail-flag messages. After the subtype byte, each case
 * hands the same buffer to panels and services that read their own parts in turn, so the order of
 * calls follows the server's layout. FetterData.ChangeRedState runs after every subtype, including
 * unknown ones.
 */
using UnityEngine;

public class MailService : IService
{
    private const int GET_MAILS = 1;
    private const int READ = 2;
    private const int QUEST_AWARD = 3;
    private const int QUEST_TIME = 4;
    private const int QUEST_ACTIVITY_AWARD = 5;
    private const int MAIL_PVP = 6;

    public MailService()
    {
    }

    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        int iType = data.readByte();
        switch (iType)
        {
            case GET_MAILS:
                // The mail panel reads the rest of the buffer itself.
                UMailPanel.GetInst().ShowPanelServerCallBack(data);
                
                break;

            case READ:
                UMailPanel.GetInst().ReadMailServerCallBack(data);
                break;

            case QUEST_AWARD:
                // Results 1 and 2 read the same layout (role info, item count, items, quests) and
                // differ only in the last AddItemInfo argument; other values read nothing more.
                int iType2 = data.readInt();
                if (iType2 == 1) //非成功
                {
                    RoleService.UpdateRoleInfo(data);
                    int iCount1 = data.readInt();

                    // Counts from 1 to iCount1 inclusive, so it adds iCount1 items; zero or less
                    // adds none.
                    for (int i = 1; i <= iCount1; i++)
                    {
                        ItemService.AddItemInfo(data, null, null, null, false, 0, false, false);
                    }

                    QuestPanel.UpdateAllQuests(data);
                }
                else if (iType2 == 2) //成功
                {
                    RoleService.UpdateRoleInfo(data);
                    int iCount1 = data.readInt();

                    for (int i = 1; i <= iCount1; i++)
                    {
                        ItemService.AddItemInfo(data, null, null, null, false, 0, false, true);
                    }

                    QuestPanel.UpdateAllQuests(data);
                }
                break;
            
            case QUEST_TIME:
                QuestPanel.UpdateAllQuests(data);
                break;

            case QUEST_ACTIVITY_AWARD:
                // On success, the activity state follows the quests in the buffer, and
                // QuestActivity is then told the award arrived.
                bool bResult = data.readBoolean();
                if (bResult)
                {
                    RoleService.UpdateRoleInfo(data);
                    int iCount1 = data.readInt();

                    for (int i = 1; i <= iCount1; i++)
                    {
                        ItemService.AddItemInfo(data, null, null, null, false, 0, false, false);
                    }

                    QuestPanel.UpdateAllQuests(data);

                    ActivityData.SetActivityState(data);
                    QuestActivity.GetInst().GetAward_SCB();
                }
                break;

            case MAIL_PVP:
                UMailPanel.UpdateRedPoint(data.readBoolean());
                break;

            default :
                break;
        }
        FetterData.ChangeRedState();

    }
}
