/*
 * Shows a notice whose button, once clicked, plays the common click sound, asks the login panel to
 * show its login, then hides the notice.
 */
using UnityEngine;

public class Announcement : MonoBehaviour {

    public GameObject KnownBtn;          //公告按钮
    // Use this for initialization
    void Start () {
        EventTriggerListener.Get(KnownBtn).onClick = HandleKnownBtn;
	}
	
	public void HandleKnownBtn (GameObject go) {
        AudioHelper.GetInst().PlayEffect((int)EnumAudioKey.UI_Btn_Common, 0);
        LoginPanel.GetInst().ShowLogin();
        this.gameObject.SetActive(false);
    }
}
