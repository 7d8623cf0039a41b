/*
 * Account choice panel that hides itself in Awake and is shown through SetAccountPanel. Each
 * choice hides it, clears SCR_GameMain.m_bIsOpenAccount and hands the matching login to
 * SCR_SDKToAndroid with false.
 */
using Assets.Code.Framework;
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;

/// <summary>
/// 登录选项(新游戏或者Goole接入账户)
/// </summary>
public class SCR_AccountPanel : MonoBehaviour
{
	public static SCR_AccountPanel f_instance;

	public Text[] _arrText;

	public GameObject _goGCImage;

	public GameObject _goGCText;
	private void Awake()
	{
		// _arrText needs at least three entries: the parent of [0] is hidden, [1] shows the Google
		// label and [2] gets the new-game label in Start.
		this._arrText[0].transform.parent.gameObject.SetActive(false);
		this._goGCImage.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("common/google");
		this._arrText[1].text = "Google";
		base.gameObject.SetActive(false);
		SCR_AccountPanel.f_instance = this;
	}
	private void Start()
	{
		bool flag = SCR_GameMain.f_eLanguage == Language.EN;
		if (flag)
		{
			this._arrText[2].text = "New Game";
		}
		else
		{
			this._arrText[2].text = "新游戏";
		}
	}
    public void SetAccountPanel(bool bFlag)
    {
        base.gameObject.SetActive(bFlag);
    }
	public void LoginFaceBook()
	{
		base.gameObject.SetActive(false);
		SCR_GameMain.m_bIsOpenAccount = false;
        SCR_SDKToAndroid.GetInst().FacebookLogin(false);
	}
	/// <summary>
	/// This method calls GoogleLogin.
	/// </summary>
	public void LoginGameCenter()
	{
		base.gameObject.SetActive(false);
		SCR_GameMain.m_bIsOpenAccount = false;
        SCR_SDKToAndroid.GetInst().GoogleLogin(false);
	}
	public void NewGame()
	{
		base.gameObject.SetActive(false);
		SCR_GameMain.m_bIsOpenAccount = false;
        SCR_SDKToAndroid.GetInst().NewGame(false);
	}
}
