/*
 * Shows up to ten ranking rows. SetPanel shows item i only when texts has a non-empty entry at i
 * and hides the rest; the back handler hides the panel.
 */
using UnityEngine;
using GameLogic.Load;
using Assets.Code.Framework;
//声名排行面板
public class FirstLoginRank : MonoBehaviour {
    
    public GameObject[] m_Items;

	// Use this for initialization
	void Start () {

	
	}


    void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.BackButton);

        this.gameObject.SetActive(false);
    }

    #region 函数
    public void ShowPanel()
    {
        this.gameObject.SetActive(true);
    }

    public void SetPanel(string str, string[] texts)
    {
        // Always touches indexes 0 to 9, so m_Items must hold at least ten objects.
        for (int i = 0; i < 10; i++)
        {
            if (i < texts.Length && texts[i] != string.Empty)
            {
                m_Items[i].SetActive(true);
            }
            else
                m_Items[i].SetActive(false);
        }
    }
    #endregion
}
