/*
 * Opens a panel in Normal or Fumo mode. Open stores the mode and activates the panel, and TypeCtrl
 * shows the matching rect and shifts the matching tab in Type slightly right of the others.
 */
using System;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

public class EquipedRect : MonoBehaviour
{
    public enum OpenType
    {
        Normal,
        Fumo,
    }
        public GameObject[] Type;
    public GameObject NormalRect;
    public GameObject FumoRect;
    public GameObject ExcRect;
    public GameObject FumoBtn;

    /// <summary>
    /// Slot indexes for the labels in ValueStr; here polity is 2 and rule world 3, the reverse of
    /// EquipFumo's order.
    /// </summary>
    private const int ForceVal=0;
    private const int ResourceFulnessVal = 1;
    private const int PolityVal = 2;
    private const int RuleWolrdVal = 3;
    private const int CharmVal = 4;
    private const int AtkSspeedVal = 5;

    private OpenType openType;
    private string[] ValueStr;
    // Use this for initialization
	void Start ()
	{
	    ValueStr = new[]
	    {
	        String.Format("{0}:",HeroListPanel.StrForce),
	        String.Format("{0}:",HeroListPanel.StrResourceFulness),
	        String.Format("{0}:",HeroListPanel.StrPolity),
	        String.Format("{0}:",HeroListPanel.StrRuleWorld),
	        String.Format("{0}:",HeroListPanel.StrCharm),
	        ConfigData.GetStaticText("40159")
	    };
	}

    private void SetData()
    {
        
    }
    private void TypeCtrl()
    {
        Assign();
        for (int i = 0; i < Type.Length; i++)
        {
            var localPosition = Type[i].transform.localPosition;
            // Type is indexed by the OpenType value, so it needs one entry per mode; the selected
            // tab sits at x -454 and the others at -460.
            if (i==(int)openType)
            {
                Type[i].transform.localPosition = new Vector3(-454, localPosition.y, localPosition.z);
            }
            else
            {
                Type[i].transform.localPosition = new Vector3(-460, localPosition.y, localPosition.z);
            }
        }
    }
    private void Assign()
    {
        // Exactly one of the two rects is active for the current mode; ExcRect and FumoBtn are not
        // touched here.
        this.NormalRect.gameObject.SetActive(openType==OpenType.Normal);
        this.FumoRect.gameObject.SetActive(openType==OpenType.Fumo);
    }
	public void Open(OpenType openType=OpenType.Normal)
    {
        this.openType = openType;
        this.gameObject.SetActive(true);
	    SetData();
        TypeCtrl();
	}
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
