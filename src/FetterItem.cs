/*
 * Shows one fetter entry in a list. Assigning a non-null FetterInfo runs MatchHeroInfo and then
 * MatchBaseInfo, in that order, because the second uses the owned-hero count and level the first
 * computes. MatchHeroInfo shows each required hero, counts the owned ones and takes their lowest
 * star level as the fetter level. MatchBaseInfo decides whether the fetter is reached, writes
 * iCurLv back into the shared HeroFetterInfo, and fills the current-level and next-level texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class FetterItem : MonoBehaviour
{
	public Text Tit;  //标题
	public GameObject RedPoint;    //是否可以羁绊升级
	public ChoiceItem[] HeroItem; //英雄
	public Text[] m_DesTxtArr = null; // 满足条件，未满足条件
		
	public GameObject m_TipsBtn = null;
	public Text m_TipsBtnTxt = null;

	public bool m_bReach = false;
	public bool m_bIsNew = false;
	
	private int m_iArmyStarLv = 0;
	private int m_iFettrLv = 0;
	private int m_iCurActivaCount = 0;
	private HeroFetterInfo m_fetterInfo;
    /// <summary>
    /// Green marks the current reached level and half-alpha grey marks unreached lines, the reverse
    /// of the color names in FetterDetailItem.
    /// </summary>
    Color color1 = new Color(0.03f , 0.456f , 0.0f , 1.0f);
    Color color2 = new Color(0.0f, 0.0f, 0.0f, 0.5f);

	string str = string.Empty;

	void Awake()
	{
		str = "{0} " + ConfigData.GetStaticText("81039") + " Lv{1}:{2}";
		m_TipsBtnTxt.text = ConfigData.GetStaticText("40010");
	}
	
	public HeroFetterInfo FetterInfo
	{
		get
		{
			return m_fetterInfo;
		}
		set
		{
			m_fetterInfo = value;
			if ( value == null )
				return;
				
			MatchHeroInfo();
			MatchBaseInfo();
		}
	}
	
	void MatchHeroInfo()
	{
		m_iCurActivaCount = 0; 
		m_iArmyStarLv = 0; 
		for(int i = 0; i < HeroItem.Length; i++)
		{  
			ChoiceItem item = HeroItem[i];
			if ((i+1)  <= FetterInfo.iHeroId.Count)
			{
				int iHeroId = FetterInfo.iHeroId[i];
				HeroInfo info = HeroData.GetHeroInfo(iHeroId, true);
				bool bHave = HeroData.IsHaveInServer(iHeroId);
				if (bHave)
				{
					// Zero means no owned hero has been seen yet, so the first owned hero sets the
					// level and later ones can only lower it; stars 3, 5 and 2 give 2.
					if (m_iArmyStarLv == 0 )
						m_iArmyStarLv = info.iStarLevel;
					else
					{
						if (m_iArmyStarLv > info.iStarLevel)
							m_iArmyStarLv = info.iStarLevel;
					}
					item.StarCtrl(info.iStarLevel);
					m_iCurActivaCount ++;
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
		}
		// A level exists only when every listed hero is owned; with three heroes listed and two
		// owned, the level is 0.
		m_iFettrLv = m_iCurActivaCount == FetterInfo.iHeroId.Count ? m_iArmyStarLv : 0;
	}
    
	void MatchBaseInfo()
	{
		// 当天羁绊达成所需英雄数量
		if (m_iCurActivaCount == FetterInfo.iHeroId.Count)
		{
			// When the level key is found, iCurLv is set and the loop stops; otherwise the message
			// prints once per entry and iCurLv keeps its earlier value.
			for (int i = 0 ; i < m_fetterInfo.dicFetterInfo.Count ; i ++)
			{
				if (m_fetterInfo.dicFetterInfo.ContainsKey(m_iFettrLv))
				{
					m_fetterInfo.iCurLv =  m_iFettrLv;
					m_bReach = true;
					break;
				}
				else
					print ( "当前羁绊技能不存在，ID：" + m_fetterInfo.iID + "Lv: "  + m_iFettrLv);
			}			
			//当前羁绊等级
			for (int i = 0 ; i < m_DesTxtArr.Length ; i ++)
			{
                // Row i shows level iCurLv + i; with 3 entries and iCurLv 1, the rows show levels
                // 1 and 2.
                if (m_fetterInfo.iCurLv < m_fetterInfo.dicFetterInfo.Count)
                {
                    m_DesTxtArr[i].text = string.Format(str, m_fetterInfo.iCurLv + i, m_fetterInfo.iCurLv + i, GetFetterDes(m_fetterInfo.iCurLv + i));
                }
                else
                {
                    m_DesTxtArr[0].text = string.Format(str, m_fetterInfo.iCurLv + i, m_fetterInfo.iCurLv + i, GetFetterDes(m_fetterInfo.iCurLv + i));
                    m_DesTxtArr[1].gameObject.SetActive(false);
                    break;
                }
            }
            m_DesTxtArr[0].color = color1;
            m_DesTxtArr[1].color = color2;
            // Row 1, the next level, is hidden once iCurLv equals the entry count.
            m_DesTxtArr[1].gameObject.SetActive(!(m_fetterInfo.iCurLv == m_fetterInfo.dicFetterInfo.Count));
        }
        else
        {
            // An unreached fetter resets the shared iCurLv to 0 and previews level 1 in grey, so
            // dicFetterInfo needs key 1.
            m_fetterInfo.iCurLv = 0;
            m_bReach = false;
            //没有达到的只显示第一级羁绊
            m_DesTxtArr[0].text = string.Format(str, m_fetterInfo.iCurLv + 1, m_fetterInfo.iCurLv + 1, GetFetterDes(m_fetterInfo.iCurLv + 1));
            m_DesTxtArr[0].color = color2;
            m_DesTxtArr[1].gameObject.SetActive(false);
        }
		Tit.text = FetterInfo.sName;	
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
	private string GetFetterDes(int iLv)
	{
		string strDes = m_fetterInfo.sDes;
		if (m_fetterInfo.dicFetterInfo.Count <= 0)
		{
			Debug.LogError("HeroFetterEffect_Common 表中对应羁绊类型为空  EffectType：" + m_fetterInfo.iEffectType);
		}
		// The level is the dictionary key, so the iCurLv + i lookups need that key to exist, or
		// the indexer throws.
		strDes = strDes.Replace("(A)", m_fetterInfo.dicFetterInfo[iLv].iAttack.ToString());
		strDes = strDes.Replace("(H)", m_fetterInfo.dicFetterInfo[iLv].iHp.ToString());
		strDes = strDes.Replace("(F)", m_fetterInfo.dicFetterInfo[iLv].iForce.ToString());
		strDes = strDes.Replace("(W)", m_fetterInfo.dicFetterInfo[iLv].iResourcefulness.ToString());
		strDes = strDes.Replace("(C)", m_fetterInfo.dicFetterInfo[iLv].iAttack.ToString());
		return strDes;

	}

}
