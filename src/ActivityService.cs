/*
 * Decodes activity-module server messages: the first byte picks an operation, and the rest of the
 * buffer is read field by field in a fixed order. Each section goes to static holders
 * (ActivityData, BattleData, RoleService, QuestPanel) and then to UI panels. Every helper consumes
 * from the same ByteBuffer, so the call order in each case must follow the wire layout. Codes
 * without a case, such as 4 and 5, leave the buffer unread.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActivityService : IService
{

	/// <summary>
	/// These values are the same as ModuleDataSecond's ACTIVITY_GET, ACTIVITY_INIT, ACTIVITY_RESET,
	/// ACTIVITY_TIME_HERO_INIT and ACTIVITY_TIME_HERO_USE.
	/// </summary>
	private const int GET_AWARD = 1;
	private const int SYNC_ACTI_INFO = 2;
	private const int SYNC_RESET = 3;
	private const int SYNC_TIME_HERO_INIT = 6;
	private const int SYNC_TIME_HERO_USE = 7;

	public override void ProcessMessage (ConnectBase conn, ByteBuffer data)
	{
		int operationCode = data.readByte();
		switch (operationCode) {
		case GET_AWARD:
			// On a false result nothing more is read. On success, the two ints read first feed the
			// two-int SetActivityState overload, and the buffer-reading overload runs later, after
			// items and quests.
			bool resultCode = data.readBoolean();
			if (resultCode) {
				int iStarCount = data.readInt();
				int iTimeType = data.readInt();
				ActivityData.SetActivityState(iStarCount, iTimeType);
				RoleService.UpdateRoleInfo(data);
				BattleData.AwardInfoInit();
				ItemInfo itemInfo;
				List<ItemInfo> itemInfoList = new List<ItemInfo>();
				int itemNum = data.readInt();
				// The entry just appended is the last one in the list. The count
				// check skips the award when AddItemInfo did not append anything.
				for (int i = 1; i <= itemNum; ++i) {
					int prevCount = itemInfoList.Count;
					ItemService.AddItemInfo(data, itemInfoList, null, null);
					if (itemInfoList.Count > prevCount) {
						itemInfo = itemInfoList[itemInfoList.Count - 1];
						if (itemInfo != null) {
							BattleData.AwardItemFun(ResType.ITEM, itemInfo.iNewNum, itemInfo.iListID);
						}
					}
				}
				QuestPanel.UpdateAllQuests(data);

				// These reads come after the quest block in the payload, so moving them would
				// shift every later field.
				ActivityData.SetActivityState(data);
				ActivityData.SetActiMainActionCount(data);
				ActivityPanel.GetInst().AwardResult(iStarCount);
			}
			break;
		case SYNC_ACTI_INFO:
			ActivityData.SetActivityState(data);
			ActivityData.SetFirstLevelName(data);
			ActivityPanel.GetInst().m_TypeWList.gameObject.SetActive(true);
			break;
		case SYNC_RESET:
			bool returnResult = data.readBoolean();
			if (returnResult) {
				ActivityData.SetActivityState(data);
				ActivityData.SetActiMainActionCount(data);
				if (ActivityPanel.GetInst() != null && ActivityPanel.GetInst().gameObject.activeSelf) {
					ActivityPanel.GetInst().ResetActivity();
				}
				// The local time is stamped only after a successful reset, never on a failed one.
				ActivityData.m_InitTime = System.DateTime.Now;
			}
			break;
		case SYNC_TIME_HERO_INIT:
			ActivityData.OverTimeHeroData(data);
			break;
		case SYNC_TIME_HERO_USE:
			TrainPanel.GetInst().UpdataTrainResult(data);
			break;
		}
	}
}
