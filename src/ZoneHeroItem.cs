/*
 * Reads a chapter's hero ids from the State_Common row for m_ZoneID and hides the object when that
 * row is missing. It then keeps in m_sHeroNameArr only the ids for which HeroData.IsHaveInServer
 * returns false.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Code.UI.Common;
public class ZoneHeroItem : MonoBehaviour {
	public int m_ZoneID = 1000;
	ConfigRow m_AreaInfoCfg;
	string[] m_sHeroId;
	ArrayList m_sHeroNameArr;
	
	void Awake () {
	
	}
	
	public void ShowInfo(){
		m_AreaInfoCfg = ConfigData.GetValue("State_Common",m_ZoneID.ToString());
		m_sHeroId = new string[0];
		m_sHeroNameArr = new ArrayList();
		if(m_AreaInfoCfg != null){
			gameObject.SetActive(true);
			string sTmp = m_AreaInfoCfg.GetValue("ChaperHero");
			m_sHeroId = sTmp.Split(',');
			
		}else{
			gameObject.SetActive(false);
			return;
		}
		
		for (int i = 0; i < m_sHeroId.Length; i++)
        {
			// int.Parse throws if any comma-separated entry is empty or not a number.
			m_sHeroNameArr.Add(int.Parse(m_sHeroId[i]));
		}
		DealHeroNameFun();
	}

	private void DealHeroNameFun()
	{
		int nTmp = 0;
		for (int i = 0; i < m_sHeroNameArr.Count; i++)
        {
			nTmp = (int)m_sHeroNameArr[i];
			if (GetHeroState(nTmp))
            {
                m_sHeroNameArr.RemoveAt(i);
                // Stepping i back keeps the element that shifted into slot i from being skipped.
                // For example, [3, 5, 7] with 5 matched becomes [3, 7], and 7 is still tested.
                i--;
            }
		}
	}

    bool GetHeroState(int nId)
    {
        bool Flag = HeroData.IsHaveInServer(nId);

        return Flag;
    }
}
