/*
 * Decodes chat-module server messages by their first byte. It updates RoleData counters and forbid
 * lists, and it shows static-text notices or re-enables the chat send button. Cases that touch a
 * panel created on demand check GetInst for null first, and codes without a case are ignored.
 */
using UnityEngine;

public class ChatService : IService
{
	/// <summary>
	/// CHAT_FORBID_ADD and CHAT_FORBID_DEL share their values with the constants of the same names
	/// in ModuleDataSecond.
	/// </summary>
	private const int CHAT_MSG						                = 0x01;
	private const int WORLD_CHAT_FREE_COUNT_SYNC			        = 0x02;
	private const int WORLD_CHAT_DIAMOND_SYNC				        = 0x03;
	private const int CHAT_FORBID_ADD				                = 0x04;
	private const int CHAT_FORBID_DEL				                = 0x05;
	private const int CHAT_TAKE_OUTLINE				                = 0x06;
	private const int CHAR_REABLE_BTN				                = 0x07;

	public override void ProcessMessage (ConnectBase conn, ByteBuffer data)
	{
		int result_code = data.readByte();
		switch (result_code) {
		case CHAT_MSG:
			ChatPanel.HandleReceiveMsg(data);
			break;
		case WORLD_CHAT_FREE_COUNT_SYNC:
			int remainCount = data.readInt();
			// The send-world refresh runs only when the synced count differs from the stored one,
			// so a repeated sync causes no UI update.
			if (remainCount != RoleData.m_iChatWorldUseCount) {
				RoleData.m_iChatWorldUseCount = remainCount;
				ChatPanel.GetInst().HandleSendWorld();
			}
             break;
		case WORLD_CHAT_DIAMOND_SYNC:
			int diamond = data.readInt();
			// The int read is added to GoldNum as a delta, not assigned, before the activity state
			// fields are read.
			RoleData.GoldNum += diamond;
			ChatPanel.GetInst().HandleSendWorld();

			ActivityData.SetActivityState(data);
			ActivityData.SetActiMainActionCount(data);
			break;
		case CHAT_FORBID_ADD:
			bool bForbidSucc = data.readBoolean ();
			if (bForbidSucc) {
				// The forbid entry is read from the buffer only after a true result. On failure
				// the rest of the payload is left alone.
				RoleData.AddChatForbidItem(data);
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14004"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				if (ChatNPCPanel.GetInst() != null) {
					ChatNPCPanel.GetInst().gameObject.SetActive(false);
				}
			}
			break;
		case CHAT_FORBID_DEL:
			bForbidSucc = data.readBoolean ();
			if (bForbidSucc) {
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14013"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				// The uid follows the result flag, and it is removed from RoleData before the
				// forbid panel, if it exists, redraws its items.
				int iUid = data.readInt ();
				RoleData.DelChatForbidItem(iUid);
				if (ChatForibdPanel.GetInst() != null) {
					ChatForibdPanel.GetInst().UpdateItem();
				}
			}
			break;
		case CHAT_TAKE_OUTLINE:
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14015"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
			if (ChatPanel.GetInst() != null) {
				// Both this case and CHAR_REABLE_BTN make the send button clickable again. This
				// case also shows a notice.
				ChatPanel.GetInst().m_SendBtn.interactable = true;
			}
			break;
		case CHAR_REABLE_BTN:
			if (ChatPanel.GetInst () != null) {
				ChatPanel.GetInst ().m_SendBtn.interactable = true;
			}
            break;
		}
	}
}
