/*
 * Runs the first-login character creation screen. ShowPanel wires the OK and random-name buttons.
 * It builds a cumulative hero weight table from CreateRole_Common and surname and given-name pools
 * from CreateRoleName_Common, fills the name field with a filtered random name, then resumes from
 * RoleData.m_FirstLoginStep. Progress is held in m_Step, which the click handlers, the ChangeTo
 * methods and the dialogue callbacks read and advance, so OnInputOKBtn and OnClickFun do different
 * work at each value. Names go to the server, and replies come back through ShowPanel(int),
 * SetInfo and SetName, which move the screen to its next stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;
using Assets.Code.Framework;

//首次登陸选国家主界面
public class FirstLoginMainPanel : MonoBehaviour
{
    public float m_DesShowSec;
    public float m_InputMoveInSec;

    public GameObject m_Input;
    public Button m_InputOKBtn;
    public Text m_InputOKBtnTxT;
    public Button m_InputRandomBtn1;
    public Text m_InputPlaceholderTxt;
    public Text m_InputSubLb;
    public Text m_ErrorText;
    public InputField m_InputText;
    public InputField m_InputText2;
    public InputField m_InputText3;
    public InputField M_InputName;
    private bool BtnState;


    public GameObject m_TestEnd;
    public Text m_ErrorTxt;
    public Text IDText;


    private int m_Step                               = 11;
    /// <summary>
    /// Name pools keyed by the CreateRoleName_Common row key; RandomName draws keys from 1 to
    /// Count, so it relies on these keys running from 1 without gaps.
    /// </summary>
    private Dictionary<int, string> m_XingDic        = new Dictionary<int, string>();
    private Dictionary<int, string> m_MingDic        = new Dictionary<int, string>();
    private Dictionary<int, string> m_EnXingDic      = new Dictionary<int, string>();
    private Dictionary<int, string> m_EnMingDic      = new Dictionary<int, string>();
    private delegate void DesDymanicCallBack();


    private int m_StateID;
    private int m_CountyID;
    private int m_CityID;
    private string m_Xing;
    private string m_Ming;
    private string m_Zi;
    public string m_Name;


    /// <summary>
    /// Running totals of the positive hero rates, in table order; slots past the last used one stay
    /// 0, and ChangeToTestEnd treats 0 as the end of the table.
    /// </summary>
    private int[] m_HeroRate;
    private int m_MaxRate;
    private int m_HeroIndex;

    public static FirstLoginMainPanel m_Inst;
    public static FirstLoginMainPanel GetInst() { return m_Inst; }

    void Awake()
    {
        // Registers the instance for GetInst before hiding it, so other panels can reach it while
        // it stays inactive until ShowPanel activates it.
        m_Inst = this;
        this.gameObject.SetActive(false);
		this.m_InputRandomBtn1.gameObject.GetComponent<Image> ().sprite = CSLoadAtlas.f_instance.LoadSprite ("MainLineUI/suiji");
    }

    public void ShowPanel()
    {
		this.m_InputOKBtn.interactable = true;

        IDText.text = "ID:" + RoleData.m_iRoleId;

        m_ErrorTxt.text = ConfigData.GetStaticText("80245");
        m_InputOKBtnTxT.text = ConfigData.GetStaticText("40080");


        // The handlers are assigned with '=', so calling ShowPanel again replaces them instead of
        // stacking a second callback.
        EventTriggerListener.Get(m_InputOKBtn.gameObject).onClick = OnInputOKBtn;
        EventTriggerListener.Get(m_InputRandomBtn1.gameObject).onClick = OnInputRandomBtn;



        m_InputPlaceholderTxt.text = ConfigData.GetStaticText("80244");
        m_Input.gameObject.SetActive(true);
        m_TestEnd.gameObject.SetActive(true);

        m_ErrorText.gameObject.SetActive(false);



        //roll
        m_HeroRate = new int[64];
        // Each positive rate is added to the previous total and zero rates are skipped. For
        // example, rates 30, 0, 50, 20 give entries 30, 80, 100 and m_MaxRate 100.
        int currCount = 0;
        m_MaxRate = 0;
        foreach (var item in ConfigData.GetValue("CreateRole_Common").m_Data)
        {
            int heroRate = int.Parse(item.Value.GetValue("Rate"));
            if (heroRate > 0)
            {
                // m_MaxRate is still 0 only until the first positive rate is stored, which marks
                // the first slot.
                if (m_MaxRate == 0) //第一个直接加
                {
                    m_HeroRate[currCount] = int.Parse(item.Value.GetValue("Rate"));
                }
                else // 不是第一个 加上前一个的概率
                {
                    m_HeroRate[currCount] = m_HeroRate[currCount - 1] + int.Parse(item.Value.GetValue("Rate"));
                }

                m_MaxRate = m_HeroRate[currCount];
                currCount++;
            }
        }


        // Empty columns are skipped, so a row can feed some pools and not others; keys already
        // present are overwritten on a later call.
        foreach (var item in ConfigData.GetValue("CreateRoleName_Common").m_Data)
        {
            int key = int.Parse(item.Key);
            string xing = item.Value.GetValue("SurName");
            string ming = item.Value.GetValue("Name");
            string enmingTran = item.Value.GetValue("EnName");
            string enxingTran = item.Value.GetValue("EnSurName");

            if (xing != string.Empty)
                m_XingDic[key] = xing;
            if (ming != string.Empty)
                m_MingDic[key] = ming;
            if (enmingTran != string.Empty)
                m_EnMingDic[key] = enmingTran;
            if (enxingTran != string.Empty)
                m_EnXingDic[key] = enxingTran;
        }

        M_InputName.text = RandomName();



        this.gameObject.SetActive(true);
        OnFirstLogin();
    }

    /// <summary>
    /// Chinese names are built as surname then given name, and English names as given name then
    /// surname. Draws repeat until RandomNameFilter finds no blocked substring in the result.
    /// </summary>
    string RandomName()
    {
        string name = string.Empty;
        
        do
        {
            if (SCR_GameMain.f_eLanguage == Language.zh_CN)
            {
                // Random.Range with ints excludes the upper bound, so with 5 surnames the key is 1
                // to 5.
                int data = UnityEngine.Random.Range(1, m_XingDic.Count + 1);
                name = m_XingDic[data];
                data = UnityEngine.Random.Range(1, m_MingDic.Count + 1);
                name += m_MingDic[data];
            }
            if (SCR_GameMain.f_eLanguage == Language.EN)
            {
                int data = UnityEngine.Random.Range(1, m_EnMingDic.Count + 1);
                name = m_EnMingDic[data];
                data = UnityEngine.Random.Range(1, m_EnXingDic.Count + 1);
                name += m_EnXingDic[data]; 
            }
        }
        while(RandomNameFilter(name) == false);

        return name;
    }


    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Acts on the current m_Step. Steps 11 to 13 do nothing here, because the dialogue callbacks
    /// advance them.
    /// </summary>
    void OnClickFun(GameObject go)
    {
        if (m_Step == 11) //对话完1
        {
        }
        else if (m_Step == 12) //对话完2
        {
        }
        else if (m_Step == 13) //对话完3
        {
        }
        else if (m_Step == 14) //对话完4
        {
            // Step 14 only moves to 15, so the next click takes the town-building branch.
            m_Step++;
        }
        else if (m_Step == 15) //点选城镇建筑
        {
            AudioHelper.GetInst().PlayEffect(64);
            // ChangeToWorldMap sets m_Step to 20, so a later click lights up the world map
            // instead.
            ChangeToWorldMap();

            // Records step 1 locally and reports guide progress (role id, 1, 1), so OnFirstLogin
            // resumes at the world map on the next login.
            RoleData.m_FirstLoginStep = 1;
            ArrayList data = new ArrayList();
            data.Add(RoleData.m_iRoleId);
            data.Add(1);
            data.Add(1);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, data, false, false);
        }
        else if (m_Step == 20) //点选世界地图
        {
            LightWorldMap();
        }

        else if (m_Step == 50)
        {

        }
    }

    void OnInputOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.AttackButton);

		// Blocks repeat submissions for 2 seconds after a name is sent; ChangeOkBtnState clears
		// the flag through the Invoke below.
		if (BtnState) 
			return;
		SkillButton.ShowEffectNum = 0;

        // Step 21 checks three separate fields: surname up to 2 characters, given name up to 5 and
        // style name up to 2. The index picks which too-long message is shown.
        if (m_Step == 21)
        {
            if (CheckName(m_InputText.text, 2, 1) == false) return;
            if (CheckName(m_InputText2.text, 5, 2) == false) return;
            if (CheckName(m_InputText3.text, 2, 3) == false) return;

            if (CheckFilter() == false) return;

            m_Xing = m_InputText.text;
            m_InputSubLb.gameObject.SetActive(false);
            m_Ming = m_InputText2.text;
            m_Zi = m_InputText3.text;
            // Step 23 makes further presses do nothing until another method changes the step.
            m_Step = 23;

            ArrayList data = new ArrayList();
            data.Add(RoleData.m_iRoleId);
            data.Add(m_Xing);
            data.Add(m_CountyID);
            // Sends role id, surname and county.
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_FIRST_LOGIN_INFO, data, false, false);

        }
        else if (m_Step == 22) //填完信息 点开始游戏
        {

        }
        else if (m_Step == 23)
        {

        }
        else //判断名字
        {
            // Every step other than 21 to 23 lands here, including the steps before 21 and 31, 41
            // and 50. The text is read from the displayed text component.
            m_Name = M_InputName.textComponent.text;
            string str;
            // Any space in the name rejects it.
            if (M_InputName.text == null || M_InputName.textComponent.text.Contains(" "))
            {
                str = ConfigData.GetStaticText("30073");
                MsgBoxPanel.GetInst().ShowInfo(str, null, MsgBoxType.MbTips);
                return;
            }
            else if (SCR_GameMain.f_eLanguage == Language.zh_CN)
            {
                // GetNameLength counts a non-ASCII character as 1 and an ASCII one as 0.5, so a
                // Chinese-locale name must measure 2 to 10. "张三" measures 2 and passes; "abc"
                // measures 1.5 and fails.
                if (GetNameLength(M_InputName.textComponent.text) < 2)
                {
                    str = ConfigData.GetStaticText("70013");
                    MsgBoxPanel.GetInst().ShowInfo(str, null, MsgBoxType.MbTips);
                    return;
                }
                else if (GetNameLength(M_InputName.textComponent.text) > 10)
                {
                    str = ConfigData.GetStaticText("30071");
                    MsgBoxPanel.GetInst().ShowInfo(str, null, MsgBoxType.MbTips);
                    return;
                }
            }
            else if (SCR_GameMain.f_eLanguage == Language.EN)
            {
                // The English limits of 1 to 10 units allow 2 to 20 ASCII characters. "a" measures
                // 0.5 and fails; 21 letters measure 10.5 and fail.
                if (GetNameLength(M_InputName.textComponent.text) < 1)
                {
                    str = ConfigData.GetStaticText("70013");
                    MsgBoxPanel.GetInst().ShowInfo(str, null, MsgBoxType.MbTips);
                    return;
                }
                else if (GetNameLength(M_InputName.textComponent.text) > 10)
                {
                    str = ConfigData.GetStaticText("30071");
                    MsgBoxPanel.GetInst().ShowInfo(str, null, MsgBoxType.MbTips);
                    return;
                }
            }

            if (CheckFilter() == false) return;

            // Surname and style name are cleared, so SetName stores the whole entered name as
            // m_Ming.
            m_Xing = string.Empty;
            m_Ming = m_Name;
            m_Zi = string.Empty;

            // Payload order: role id, name, two empty strings, state, county, city, then the
            // country enum as a string.
            ArrayList data = new ArrayList();
            data.Add(RoleData.m_iRoleId);
            data.Add(m_Name);
            data.Add(string.Empty);
            data.Add(string.Empty);
            data.Add(m_StateID);
            data.Add(m_CountyID);
            data.Add(m_CityID);
            data.Add(SCR_GameMain.f_eCountry.ToString());
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_FIRST_LOGIN_NAME, data, false, false);
			BtnState = true;
			Invoke ("ChangeOkBtnState", 2f);
        }
    }
	void ChangeOkBtnState()
	{
		BtnState = false;

	}

    void OnInputNextBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.CommonButton);

        AudioHelper.GetInst().PlayEffect(64);
    }

    void OnInputRandomBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.CommonButton);

        M_InputName.text = RandomName();
    }

    /// <summary>
    /// Reads a count, then three ints (state id, county id, credit) for each of the first ten
    /// entries and formats each as one line. Slots at or past count become empty strings, and
    /// entries after the tenth are not read from the buffer.
    /// </summary>
    public void InputRank_SCB(ByteBuffer data)
    {
        string[] texts = new string[10];
        int count = data.readInt();

        for (int i = 0; i < 10; i++)
        {
            if (i < count)
            {
                string chapName = ConfigData.GetValue("State_Common", data.readInt().ToString(), "ChaperName");
                string countyName = ConfigData.GetValue("County_Common", data.readInt().ToString(), "Name");
                int credit = data.readInt();
                texts[i] = string.Format(ConfigData.GetStaticText("51018"), chapName, countyName, credit);
            }
            else
                texts[i] = string.Empty;
        }
    }

    /// <summary>
    /// Same layout as InputRank_SCB, but each entry is a UTF name followed by an int rank.
    /// </summary>
    void SetInfoRank(ByteBuffer data)
    {
        string[] texts = new string[10];
        int count = data.readInt();

        for (int i = 0; i < 10; i++)
        {
            if (i < count)
            {
                string name = data.readUTF();
                int rank = data.readInt();
                texts[i] = string.Format(ConfigData.GetStaticText("51019"), name, rank);

            }
            else
                texts[i] = string.Empty;
        }
    }

    void OnInputRankBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.CommonButton);

        ArrayList data = new ArrayList();
        data.Add(RoleData.m_iRoleId);

        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FIRST_LOGIN_PLACE, data, false, false);
    }

    void OnInfoRankBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.CommonButton);
    }

    /// <summary>
    /// Sends the split surname, given name and style name with the chosen place. Unlike the
    /// single-name path in OnInputOKBtn, it adds no country string.
    /// </summary>
    void OnInfoOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.AttackButton);

        ArrayList data = new ArrayList();
        data.Add(RoleData.m_iRoleId);
        data.Add(m_Xing);
        data.Add(m_Ming);
        data.Add(m_Zi);
        data.Add(m_StateID);
        data.Add(m_CountyID);
        data.Add(m_CityID);

        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_FIRST_LOGIN_NAME, data, false, false);
    }

    void OnInfoReNameBtn(GameObject go)
    {
        // Returns to step 21, so the OK button validates the three separate name fields again.
        m_Step = 21;
        AudioHelper.GetInst().PlayEffect(64);
        m_Input.gameObject.SetActive(true);
        m_InputSubLb.gameObject.SetActive(false);

    }

    void OnInfoRePlaceBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.CommonButton);
        m_Input.gameObject.SetActive(true);
        m_InputSubLb.gameObject.SetActive(false);
        // Shows the world map, which sets m_Step to 20, then highlights it so a city can be chosen
        // again.
        ChangeToWorldMap();
        LightWorldMap();
    }

    /// <summary>
    /// 输入介绍对话完成进入输入文字方式
    /// </summary>
    void InputMoveIn()
    {
        m_InputSubLb.gameObject.SetActive(true);

        // Places the label at x = -850 and keeps its current y.
        m_InputSubLb.transform.localPosition = new Vector3(-850, m_InputSubLb.transform.localPosition.y, 0);
        Vector3 pos1 = new Vector3(0, m_InputSubLb.transform.localPosition.y, 0);
    }

    void ChangeToInput()
    {
        m_Step = 21;
        m_Input.gameObject.SetActive(true);
        m_TestEnd.gameObject.SetActive(true);
        m_InputSubLb.gameObject.SetActive(false);
    }

    void ChangeToInfo()
    {
        // Step 31 follows the info reply, 41 follows the name confirmation and 50 follows the
        // bagua animation; each ChangeTo method sets its step before showing the input and
        // test-end objects.
        m_Step = 31;
        m_Input.gameObject.SetActive(true);
        m_TestEnd.gameObject.SetActive(true);
    }

    void ChangeToTest()
    {
        m_Step = 41;
        m_Input.gameObject.SetActive(true);
        m_TestEnd.gameObject.SetActive(true);
    }

    void ChangeToTestEnd()
    {
        m_Step = 50;
        m_Input.gameObject.SetActive(true);
        m_TestEnd.gameObject.SetActive(true);

        m_TestEnd.gameObject.SetActive(true);

        // Weighted pick: the index moves past totals below the roll and stops at the first total
        // that reaches it, or at an empty slot. With totals 30, 80, 100, a roll of 45 stops at
        // index 1, and the increment below makes m_HeroIndex 2.
        int data = UnityEngine.Random.Range(0, m_MaxRate);
        m_HeroIndex = 0; 
        while (m_HeroRate[m_HeroIndex] < data && m_HeroRate[m_HeroIndex] > 0)
        {
            m_HeroIndex++;
        }

        // Makes the index 1-based; TestEndDesEnd2 uses it as a CreateRole_Common key.
        m_HeroIndex++;
    }

    void ChangeToWorldMap()
    {
        m_Step = 20;
        FirstLoginWorldMapPanel.GetInst().ShowPanel(true);
    }

    void LightWorldMap()
    {
        FirstLoginWorldMapPanel.GetInst().LightWorldMap();
    }

    void InputDesEnd()
    {

    }

    void TestDesEnd()
    {

    }

    void TestEndDesEnd2()
    {
        int heroID = int.Parse(ConfigData.GetValue("CreateRole_Common", m_HeroIndex.ToString(), "HeroID"));
        GameObject go1 = RecruitShowPanel.GetInst().ShowModel(heroID);
    }

    #region 命令接收

    /// <summary>
    /// Called when a city is confirmed in the pass list, or with 0 from the sub-home panel. It
    /// hides the map and pass panels and goes back to name input at step 21.
    /// </summary>
    public void ShowPanel(int cityID, string str = "")
    {
        FirstLoginWorldMapPanel.GetInst().gameObject.SetActive(false);
        FirstLoginPassInfoPanel.GetInst().gameObject.SetActive(false);

        ChangeToInput();

        // City 0 clears the whole place selection. Any other id takes its county and zone from the
        // City_Common row.
        if (cityID == 0)
        {
            m_StateID = 0;
            m_CountyID = 0;
            m_CityID = 0;
        }
        else
        {
            m_CityID = cityID;
            m_CountyID = int.Parse(ConfigData.GetValue("City_Common", m_CityID.ToString(), "County"));
            m_StateID = int.Parse(ConfigData.GetValue("City_Common", m_CityID.ToString(), "ZoneId"));

            string placeTxt = ConfigData.GetStaticText("51012");
            string chapName = ConfigData.GetValue("State_Common", m_StateID.ToString(), "ChaperName");
            string countyName = ConfigData.GetValue("County_Common", m_CountyID.ToString(), "Name");
            string passName = ConfigData.GetValue("City_Common", m_CityID.ToString(), "PassName");
            // The "#r" marker in the configured texts becomes a line break.
            placeTxt = string.Format(placeTxt, chapName, countyName, passName).Replace("#r", "\n");
        }


    }

    public void SetStep(ByteBuffer data)
    {

    }

    public void SetInfo(ByteBuffer data)
    {
        // The fields are read in the order the server writes them, and all must be consumed before
        // SetInfoRank reads the rank block from the same buffer.
        int userLevel = data.readInt();
        int order = data.readInt();
        int energy = data.readInt();
        int credit = data.readInt();
        string recruiter = data.readUTF();
        int promoteNum = data.readInt();
        string birthDay = data.readUTF();

        string infoTxt = string.Format(ConfigData.GetStaticText("51016"), m_Xing, order, m_Xing);

        SetInfoRank(data);

        ChangeToInfo();
    }

    public void SetName(ByteBuffer data)
    {
        // The server accepted the name. Step 2 is stored and reported (role id, 1, 2), so a later
        // login resumes at the test stage.
        RoleData.m_FirstLoginStep = 2;

        // On the single-name path m_Xing is empty, so the role name is the entered name alone.
        RoleData.m_sRoleName = m_Xing + m_Ming;
        RoleData.m_sFamilyName = m_Xing;
        RoleData.m_Zi = m_Zi;

        ArrayList netMsg = new ArrayList();
        netMsg.Add(RoleData.m_iRoleId);
        netMsg.Add(1);
        netMsg.Add(2);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, netMsg, false, false);
        ChangeToTest();
    }
    #endregion
    /// <summary>
    /// Empty and over-length names are reported and rejected. For example, index 1 builds the
    /// message key "51001".
    /// </summary>
    bool CheckName(string name, int length, int index)
    {
        if (name.Length == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("51015"));
            return false;
        }

        if (name.Length > length)
        {
            string data = "5100" + index;
            string str = ConfigData.GetStaticText(data);
            MsgBoxPanel.GetInst().ShowInfo(str);
            return false;
        }



        // .NET \W matches any non-word character, so spaces and punctuation fail, while letters
        // (including CJK), digits and underscores pass.
        if (System.Text.RegularExpressions.Regex.IsMatch(name, @"\W") == true)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("51026"));
            return false;
        }


        return true;
    }

    /// <summary>
    /// Silent check used by RandomName: returns false at the first filter word found inside the
    /// name.
    /// </summary>
    bool RandomNameFilter(string name)
    {
        foreach (var item in ConfigData.GetValue("Lan_MsgFilter_Client").m_Data)
        {
            string strFilter = item.Value.GetValue("Filter");

            if (name.Contains(strFilter))
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Checks the same table as RandomNameFilter against the name field, but tells the player which
    /// filter word was found.
    /// </summary>
    bool CheckFilter()
    {
        string name = M_InputName.text;

        foreach (var item in ConfigData.GetValue("Lan_MsgFilter_Client").m_Data)
        {
            string strFilter = item.Value.GetValue("Filter");

            if (name.Contains(strFilter))
            {
                MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("51027").Replace("#r", "\n"), strFilter));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Resumes by saved step: 0 stays at input, 1 goes to the world map and 2 to the test. Any
    /// other value loads the main interface scene.
    /// </summary>
    public void OnFirstLogin()
    {
        if (RoleData.m_FirstLoginStep == 0)
        {
        }
        else if (RoleData.m_FirstLoginStep == 1)
        {
            AudioHelper.GetInst().PlayEffect(64);
            ChangeToWorldMap();
        }
        else if (RoleData.m_FirstLoginStep == 2)
        {
            ChangeToTest();
        }
        else
        {
            LoadingScene.LoadScene("MainInterface", true, false); //去主界面
        }
    }

    //判断这个panel是否被激活
    public void IsShow(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// For example, "Li王" measures 0.5 + 0.5 + 1 = 2.
    /// </summary>
    float GetNameLength(string nStr)
    {
        float nNameLength = 0;
        for (int i = 0; i < nStr.Length; i++)
        {
            if (nStr[i] > 0x7f)
                nNameLength += 1f;
            else
                nNameLength += 0.5f;
        }
        return nNameLength;
    }


    #region 动态对话回调


    public void Kc01End()
    {
        // Advances one step at a time while below 50.
        if (m_Step < 50)
        {
            m_Step++;
        }
    }

    public void Kc02End()
    {
        // Jumps straight to 15, so the next click takes the town-building branch of OnClickFun.
        m_Step = 15;
    }

    public void Kc03End()
    {
        // Advances two steps at once.
        m_Step++;
        m_Step++;
        AudioHelper.GetInst().PlayEffect(64);
    }

    public void Kc04End()
    {
        AudioHelper.GetInst().PlayEffect(64);
    }

    public void Kc10End()
    {
        // Clears all name fields before the input label is shown.
        m_InputText.text = string.Empty;
        m_InputText2.text = string.Empty;
        m_InputText3.text = string.Empty;
        M_InputName.text = string.Empty;
        InputMoveIn();

    }

    public void Kc12End()
    {
        // Clears only the surname field.
        m_InputText.text = string.Empty;
        InputMoveIn();
    }

    public void Kc16End()
    {
    }
    #endregion

    public void BaguaAniEnd()
    {
        // The end of the bagua animation triggers the weighted hero pick.
        ChangeToTestEnd();
    }
}
