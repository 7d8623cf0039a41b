/*
 * Shows a tower's award box marker from its TowerInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerItem : MonoBehaviour {
	public int m_TowerId = 1;
	public QuestActivityAwardItem m_BoxSign;
	public void ShowSelect(bool bState = true){
	}
	
	public void ShowInfo(int nIndex = 1){

		m_TowerId = nIndex;
		TowerInfo tInfo = ZoneData.GetTowerInfo(m_TowerId);
		// A null info or iAwardState -1 hides the box. State 0 maps to SetInfo(2), 1 to
		// SetInfo(1), and anything else to SetInfo(0).
		if (tInfo == null || ( tInfo != null && tInfo.iAwardState == -1)) {
			m_BoxSign.gameObject.SetActive(false);
		} else {
			m_BoxSign.gameObject.SetActive(true);
			if(tInfo.iAwardState == 0){
				m_BoxSign.SetInfo(2);
			}else if (tInfo.iAwardState == 1){
				m_BoxSign.SetInfo(1);
			}else {
				m_BoxSign.SetInfo(0);
			}
		}
	}
}
