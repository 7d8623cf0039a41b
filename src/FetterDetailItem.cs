/*
 * Fills one fetter detail row from the fetter selected on HeroFetterPanel. Init copies that
 * panel's clickedFetter into _info, shows each required hero's icon, stars and tip, and writes the
 * level text. ChangeReach later rewrites the text in green from _info.iCurLv, so it needs Init to
 * have run first. Both paths build the description through GetFetterDes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FetterDetailItem : MonoBehaviour
{
	public Text m_DesTxt;
    public ChoiceItem[] m_HeroItem;
	
	private HeroFetterInfo _info;
	
	string str1 = string.Empty;
	string str2 = string.Empty;
	string str3 = string.Empty;
	Color color1 = new Color(0.0f, 0.0f, 0.0f, 0.5f);
	Color color2 = new Color(0.03f, 0.456f, 0.0f, 1.0f);
	
	void Awake()
		{
		// The format strings are built in Awake from localized text; str3 takes two level
		// arguments and a description, so Init passes iLv twice.
		str1 = ConfigData.GetStaticText("81056") + ":{0}";
		str2 = ConfigData.GetStaticText("81057");
		str3 = "{0} " + ConfigData.GetStaticText("81039") + " Lv{1}:{2}";
	}
	
	public void Init( int iLv , int iCurLv , bool bFirst = false)
	{
		_info = HeroFetterPanel.GetInst().clickedFetter;
		for(int i = 0; i < m_HeroItem.Length; i++)
		{
			// 因为职业类型的羁绊 里面是空的
			ChoiceItem item = m_HeroItem[i];
			// Slots past the fetter's hero list are hidden; profession-type fetters have an empty
			// list, so all their slots are hidden.
			if ( (i+1) <= _info.iHeroId.Count)				
			{
				int iHeroId = _info.iHeroId[i];
				HeroInfo info = HeroData.GetHeroInfo(iHeroId, true);
				bool bHave = HeroData.IsHaveInServer(iHeroId);
				if (bHave)
				{
					item.StarCtrl(info.iStarLevel);
				}
				else
				{
					item.StarCtrl(0);
				}
				item.Icon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(info.sIconName);
				ChangeHeroState( item , bHave ? 2 : 1);
				TipsManager.GetInst().InitTipItem(item.gameObject, Enum_Tips.FetterHero, info.iListID, 0, 0);
			}
			else
			{
				ChangeHeroState( item , 0 );
			}
			if (bFirst)
			{
				// With bFirst set, the text is written only when iLv and iCurLv are both 0.
				if (iLv == 0 && iCurLv == 0)
				{
					m_DesTxt.text = string.Format(str1, str2);
					m_DesTxt.color = color1;
				}
			}
			else
			{
				m_DesTxt.text = string.Format(str3, iLv, iLv, GetFetterDes(iCurLv));
				m_DesTxt.color = color1;
				// Outside the first call, every slot's stars are set to iLv, replacing the
				// per-hero star level shown above.
				item.StarCtrl( iLv );
			} 
		}
	}
	
	//满足
	public void ChangeReach()
	{
		m_DesTxt.text = string.Format(str1, GetFetterDes(_info.iCurLv));
		m_DesTxt.color = color2;
	}
	
	/// <summary>
	/// 改变英雄条目的状态
	/// </summary>
	/// <param name="heroItem">
	/// A <see cref="ChoiceItem"/>
	/// </param>
	/// <param name="state">
	/// A <see cref="System.Int32"/>
	/// 0 : 隐藏；1：阵容中未知，透明度50%；2：阵容中以获取，正常显示
	/// </param>
	private void ChangeHeroState(ChoiceItem heroItem, int state)
	{
		if (state == 0)
		{//  隐藏
			heroItem.gameObject.SetActive(false);
		}
		else if (state == 1)
		{
			heroItem.gameObject.SetActive(true);
			heroItem.MarkCtrl( true, null );
			WTag.ColorCtrl(heroItem.RectNotActive.gameObject, false);
		}
		else if (state == 2)
		{
			heroItem.gameObject.SetActive(true);
			heroItem.MarkCtrl( false, null);
			WTag.ColorCtrl(heroItem.RectNotActive.gameObject, true);
		}
	}

	/// <summary>
	/// 获取羁绊描述
	/// </summary>
	private string GetFetterDes(int iCurLv)
	{
		string strDes = _info.sDes;
		if (_info.dicFetterInfo.Count <= 0)
		{
			Debug.LogError("HeroFetterEffect_Common 表中对应羁绊类型为空  EffectType：" + _info.iEffectType);
		}
		// dicFetterInfo is keyed by level, so iCurLv must be a present key; each "(X)" marker in
		// sDes becomes one stat value.
		strDes = strDes.Replace("(A)", _info.dicFetterInfo[iCurLv].iAttack.ToString());
		strDes = strDes.Replace("(H)", _info.dicFetterInfo[iCurLv].iHp.ToString());
		strDes = strDes.Replace("(F)", _info.dicFetterInfo[iCurLv].iForce.ToString());
		strDes = strDes.Replace("(W)", _info.dicFetterInfo[iCurLv].iResourcefulness.ToString());
		strDes = strDes.Replace("(C)", _info.dicFetterInfo[iCurLv].iAttack.ToString());
		return strDes;

	}
	
}
