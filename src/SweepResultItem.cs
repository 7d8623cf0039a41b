/*
 * Fills one row of a sweep result list from BattleData.m_BattleItemInfo. ShowInfo reads the coin,
 * experience, drops and counts stored at one sweep index, then shows one SweepItem slot per drop.
 * Leftover slots stay hidden, and m_FallDes shows instead when that index has no drops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Code.UI.Common;
public class SweepResultItem : MonoBehaviour {
	//战场名称
	public Text m_WarNameL;
	//战斗经验
	public Text m_ExpL;
	//战斗金币
	public Text m_CoinL;
	public Text m_FallDes;
	public Image m_ExpCon;
	public Image m_CoinCon;
	
	public SweepItem[] m_SweepItemCon;
	int m_CoinNum;
	int m_ExpNum;
	List<ItemInfo> m_ItemArr;
	List<int> m_CountArr;

	string[] m_CountStr = new string[11];

	void Awake () {
		// Replaces the 11-slot array with the split comma-separated text, so its length follows
		// that text and not the initializer.
		m_CountStr = m_CountStr = ConfigData.GetStaticText("81055").Split(',');
	}
	void Start () {
		m_FallDes.text = ConfigData.GetStaticText( "80071" );
	}
	
	public void ShowInfo( int iIndex ){
		// The label uses entry iIndex + 1, so index 0 reads the second entry and the split text
		// needs at least iIndex + 2 entries.
		m_WarNameL.text = string.Format(ConfigData.GetStaticText( "30058" ), m_CountStr[iIndex+1]);
		BattleItemInfo tBattleItemInfo = BattleData.m_BattleItemInfo;

		// With empty lists, a null m_BattleItemInfo skips the slot loop and ends with m_FallDes
		// shown.
		m_ItemArr = new List<ItemInfo>();
		m_CountArr = new List<int>();
		
		if(tBattleItemInfo != null){
			m_CoinNum = tBattleItemInfo.iCoinArr[iIndex];
			m_ExpNum = tBattleItemInfo.iExpArr[iIndex];
			m_ExpCon.gameObject.SetActive(true);
			m_CoinCon.gameObject.SetActive(true);
			m_CoinL.text = m_CoinNum.ToString();
			m_ExpL.text = m_ExpNum.ToString();
			m_ItemArr = tBattleItemInfo.iBattleItemArr[iIndex];
			m_CountArr = tBattleItemInfo.iItemCountArr[iIndex];
		}
		for (int i = 0; i < m_SweepItemCon.Length; i++)
        {
            if (m_SweepItemCon[i] != null)
            {
                m_SweepItemCon[i].gameObject.SetActive(false);
            }
        }
        // m_CountArr[i] is read in step with m_ItemArr[i], so both lists need the same length, and
        // m_SweepItemCon needs at least as many slots as there are drops.
        for(int i=0;i<m_ItemArr.Count;i++){
			ItemInfo tInfo = m_ItemArr[i];
			m_SweepItemCon[i].gameObject.SetActive(true);

			// In acquire mode, only the drop whose iListID equals EquipAcquire.ItemId calls
			// DealTipPanel and passes EquipAcquire.ToAcqure on. When only bToAcqure is set, that
			// value is false as well.
			if (EquipAcquire.ToAcqure || EquipDetails.f_instance.bToAcqure)
			{
				if (tInfo.iListID == EquipAcquire.ItemId)
				{
                    ResultPanel.GetInst().DealTipPanel();
					m_SweepItemCon[i].SetInfo(tInfo.iListID, tInfo.sIcon, tInfo.iQuality, m_CountArr[i], tInfo.iFormatIndex, EquipAcquire.ToAcqure, true, string.Empty);
					m_SweepItemCon[i].ShowItemBg (tInfo.iType);
				}else{
					m_SweepItemCon[i].SetInfo(tInfo.iListID, tInfo.sIcon, tInfo.iQuality, m_CountArr[i], tInfo.iFormatIndex, false, true, string.Empty);
					m_SweepItemCon[i].ShowItemBg (tInfo.iType);
				}
			}else{
				m_SweepItemCon[i].SetInfo(tInfo.iListID, tInfo.sIcon, tInfo.iQuality, m_CountArr[i], tInfo.iFormatIndex, false, true, string.Empty);
                m_SweepItemCon[i].ShowItemBg (tInfo.iType);
			}
		}
		if (m_ItemArr.Count <= 0) {
			m_FallDes.gameObject.SetActive(true);
		} else {
			m_FallDes.gameObject.SetActive(false);
		}
	}
	public void ShowAlpha( int nValue = 1 ){
	}
}
