/*
 * Holds one mail's header, body and attachments. Init creates both attachment dictionaries and
 * clears the attachment flag, so it must run before AddRes or AddItem, which set that flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailData{
	public string   m_MailID;           //邮件ID
	public int      m_MailTextID;       //邮件文本ID
	public bool     m_IsRead;           //是否已读
	public DateTime m_Date;				//邮件日期
	public string	m_Args;				//邮件参数
	public string   m_Title;            //邮件标题
	public string   m_Text;             //邮件正文
	public string   m_Sender;           //发件人
	public bool     m_IsDeleteAfterRead;//邮件是否在阅读后删除
	public bool     m_IsHaveAttach;		//邮件是否有附件
	public SortedDictionary<int, int> m_ResDic;						//邮件包含的资源
	public SortedDictionary<int, KeyValuePair<int, int>> m_ItemDic;	//邮件包含的物品
	public void Init(string mailID, int textID, bool isRead, DateTime dt, string args, string title = "", string text = "", string sender = "",
		int isDeleteAfterRead = 0)
	{
		m_MailID = mailID;
		m_MailTextID = textID;
		m_IsRead = isRead;
		m_Date = dt;
		m_Args = args;
		m_Title = title;
		m_Text = text;
		m_Sender = sender;
		// A positive argument decides directly, with 2 meaning delete and any other positive value
		// meaning keep; 0 or less falls back to the Delete column of the Mail_Common row for the
		// text id, where 1 means delete.
		m_IsDeleteAfterRead = isDeleteAfterRead > 0 ? isDeleteAfterRead == 2 : ConfigData.GetValue("Mail_Common", m_MailTextID.ToString(), "Delete") == "1";
		m_IsHaveAttach = false;
		m_ResDic = new SortedDictionary<int, int>();
		m_ItemDic = new SortedDictionary<int, KeyValuePair<int, int>>();
	}

	//增加资源附件
	public void AddRes(int resType, int resNum)
	{
		// Dictionary.Add throws ArgumentException if one mail gets the same resource type twice.
		m_ResDic.Add(resType, resNum);
		m_IsHaveAttach = true;
	}

	//增加物品附件
	public void AddItem(int itemID, int itemNum)
	{
		//根据物品品阶进行内部排序
		ItemInfo itemInfo = ItemData.GetLocalItemInfo(itemID);
		if (itemInfo != null)
		{
			// Keys are quality times ten, bumped until free, so the SortedDictionary orders items
			// by quality and keeps ties in insertion order: two quality-3 items get keys 30 and
			// 31.
			int key = itemInfo.iQuality * 10;
			while (m_ItemDic.ContainsKey(key))
			{
				key++;
			}
			m_ItemDic.Add(key, new KeyValuePair<int, int>(itemID, itemNum));
		}
		else
		{
			// Unknown items are keyed by raw id, bumped past any key already taken.
			int key = itemID;
			while (m_ItemDic.ContainsKey(key))
			{
				key++;
			}
			m_ItemDic.Add(key, new KeyValuePair<int, int>(itemID, itemNum));
		}
		m_IsHaveAttach = true;
	}

	public MailData()
    {
    }
}
