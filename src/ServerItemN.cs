/*
 * Shows one entry in the login server list, either as a range header or as a single server.
 * SetServerNum fills the header text from a start/end pair and a "new" flag. SetServerInfo fills
 * the server row from a string array and colors it by server state. OnClick selects the stored
 * server, if any, through IpData and LoginPanel, then reopens the server list.
 */
using UnityEngine;
using UnityEngine.UI;
public class ServerItemN : MonoBehaviour {

	public Text m_PoolTxt;
	public Text m_NumberTxt;
	public Text m_NameTxt;
	public Text m_StateTxt;
	public GameObject m_NewFlag;
	public GameObject m_ServerInfo;
	string[] _info;
	int _iStart,_iEnd;
	/// <summary>
	/// Index 0 is the chosen color and index 1 the normal one. SetServerNum resets to index 1.
	/// </summary>
	Color[] numberC=new Color[]{new Color(255/255f,211/255f,125/255f),new Color(213/255f,117/255f,69/255f)};
	/// <summary>
	/// Indexed by the same state value as flagArr, so a state must be 0–3.
	/// </summary>
	Color[] serverC=new Color[]{new Color(33/255f,234/255f,12/255f),new Color(255/255f,0/255f,0/255f),new Color(207/255f,28/255f,188/255f),new Color(170/255f,169/255f,168/255f)};
	string[] flagArr=new string[]{"13007","13004","13005","13006"};
	//新服：13007、火爆：13004、擁擠：13005、維護：13006

	void Awake()
	{
		if(m_NewFlag!=null)
		{
			m_NewFlag.GetComponent<Image>().sprite=GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xin");
		}
	}

	public void SetNumerColor(bool bChoose)
	{
		m_PoolTxt.color=numberC[bChoose?0:1];
	}
	public string GetNumberName()
	{
		return string.Format( ConfigData.GetStaticText("13008"),_iStart,_iEnd);
	}
	public void SetServerNum(int iStart,int iEnd,bool bNew)
	{
		// The range is kept so GetNumberName can rebuild it with text "13008" instead of "13000".
		_iStart=iStart;_iEnd=iEnd;
		m_PoolTxt.text=string.Format(ConfigData.GetStaticText("13000"),iStart,iEnd);
		m_PoolTxt.color=numberC[1];
		m_NewFlag.SetActive(bNew);
	}
	public void SetServerInfo(string[] info)
	{
		// _info is stored before the empty check, so OnClick sees an empty array too. Expected
		// layout: [0] number, [1] state, [2] "1" when new, [5] name. At least six entries are
		// needed.
		_info=info;
		if(info==null||info.Length==0)
		{
			m_ServerInfo.SetActive(false);
			return;
		}
		m_ServerInfo.SetActive(true);
		string id=info[0];
		string SN=info[5];
		string state=info[1];
		int iState=int.Parse(state);//区服状态声明  int.parse(状态)
		m_NumberTxt.text=string.Format(ConfigData.GetStaticText("13003"),id);//设置区服数字编号
		m_NameTxt.text=SN;//设置区服中文名称
		m_StateTxt.text=ConfigData.GetStaticText(flagArr[iState]);//设置登陆界面数据状态
		if(m_NewFlag!=null)
			m_NewFlag.SetActive(info[2]=="1");//如果服务器发回来新服状态为true，那么设置状态显示为新服
		m_NumberTxt.color=serverC[iState];
		m_NameTxt.color=serverC[iState];
		m_StateTxt.color=serverC[iState];

	}
	public	void	OnClick()
	{
		// An entry with a positive range end and no server data does nothing. With data, the
		// server becomes current before the list is shown again.
		if(_iEnd>0)
		{
			if(_info==null||_info.Length==0)
			{
				return;
			}
		}
		if(_info!=null&&_info.Length>0)
		{
			IpData.GetInst().SetCurServerData(_info);//设置当前服务器
			LoginPanel.GetInst().SetCurServer();
		}
		LoginPanel.GetInst().ShowServerList();
	}

}
