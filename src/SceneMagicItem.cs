/*
 * Shows a timed icon with a countdown label. SetInfo loads the sprite, stores the duration, key
 * and color, and starts a one-second GetTime tick that displays and decrements the remaining
 * seconds. At zero, ShowOrNot(false) stops the tick, clears the stored state and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneMagicItem : MonoBehaviour
{
	public Image spritePic;
	public Text lblTime;
	private int iTotalLong;
	private string sName;
	private Color cColor;
	private string sSkillKeyName;

	private void Start()
	{
		this.gameObject.SetActive (false);
	}

	public void SetInfo(string sPicName, int iLong, string sKeyName, Color cPic)
	{
		// A duration of zero or less returns early, so the earlier state and visibility stay
		// unchanged.
		if (iLong <= 0) {
			return;
		}

		iTotalLong = iLong;
		sName = sPicName;
		cColor = cPic;
		sSkillKeyName = sKeyName;
		spritePic.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite (sPicName);
		// Cancelling first keeps repeated SetInfo calls from stacking several timers.
		CancelInvoke ("GetTime");
		InvokeRepeating ("GetTime", 0.1f, 1f);

		ShowOrNot (true);
	}

	private void GetTime ()
	{
		if (iTotalLong == 0) {
			ShowOrNot (false, true);
			return;
		}
		// 125 seconds shows "2m5s", and 120 seconds shows "2m", because a part that equals zero is
		// left out.
		int iMin = iTotalLong / 60;
		int iSecend = iTotalLong % 60;
		string sTemp = string.Empty;
		if (iMin > 0) {
			sTemp = string.Format ("{0}m", iMin);
		}
		if (iSecend > 0) {
			sTemp = string.Format ("{0}{1}s", sTemp, iSecend);
		}
		lblTime.text = sTemp;
		iTotalLong--;
	}

	public void ShowOrNot(bool bShow, bool bUpdate = false)
	{
		if (!bShow) {
			// CancelInvoke with no argument stops every pending invoke on this component.
			CancelInvoke ();
			spritePic.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite ("none");
			iTotalLong = 0;
			lblTime.text = string.Empty;
			sSkillKeyName = string.Empty;
			cColor = Color.white;
		}
		this.gameObject.SetActive (bShow);
	}

	public string SpriteName()
	{
		return sName;
	}

	public Color PicColor()
	{
		return cColor;
	}

	public int TimeLong()
	{
		return iTotalLong;
	}

	public bool GetStatus()
	{
		return this.gameObject.activeSelf;
	}

	public string GetSkillKeyName()
	{
		return sSkillKeyName;
	}
}
