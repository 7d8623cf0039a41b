/*
 * Drives the login screen from first launch to entering the game. Start hides every control,
 * starts the spinner and the SDK login. StartWaiting then either begins the first config load,
 * directly or through a version download, or on later visits rebuilds the server UI at once.
 * LoadConfigIpCallback parses the server list and config, fills the server pickers, then reveals
 * the announcement or the login buttons. A login passes CheckLogin, then an On*Login method builds
 * alLoginPar after SetLoginData and LoginLoopBack sends it; OnLoginSuccess saves the credentials
 * and picks the next scene.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Framework;
using GameLogic.Load;
using Assets.Code.UI.Common;
using Assets.Code;
using Assets.Code.SaveData;
public class LoginPanel : MonoBehaviour
{
    private delegate void LoadIpCfgCallback(string sIp, byte[] sConfig);

    public GameObject m_LoginBtn;

    public GameObject _MaskBg;

    public GameObject m_ServerBtn;

    public GameObject m_TestBtn;

    public GameObject m_AnnouncePanel;    

    public GameObject m_WaitingPanel;

    public GameObject m_WebNoticePanel;

    public Button WebNoticeBtn;

    public Text m_WaitingTxt;

    public GameObject m_AccountPanel;    

    public GameObject m_ChangeAccountBtn;

    public Text m_ChangeAccountBtnTxt;

    public Image m_WaitingImg;

    public Text m_WaitingLabel;

    public Text m_VersionLabel;

    public Text m_AccountTxt;

    public InputField m_AccountInput;

    public Text m_AcctountPlaceholder;

    public Text m_PasswordTxt;

    public InputField m_PasswordInput;

    public Text m_PasswordPlaceholder;

    public Text TitTxt;

    public Text m_CurAccountLabel;

    public ServerItemN m_CurServerItem;

    public Text m_LeftTxt;

    public UGUIList m_wListServerNumber;

    public Text m_TopTxt;

    public UGUIList m_wListServerName;

    public Text m_LastLoginTxt;

    public ServerItemN m_LastLoginItem;

    public GameObject m_ServerSelect;



    public Text m_NumberTxt;

    /// <summary>
    /// Fresh GUID string for each login attempt, set in SetLoginData and sent as the last login
    /// parameter.
    /// </summary>
    private string sLoginGuid;

    /// <summary>
    /// Login parameters in this order: account, password or SDK token, field 6 of the current
    /// server entry, platform number, device string, guid; rebuilt for every attempt.
    /// </summary>
    private ArrayList alLoginPar;

    /// <summary>
    /// Multi-request code from SocketHandler.GetMultiCode that keys this attempt's record in
    /// MainThreadService.lstMultiRecord.
    /// </summary>
    private int iLoginCode;

    /// <summary>
    /// Sends still allowed for the current attempt; reset from iTryLoginSendCount and decremented
    /// by LoginLoopBack.
    /// </summary>
    private int iLoginSendCount;

    private string sAccount;

    private string sPassword;

    private static LoginPanel m_Inst;

    public static bool bIsMiLoginSuc;

    public static bool bIsJQAndroidLoginSuc;

    public static bool bISJQLoginSuc;

    public static bool bIsJQLogout;

    public static bool m_bISInitConfig;

    /// <summary>
    /// Static, so it survives reloading the login scene; OnLoginSDK clears it so the automatic SDK
    /// login runs only once per process.
    /// </summary>
    public static bool bIsFirstLogin = true;

    private int iTryLoginSendCount = 1;

    /// <summary>
    /// Maps the Chinese progress keys passed to SetWaitingText to English labels.
    /// </summary>
    private Dictionary<string, string> StaticText = new Dictionary<string, string>();

    /// <summary>
    /// 1-based position of the selected group in listServerNum, or -1 before any group has been
    /// chosen.
    /// </summary>
    private int iChooseNumber = -1;



    private int iTotalServer;

    /// <summary>
    /// Group buttons in creation order, highest-numbered group first: with 25 servers, [0] covers
    /// 21-25, [1] covers 11-20 and [2] covers 1-10.
    /// </summary>
    private List<ServerItemN> listServerNum = new List<ServerItemN>();

    /// <summary>
    /// Notice_Client table and the last row examined, kept in static fields by
    /// LoadConfigIpCallback.
    /// </summary>
    private static ConfigTable Data;
    private static ConfigRow DataSigle;
    public static LoginPanel GetInst()
	{
		return LoginPanel.m_Inst;
	}
	/// <summary>
	/// Registers the singleton in Awake, so SDK callbacks and other components can reach it through
	/// GetInst.
	/// </summary>
	private void Awake()
	{
		LoginPanel.m_Inst = this;
		this.m_LoginBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/jingruyouxi");
		this.StaticText.Add("获取最新版本号", "Checking latest version");
		this.StaticText.Add("检测版本", "Checking latest version");
		this.StaticText.Add("检测配置文件", "Checking config files");
		this.StaticText.Add("更新配置文件", "Updating config files");
		this.StaticText.Add("加载配置文件", "Loading config files");
		this.StaticText.Add("解析配置文件", "Reading config files");
		this.StaticText.Add("加载资源", "Loading resources");
	}

	private void Start()
	{
		EventTriggerListener.Get(this.m_LoginBtn).onClick = new EventTriggerListener.VoidDelegate(this.OnLoginBtn);
		EventTriggerListener.Get(this.m_ServerBtn).onClick = new EventTriggerListener.VoidDelegate(this.ShowServerList);
		EventTriggerListener.Get(this.m_TestBtn).onClick = new EventTriggerListener.VoidDelegate(this.TestScene);
		EventTriggerListener.Get(this.m_ServerSelect).onClick = new EventTriggerListener.VoidDelegate(this.ShowServerList);
		EventTriggerListener.Get(this.m_ChangeAccountBtn).onClick = new EventTriggerListener.VoidDelegate(this.OnChangeScene);
		EventTriggerListener.Get(this.WebNoticeBtn.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnWebNoticeBtn);

		// All controls start hidden and are revealed only after config is loaded, by ShowLogin or
		// the announcement panel.
		this.m_TestBtn.SetActive(false);
        this.m_ServerSelect.SetActive(false);
		this.m_LoginBtn.SetActive(false);
		this.m_ServerBtn.SetActive(false);
		this.m_AnnouncePanel.SetActive(false);
		this.m_WaitingPanel.SetActive(false);
		this.m_AccountPanel.SetActive(false);
		this.m_ChangeAccountBtn.SetActive(false);
		this.m_CurAccountLabel.gameObject.SetActive(false);
        m_WebNoticePanel.gameObject.SetActive(false);
        WebNoticeBtn.gameObject.SetActive(false);






        if (SceneBase.m_bBattleShow)
		{
			this._MaskBg.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("Loading/Card001");
		}
		// Clears multi-request records left from an earlier scene, so SetLoginData starts with an
		// empty table.
		MainThreadService.lstMultiRecord.Clear();
		if (ApplicationEntry.bFirstIntoLoginScene)
		{
			AudioHelper.AudioSetting();
		}
		this.StartWaiting();
		this.OnLoginSDK();
	}

	/// <summary>
	/// The body runs only on the first call in the process; later scene loads wait for the login
	/// button instead. Xiaomi builds log in through the Java bridge, and other builds open the SDK
	/// window unless a battle show is pending.
	/// </summary>
	private void OnLoginSDK()
	{
		if (LoginPanel.bIsFirstLogin)
		{
			LoginPanel.bIsFirstLogin = false;
		}
		else
		{
			return;
		}
		bool flag = ApplicationEntry.eplatform == EPlatform.Xiaomi;
		if (flag)
		{
			CommunicateWithJava.GetInst().LoginMi();
		}
		else
		{
			bool flag2 = !SceneBase.m_bBattleShow;

			if (flag2)
			{
				/// 还只是下载包和服务器列表文件的阶段，无法账号登录，直接打开sdk登录窗口
				SCR_SDKToAndroid.GetInst().OnLogin();
			}
		}
	}

	private void OnDestroy()
	{
		LoginPanel.m_Inst = null;
	}

	/// <summary>
	/// Spinner coroutine: every 0.05 s it rotates the image by the current rotation's z component
	/// minus 10 degrees. It never ends on its own and is stopped by name with
	/// StopCoroutine("Waiting").
	/// </summary>
	private IEnumerator Waiting()
	{
		while (true)
		{
			float round = this.m_WaitingImg.transform.rotation.z;
			round -= 10f;
			this.m_WaitingImg.transform.Rotate(new Vector3(0f, 0f, round));
			yield return new WaitForSeconds(0.05f);
		}
	}
    /// <summary>
    /// 会被多次调用
    /// </summary>
	public void StartWaiting()
	{
		// Started by name so the StopCoroutine("Waiting") calls here and in LoadConfigIpCallback
		// can stop it.
		this.m_WaitingPanel.SetActive(true);
		base.StartCoroutine("Waiting");
		// On the first visit the flag is cleared and loading starts, ending in
		// LoadConfigIpCallback. Later visits reuse the server list and config already parsed, so
		// the UI is rebuilt and the spinner stopped right away.
		bool bFirstIntoLoginScene = ApplicationEntry.bFirstIntoLoginScene;
		/// ApplicationEntryCS相关主题，只会第一次加载的时候调用
        if (bFirstIntoLoginScene)
		{
			/// 设置该变量无效
			ApplicationEntry.bFirstIntoLoginScene = false;
			/// 动态下载资源时，先下载差异包（dat文件）；
            /// 未打开动态下载资源模式时，直接读取本地Resource/persistent/config文件夹内的文件
			if (ApplicationEntry.bDymamicRes)
			{
				ApplicationEntry.GetInst().DownloadVersionFile();
			}
			else
			{
				this.LoadConfigIp();
			}
		}
		else
		{
            /// 读取IpData.ip
			this.SetServeInfo();
            /// 设置服务器信息UI
			this.SetCurServer();
            /// 关闭协同等待效果
			base.StopCoroutine("Waiting");
            /// 关闭协程等待菊花
			this.m_WaitingPanel.SetActive(false);
            /// 如果需要展示公告，直接打开公告界面，如果不需要直接打开登录界面
			this.ShowLoginOrAnnouce();
            /// 加载login场景音乐
			AudioHelper.GetInst().ChangeMusic(7, 0f, null, 1f, 0f, 1f);
			this.ShowVersion(ApplicationEntry.bundleVersion);
		}
	}
    /// <summary>
    /// 设置UI界面上等待菊花旁边的提示文字
    /// </summary>
    /// <param name="text"></param>
	public void SetWaitingText(string text)
	{
		// The English label replaces the key only when the language is EN and the key is known;
		// any other text is shown as given.
		bool flag = SCR_GameMain.f_eLanguage == Language.EN && this.StaticText.ContainsKey(text);
		if (flag)
		{
			this.m_WaitingLabel.text = this.StaticText[text];
		}
		else
		{
			this.m_WaitingLabel.text = text;
		}
	}

	public void ShowVersion(string version)
	{
		// For example, "1.2.3" is shown as "V1.2.3".
		this.m_VersionLabel.text = string.Format("V{0}", version);
		this.m_VersionLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Field 1 of the current server entry gates login. "3" always refuses with message 13010, and
	/// "2" refuses with 13009 unless IpData.CheckLogined accepts field 0; any other value passes. A
	/// refusal only shows a dialog and returns false.
	/// </summary>
	private bool CheckLogin()
	{
		string[] curServerData = IpData.GetInst().GetCurServerData();
		bool flag = curServerData[1].Equals("3");
		bool result;
		if (flag)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("13010"), null, MsgBoxPanel.eButtons.OKCancel, 100, null, string.Empty, string.Empty, true, "white", 30);
			result = false;
		}
		else
		{
			bool flag2 = curServerData[1].Equals("2") && !IpData.GetInst().CheckLogined(curServerData[0]);
			if (flag2)
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("13009"), null, MsgBoxPanel.eButtons.OKCancel, 100, null, string.Empty, string.Empty, true, "white", 30);
				result = false;
			}
			else
			{
				result = true;
			}
		}
		return result;
	}
	public void OnLoginBtn(GameObject go)
	{
		// Nothing happens when CheckLogin refuses. Before an SDK success the SDK login window
		// opens; after it, the stored m_sMiSucMsg is replayed through OnMibeTraAndroidLogin, so a
		// later press logs in again without the SDK.
		bool flag = !this.CheckLogin();
		if (!flag)
		{
			AudioHelper.GetInst().PlayEffect(98, 1f, null, -1, 1f, 0f, 1f, false);
			bool flag2 = !LoginPanel.bIsJQAndroidLoginSuc;
			if (flag2)
			{
				SCR_SDKToAndroid.GetInst().OnLogin();
			}
			else
			{
				this.OnMibeTraAndroidLogin(SCR_SDKToAndroid.GetInst().m_sMiSucMsg);
			}
		}
	}
    /// <summary>
    /// 小米的登录获得的数据是：回调字符串+@+小米SessionID
    /// </summary>
    /// <param name="msg"></param>
	public void OnXiaoMiLogin(string msg)
	{
		// The message must contain '@', otherwise array[1] throws IndexOutOfRangeException. For
		// example, "abc@s1" gives account "abc" and session "s1".
		string[] array = msg.Split(new char[]
		{
			'@'
		});
		string text = array[0];
		string text2 = array[1];
		this.SetLoginData();
		RoleData.m_sAccount = text;
		this.alLoginPar = new ArrayList
		{
			RoleData.m_sAccount,
			text2,
			IpData.GetInst().GetCurServerData()[6],
			(int)PlatformBase.ePlatform,
			this.GetDevicesInfo(),
			this.sLoginGuid
		};
		this.LoginLoopBack();
	}
    /// <summary>
    /// android登录后的数据格式为uid|dsr
    /// </summary>
    /// <param name="msg"></param>
	public void OnMibeTraAndroidLogin(string msg)
	{
		// For example, "1001|xyz" gives account "1001" and token "xyz"; a message without '|'
		// makes array[1] throw.
		string[] array = msg.Split(new char[]
		{
			'|'
		});
		string text = array[0];
		string text2 = array[1];
		this.SetLoginData();
		RoleData.m_sAccount = text;
		this.alLoginPar = new ArrayList
		{
			RoleData.m_sAccount,
			text2,
			IpData.GetInst().GetCurServerData()[6],
			(int)PlatformBase.ePlatform,
			this.GetDevicesInfo(),
			this.sLoginGuid
		};
		this.LoginLoopBack();
	}

	/// <summary>
	/// Same '|' split and parameter layout as OnMibeTraAndroidLogin.
	/// </summary>
	public void OnMibeTraLogin(string msg)
	{
		string[] array = msg.Split(new char[]
		{
			'|'
		});

		string text = array[0];
        string text2 = array[1];

        this.SetLoginData();
		RoleData.m_sAccount = text;
		this.alLoginPar = new ArrayList
		{
			RoleData.m_sAccount,
			text2,
			IpData.GetInst().GetCurServerData()[6],
			(int)PlatformBase.ePlatform,
			this.GetDevicesInfo(),
			this.sLoginGuid
		};
		this.LoginLoopBack();
	}

	/// <summary>
	/// An empty account first opens the account panel; only a later attempt made while that panel
	/// is already open shows message 15001.
	/// </summary>
	private void OnDefaultLogin()
	{
		string text = this.m_AccountInput.text;
		bool flag = string.Empty == text;

		/// 账户为空无法登陆
        if (flag)
		{
			bool flag2 = !this.m_AccountPanel.activeSelf;
			if (flag2)
			{
				this.m_AccountPanel.SetActive(true);
			}
			else
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("15001"), null, MsgBoxPanel.eButtons.OKCancel, 100, null, string.Empty, string.Empty, true, "white", 30);
			}
		}
		else
		{
			this.SetLoginData();
			RoleData.m_sAccount = text;
			this.alLoginPar = new ArrayList
			{
				RoleData.m_sAccount,
				this.m_PasswordInput.text,
				IpData.GetInst().GetCurServerData()[6],
				(int)PlatformBase.ePlatform,
				this.GetDevicesInfo(),
				this.sLoginGuid
			};
			this.LoginLoopBack();
		}
	}

	private void LoginLoopBack()
	{
		// The decrement happens after the test. With iTryLoginSendCount at 1, the first call sees
		// 1 > 0, sends, leaves 0 and schedules itself in 0.3 s; that call sees 0 > 0, stops and
		// leaves -1. Larger counts resend the same parameters and code every 0.3 s.
		bool flag = this.iLoginSendCount-- > 0;

		/// 为多连接发送服务器，服务器数量和iLoginSendCount 一样次数（暂定1）
        if (flag)
		{
			CommonCommand.ExecuteMultiShort(PlatformBase.arrLoginParm, this.alLoginPar, this.iLoginCode);
            base.Invoke("LoginLoopBack", 0.3f);
		}
	}

	/// <summary>
	/// varLst itself becomes alLoginPar, so the server field, platform, device string and guid are
	/// appended to the caller's own list after the leading fields it already holds.
	/// </summary>
	public void OnCoPlatFormLogin(ArrayList varLst)
	{
		this.SetLoginData();
		this.alLoginPar = varLst;
		this.alLoginPar.Add(IpData.GetInst().GetCurServerData()[6]);
		this.alLoginPar.Add((int)PlatformBase.ePlatform);
		this.alLoginPar.Add(this.GetDevicesInfo());
		this.alLoginPar.Add(this.sLoginGuid);
		this.LoginLoopBack();
	}

	/// <summary>
	/// Must run before alLoginPar is built, because the list reads sLoginGuid. It also resets the
	/// send budget and registers a CMultiDataRecoder under the new code with that count.
	/// </summary>
	private void SetLoginData()
	{
		this.sLoginGuid = Guid.NewGuid().ToString();
		this.iLoginCode = SocketHandler.GetMultiCode();
		this.iLoginSendCount = this.iTryLoginSendCount;
		/// 为每一个login消息添加一个callback记录，用来标记服务器
		MainThreadService.lstMultiRecord.Add(this.iLoginCode, new CMultiDataRecoder(this.iLoginCode, this.iLoginSendCount, 0));
	}

	/// <summary>
	/// Saves the typed credentials and the last server, then chooses by RoleData.m_FirstLoginStep.
	/// Above 3 it loads MainInterface; exactly 3 also sets m_bRecruitState first; below 3 (0 after
	/// TestScene) it opens FirstLoginMainPanel in this scene.
	/// </summary>
	public void OnLoginSuccess()
	{
		CSUISkipMgr.ClearSkipMgr();

        CSSaveData.saveData("Account", this.m_AccountInput.text, "账号数据");
		CSSaveData.saveData("Password", this.m_PasswordInput.text, "账号数据");
		IpData.GetInst().WriteLastServerIndex();
		BaseData.m_SceneType = 1;
		bool flag = RoleData.m_FirstLoginStep > 3;
		if (flag)
		{
			LoadingScene.LoadScene("MainInterface", true, true);
		}
		else
		{
			bool flag2 = RoleData.m_FirstLoginStep == 3;
			if (flag2)
			{
				BaseData.m_bRecruitState = true;
				LoadingScene.LoadScene("MainInterface", true, true);
			}
			else
			{
				FirstLoginMainPanel.GetInst().IsShow(true);
				FirstLoginMainPanel.GetInst().ShowPanel();
			}
		}
	}
	/// <summary>
	/// Dynamic-resource builds read the files synchronously from disk; other builds fetch them with
	/// WWW in a coroutine. Both paths end in LoadConfigIpCallback.
	/// </summary>
	public void LoadConfigIp()
	{
		this.SetWaitingText("加载配置文件");
		bool bDymamicRes = ApplicationEntry.bDymamicRes;
		if (bDymamicRes)
		{
			this.LoadConfigIpInPersistent();
		}
		else
		{
			base.StartCoroutine(this.LoadConfigIpInStreaming());
		}
	}

	/// <summary>
	/// Reads ip.txt as text and cfg.sqr as raw bytes from PathManager.ConfigPath(). A missing file
	/// is skipped, leaving an empty string or null for the callback.
	/// </summary>
	public void LoadConfigIpInPersistent()
	{
		string text = string.Empty;
		byte[] sConfig = null;
		FileStream fileStream = null;
		StreamReader streamReader = null;
		string[] array = new string[]
		{
			"{0}/ip.txt",
			"{0}/cfg.sqr"
		};
		string sConfigPath = PathManager.ConfigPath();
		for (int i = 0; i < 2; i++)
		{
			string path = string.Format(array[i], sConfigPath);
			bool flag = File.Exists(path);
			if (flag)
			{
				fileStream = new FileStream(path, FileMode.Open);
				bool flag2 = i == 0;
				if (flag2)
				{
					streamReader = new StreamReader(fileStream);
					text = streamReader.ReadToEnd();
					streamReader.Close();
					streamReader.Dispose();
				}
				else
				{
					int num = (int)fileStream.Length;
					sConfig = new byte[num];
					fileStream.Read(sConfig, 0, num);
				}
				fileStream.Close();
				fileStream.Dispose();
			}
		}
		streamReader = null;
		fileStream = null;
		this.LoadConfigIpCallback(text, sConfig);
	}

	/// <summary>
	/// Fetches the same two files through WWW, one request per yield. A failed request logs its
	/// error and leaves that result empty or null.
	/// </summary>
	private IEnumerator LoadConfigIpInStreaming()
	{
		string tgtIp = string.Empty;
		byte[] tgtCfg = null;
		string[] src = new string[]
		{
			"{0}/ip.txt",
			"{0}/cfg.sqr"
		};
		string configPath = PathManager.ConfigPath();
		for (int i = 0; i < 2; i++)
		{
			string path = string.Format(src[i], configPath);
			WWW www = new WWW(path);
			yield return www;
			bool isdomd = www.isDone;
			if (isdomd)
			{
				bool flag = www.error == null;
				if (flag)
				{
					bool flag2 = i == 0;
					if (flag2)
					{
						tgtIp = www.text;
						// Unlike the disk path, the first character of the downloaded text is
						// dropped before it reaches IpData.LoadIp.
						tgtIp = tgtIp.Remove(0, 1);
					}
					else
					{
						tgtCfg = www.bytes;
					}
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
			www.Dispose();
			www = null;
		}
		this.LoadConfigIpCallback(tgtIp, tgtCfg);
		yield break;
	}
	/// <summary>
	/// The server list and config are parsed first because every later step reads IpData or
	/// ConfigData; m_bISInitConfig marks that point.
	/// </summary>
	private void LoadConfigIpCallback(string sIp, byte[] sConfig)
	{
		this.SetWaitingText("解析配置文件");
		IpData.GetInst().LoadIp(sIp);
		ConfigData.GetInst().ParseConfig(sConfig);
		LoginPanel.m_bISInitConfig = true;
		// A UPLOAD_LOG value of "0" triggers RLog.GMCall with fixed arguments; any other value
		// skips it.
		bool flag = "0" == ConfigData.GetValue("InitValues_Common", "UPLOAD_LOG", "Value");
		if (flag)
		{
			RLog.GMCall(new string[]
			{
				"22",
				"0",
				"0"
			});
		}
		ApplicationEntry.GetInst().AddComponentFun();
		AudioManagerLogic.GetInst().SetConfig();
		this.SetServeInfo();
		this.SetCurServer();
		AudioHelper.GetInst().PlayMusic(7, 0f, null, -1, 1f, 0f, 1f);
		AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_BG, AudioHelper.isMusicOn, false, false, new int[0]);
		// Walks the Notice_Client rows of Type "0" and checks whether now lies strictly between
		// their start and end. DateTime.Parse throws if either field is not a valid date.
		Data = ConfigData.GetValue("Notice_Client");
		DateTime now2 = DateTime.Now;
		foreach (KeyValuePair<string, ConfigRow> item in Data.m_Data)
		{
			if (item.Value.GetValue("Type") == "0")
			{
				DataSigle = item.Value;
				string start = DataSigle.GetValue("start");
				string end = DataSigle.GetValue("end");
				DateTime s_time = DateTime.Parse(start);
				DateTime e_time = DateTime.Parse(end);
				if (now2 > s_time && now2 < e_time)
				{
					string text2 = DataSigle.GetValue("text");
					string text = text2.Replace('@', '\n');
				}
			}
		}
		this.SetWaitingText("加载资源");
		// The short-request timeout is 20 s plus SHOT_TIMEOUT, so a value of 10 gives 30 s.
		// float.Parse throws if the value is not numeric.
		SocketHandler.shortTimeout = 20f + float.Parse(ConfigData.GetValue("InitValues_Common", "SHOT_TIMEOUT", "Value"));
		base.StopCoroutine("Waiting");
		this.m_WaitingPanel.SetActive(false);
		this.ShowLoginOrAnnouce();
		// A pending battle show starts at once and its saved BattleShow flag is reset to False;
		// otherwise the web notice panel opens.
		bool flag2 = SceneBase.m_bBattleShow;
		if (flag2)
		{
			SceneBase.m_bBattleShowAddEnemy = true;
			SceneBase.m_bBattleShowWallAni = true;
			SceneBase.BattleShow();
			CSSaveData.saveData("BattleShow", false.ToString(), "全局数据");
		}
		else
		{
			WebpageNoticePanel.GetInst().ShowPanel();
		}
	}

	/// <summary>
	/// Needs the parsed config, since every label comes from ConfigData.GetStaticText.
	/// </summary>
	private void InitPanelTxt()
	{
		this.m_AccountTxt.text = ConfigData.GetStaticText("80237");
		this.m_PasswordTxt.text = ConfigData.GetStaticText("80238");
		this.m_AcctountPlaceholder.text = ConfigData.GetStaticText("80232");
		this.m_PasswordPlaceholder.text = ConfigData.GetStaticText("80232");
		this.TitTxt.text = ConfigData.GetStaticText("80239");
		this.m_ChangeAccountBtnTxt.text = ConfigData.GetStaticText("80240");
		this.m_LeftTxt.text = ConfigData.GetStaticText("80241");
		this.m_TopTxt.text = ConfigData.GetStaticText("80242");
		this.m_WaitingTxt.text = ConfigData.GetStaticText("80243");
	}

	public void ShowLoginOrAnnouce()
	{
		// Only an exact "1" shows the announcement; the login buttons then stay hidden until
		// ShowLogin is called.
		bool flag = "1" == ConfigData.GetValue("InitValues_Common", "SHOW_ANNOUNCEMENT", "Value");
		if (flag)
		{
			this.m_AnnouncePanel.SetActive(true);
		}
		else
		{
			this.ShowLogin();
		}
	}

	public void ShowLogin()
	{
		this.m_ServerBtn.SetActive(true);
		this.m_LoginBtn.SetActive(true);
		this.m_ChangeAccountBtn.SetActive(false);
		this.m_CurAccountLabel.gameObject.SetActive(false);
		this.InitPanelTxt();
	}
    /// <summary>
    /// 取出上次登录的服务
    /// </summary>
    /// <param name="list"></param>
	private void SetLoginServer(List<string[]> list)
	{
		// Prefers the last server IpData recorded. With none, it shows list[0], the
		// highest-numbered server, under label 13002.
		string[] lastServerData = IpData.GetInst().GetLastServerData();
		bool flag = lastServerData != null && lastServerData.Length > 0;
		if (flag)
		{
			this.m_LastLoginTxt.text = ConfigData.GetStaticText("13001");
			this.m_LastLoginItem.SetServerInfo(lastServerData);
		}
		else
		{
			lastServerData = list[0];
			this.m_LastLoginTxt.text = ConfigData.GetStaticText("13002");
			this.m_LastLoginItem.SetServerInfo(lastServerData);
		}
	}

	/// <summary>
	/// Server number n sits at list index iTotalServer minus n, so the list runs from the highest
	/// number down. For 25 servers and range 21-25 the loop checks indices 0 to 4, and returns true
	/// if any entry there has field 2 equal to "1".
	/// </summary>
	private bool CheckNewServer(int iStart, int iEnd)
	{
		List<string[]> serverList = IpData.GetInst().GetServerList();
		for (int i = this.iTotalServer - iEnd; i <= this.iTotalServer - iStart; i++)
		{
			string[] array = serverList[i];
			bool flag = array[2].Equals("1");
			if (flag)
			{
				return true;
			}
		}
		return false;
	}

	private void SetServerNumList(int iCount)
	{
		this.listServerNum.Clear();
		// Number of groups of ten, rounded up: 25 servers give 3 groups and 20 give 2.
		int num = (iCount % 10 == 0) ? (iCount / 10) : (iCount / 10 + 1);
		// Buttons are created from the highest group down. Each gets its range, the new-server
		// check and its 1-based group number as listener parameter.
		for (int i = num; i >= 1; i--)
		{
			int num2 = (i - 1) * 10 + 1;
			int num3 = (i * 10 > iCount) ? iCount : (i * 10);
			GameObject gameObject = this.m_wListServerNumber.Append();
			ServerItemN component = gameObject.GetComponent<ServerItemN>();
			component.SetServerNum(num2, num3, this.CheckNewServer(num2, num3));
			this.listServerNum.Add(component);
			EventTriggerListener.Get(gameObject).parameter = i;
			EventTriggerListener.Get(gameObject).onClick = delegate(GameObject go)
			{
				this.OnTypeCtrl(go.GetComponent<ServerItemN>());
			};
		}
		this.m_wListServerNumber.ShowOrHide(true);
	}

	/// <summary>
	/// Clears the previous highlight and highlights the clicked group. The name list is refilled
	/// only when the selection changed; iChooseNumber stores the list index plus one.
	/// </summary>
	private void OnTypeCtrl(ServerItemN server)
	{
		this.m_NumberTxt.text = server.GetNumberName();
		bool flag = this.iChooseNumber != -1;
		if (flag)
		{
			this.listServerNum[this.iChooseNumber - 1].SetNumerColor(false);
		}
		int num = -1;
		for (int i = 0; i < this.listServerNum.Count; i++)
		{
			bool flag2 = server == this.listServerNum[i];
			if (flag2)
			{
				num = i;
				this.listServerNum[num].SetNumerColor(true);
				break;
			}
		}
		bool flag3 = this.iChooseNumber - 1 == num;
		if (!flag3)
		{
			this.iChooseNumber = num + 1;
			this.FillServerList();
		}
	}

	/// <summary>
	/// Slots at or past iEnd receive null, padding the ten-item page when the group is short.
	/// </summary>
	private void SetServerItem(int index, int iEnd)
	{
		List<string[]> serverList = IpData.GetInst().GetServerList();
		GameObject gameObject = this.m_wListServerName.Append();
		ServerItemN component = gameObject.GetComponent<ServerItemN>();
		string[] serverInfo = null;
		bool flag = index < iEnd;
		if (flag)
		{
			serverInfo = serverList[index];
		}
		component.SetServerInfo(serverInfo);
	}
    /// <summary>
    /// 制造滚动条里面的服务器名称列表
    /// </summary>
	private void FillServerList()
	{
		/// 清楚滚动条中所有服务器条目
		this.m_wListServerName.Clear();
		/// 服务器总数对10取余；也就是计算最后一个数字选项（10/20/30/40）里有几个服务器
		int num = this.iTotalServer % 10;
		/// 选中的最后一个编号的服务器在总列表中的下标（排除为0的情况）
		int num2 = (this.iChooseNumber - 1) * 10 + ((num == 0) ? 10 : num);
		/// 这组服务器编号的起始下方（不管是不是最后一组）
		int iChooseNumber = this.iChooseNumber;
		// With 25 servers: choice 1 gives num2 5 and num3 1, so indices 0-4 show and 5-9 are
		// padded. Choice 2 gives 15 and 6, indices 5-14. Choice 3 gives 25 and 16, indices 15-24.
		int num3;
		if (iChooseNumber != 1)
		{
			/// 找到这一组服务器编号的开始下标（溢出的情况）【大于等于10的服务器数量】
			num3 = num2 - 9;
		}
		else
		{
			/// 【小于10的服务器数量】
			num3 = num2 - ((num == 0) ? 10 : num) + 1;
		}
		/// 制造滚动条中的服务器名称列表信息
		for (int i = num3; i <= num3 + 9; i++)
		{
			this.SetServerItem(i - 1, num2);
		}
		this.m_wListServerName.ShowOrHide(true);
	}
    /// <summary>
    /// 将服务器服务数据插入到界面上
    /// </summary>
	private void SetServeInfo()
	{
		List<string[]> serverList = IpData.GetInst().GetServerList();
		this.iTotalServer = serverList.Count;
		/// 取上次登录的服务
		this.SetLoginServer(serverList);
		this.SetServerNumList(this.iTotalServer);
		// Selects listServerNum[0], the highest group, so at least one server entry is expected.
		this.OnTypeCtrl(this.listServerNum[0]);
	}
	/// <summary>
	/// Takes a GameObject so it can serve as a click handler; each call toggles the picker open or
	/// closed.
	/// </summary>
	public void ShowServerList(GameObject go = null)
	{
		this.m_ServerSelect.SetActive(!this.m_ServerSelect.activeSelf);
		AudioHelper.GetInst().PlayEffect(91, 0f, null, -1, 1f, 0f, 1f, false);
	}
	public void SetCurServer()
	{
		string[] curServerData = IpData.GetInst().GetCurServerData();
		this.m_CurServerItem.SetServerInfo(curServerData);
	}
    /// <summary>
    /// 获取设备信息
    /// </summary>
    /// <returns></returns>
	public string GetDevicesInfo()
	{
		// idfa and idfv are always "-1". The regex keeps the text between the last '(' and the
		// last ')' of the OS string, so "OS 1.0 (abc)" gives "abc"; a string without brackets is
		// returned whole. The result is key,value pairs joined by '|'.
		string a = "-1";
		string text = "-1";
		string operatingSystem = SystemInfo.operatingSystem;
		string text2 = Regex.Replace(operatingSystem, "(.*\\()(.*)(\\).*)", "$2");
		string result = string.Format("os,{0}|osv,{1}|dm,{2}|dn,{3}|dt,{4}|duid,{5}|sms,{6}|gdn,{7}|gms,{8}|pf,{9}|sl,{10}|idfa,{11}|idfv,{12}", new object[]
		{
			operatingSystem,
			text2,
			SystemInfo.deviceModel,
			SystemInfo.deviceName,
			SystemInfo.deviceType,
			SystemInfo.deviceUniqueIdentifier,
			SystemInfo.systemMemorySize,
			SystemInfo.graphicsDeviceName,
			SystemInfo.graphicsMemorySize,
			Application.platform,
			Application.systemLanguage,
			a,
			text
		});
		return result;
	}

	/// <summary>
	/// Zeroing the step makes the next OnLoginSuccess open FirstLoginMainPanel instead of
	/// MainInterface.
	/// </summary>
	public void TestScene(GameObject go)
	{
		RoleData.m_FirstLoginStep = 0;
	}
	/// <summary>
	/// Refills the inputs from sAccount and sPassword before showing the account panel, so
	/// OnDefaultLogin reads these values unless they are edited.
	/// </summary>
	private void OnChangeScene(GameObject go)
	{
		this.m_AccountInput.text = this.sAccount;
		this.m_PasswordInput.text = this.sPassword;
		this.m_AccountPanel.SetActive(true);
		AudioHelper.GetInst().PlayEffect(91, 0f, null, -1, 1f, 0f, 1f, false);
	}
	private void OnWebNoticeBtn(GameObject go)
	{
		WebpageNoticePanel.GetInst().ShowPanel();
	}
}
