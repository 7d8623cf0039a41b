/*
 * Shows one VIP level's privilege page from a VIPLevel_Common config row: the description with
 * "#r" turned into line breaks, the diamond requirement, and the level title sprite chosen by the
 * row key.
 */
using System;
using System.Text.RegularExpressions;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;


public class PrivilegeItem : MonoBehaviour
{
    public Image Explain;
    public string CountColor;
    [HideInInspector]
    public int Diamond;
    [HideInInspector]
    public int ListID;
    private Regex m_Regex = new Regex("([0-9]+)");
    public float m_Y;
    public Text Des;
    public Image TitleVIPLb;
    void Awake()
    {
        Explain.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tequanshuoming");
    }
    public void SetData(string ListID, ConfigRow SingleData)
    {
        // ListID must be an integer string; it picks the vip_ sprite, e.g. "3" loads
        // BattleUI/vip_3.
        int id = int.Parse(ListID);
        string Getstr = SingleData.GetValue("UnlockText");
        string DesStr = SingleData.GetValue("PrivilegeText").Replace("#r", "\n");
        Des.text =string.Format("{0}" , m_Regex.Replace(DesStr, string.Format("$1")));
        Diamond = int.Parse(SingleData.GetValue("Diamond"));
        TitleVIPLb.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/vip_" + id);
    }
}
