/*
 * Handles choosing a modern city. ShowPanel reads its ModernCity_Client row and the Num column.
 * With no linked passes, it formats a message and goes straight to name input with city 0.
 * Otherwise, it shows itself and joins up to three pass names. The pass ids go into m_Passes, and
 * unused slots are padded with 0.
 */
using System;
using UnityEngine;

public class FirstLoginSubHome : MonoBehaviour {

    public float X;
    private int[] m_Passes;


	// Use this for initialization
	void Start () {
		
	}

    void OnChoiceHome(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.CommonButton);
    }

    public void ShowPanel(int ModernCityID)
    {
        ConfigRow modernCity = ConfigData.GetValue("ModernCity_Client", ModernCityID.ToString());
        string txt = string.Empty;

        int count = int.Parse(modernCity.GetValue("Num"));

        if (count == 0)
        {
            txt = string.Format(ConfigData.GetStaticText("51020"), modernCity.GetValue("State"));  //还没有要填写的
            txt = txt.Replace("#r", "\n");
            FirstLoginMainPanel.GetInst().ShowPanel(0, txt);
        }
        else
        {
            this.gameObject.SetActive(true);
            
            m_Passes = new int[3];
            // Only Pass1 to Pass3 are read, so a Num above 3 adds nothing more.
            for (int i = 0; i < 3; i++)
            {
                if (i < count)
                {
                    string chaperName = modernCity.GetValue("Pass" + (i + 1));
                    // The separator is only added before the second and later names, giving "A、B".
                    txt += txt == string.Empty ? string.Empty : "、";
                    txt += chaperName;

                    string s = modernCity.GetValue("Pass" + (i + 1) + "ID");
                    m_Passes[i] = int.Parse(modernCity.GetValue("Pass" + (i + 1) + "ID"));
                }
                else
                {
                    m_Passes[i] = 0;
                }
            }
        }
        
    }
}
