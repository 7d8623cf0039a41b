/*
 * Fills one hero card with a quality background and frame, an icon, a level, an optional name, a
 * recruit sign, a tip and up to five stars. ShowInfo takes the values either straight from a
 * HeroInfo (type 1) or from config tables for a stage's enemy hero. It stores them in fields, and
 * SetInfo then draws the sprites and stars from those fields. ShowEquipHeroInfo instead shows an
 * item in the same card, hiding the stars, frame and level.
 */
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class HeroInfoItem : MonoBehaviour
{
  public Image IconBg;
  public Image Icon;
  public Image Sign;
  public Image FrameTit;
  public Text Level;
  public Text HeroName;
  public GameObject[] Stars;

  /// <summary>
  /// Values cached by ShowInfo and read by SetInfo; the defaults apply until ShowInfo runs.
  /// </summary>
  ConfigRow m_NpcHeroDic;
  ConfigRow m_CityHeroDic;

  int m_Quality = 1;
  int m_StarLevel = 1;
  int m_BeyondHeroId = 1001;
  string m_IconName = string.Empty;
  string m_HeroName = string.Empty;

  Vector3 pos0 = new Vector3(0f, 0f, 0f);
  Vector3 pos1 = new Vector3(16f, 0f, 0f);
  Vector3 pos2 = new Vector3(8f, 0f, 0f);

  public void ShowInfo(HeroInfo info, int nType = 1, int nPassId = 0, bool bLvState = true, bool bNameState = false, bool bStarState = true, bool bRecruitState = false, bool bTipState = true)
  {
    if (nType == 1)
    {
      m_Quality = info.iQuality;
      m_StarLevel = info.iStarLevel;
      m_IconName = info.sIconName;
      Level.text = info.iLevel.ToString();
      m_HeroName = info.sHeroName;
      if (bTipState)
      {
        // The tip for a hero taken directly from HeroInfo is keyed by its iListID and attached to
        // the icon.
        TipsManager.GetInst().InitTipItem(Icon.gameObject, Enum_Tips.OtherHero, info.iListID, 0, 0);
      }
    }
    else
    {
      // Any type other than 1 treats info.iListID as an NPC row. The NPC row gives the hero id
      // used for the icon and name, while the stage row gives quality, star level and level.
      m_NpcHeroDic = ConfigData.GetValue("NPC_Common", info.iListID.ToString());
      // Battle type picks the stage table: 0 City_Common, 1 EliteBattle_Common, 2
      // OutputGame_Common, 3 CountryGame_Common, with nPassId as the row key.
      if (SceneInit.m_iBattleType == 0) {
        m_CityHeroDic = ConfigData.GetValue("City_Common", nPassId.ToString());
      } else if (SceneInit.m_iBattleType == 1) {
        m_CityHeroDic = ConfigData.GetValue("EliteBattle_Common", nPassId.ToString());
      } else if (SceneInit.m_iBattleType == 2) {
        m_CityHeroDic = ConfigData.GetValue("OutputGame_Common", nPassId.ToString());
      } else if (SceneInit.m_iBattleType == 3) {
        m_CityHeroDic = ConfigData.GetValue("CountryGame_Common", nPassId.ToString());
      }
      // Config values are strings parsed with int.Parse, so a missing or non-numeric Quality,
      // StarLevel or HeroID throws.
      m_Quality = int.Parse(m_CityHeroDic.GetValue("Quality"));
      m_StarLevel = int.Parse(m_CityHeroDic.GetValue("StarLevel"));
      m_BeyondHeroId = int.Parse(m_NpcHeroDic.GetValue("HeroID"));
      var localInfo = HeroData.GetLocalHeroInfo(m_BeyondHeroId, true);
      m_IconName = localInfo.sIconName;
      Level.text = m_CityHeroDic.GetValue("Level");
      m_HeroName = localInfo.sHeroName;
      if (bTipState)
      {
        // The PassHero tip gets the battle type and pass id along with the NPC id.
        TipsManager.GetInst().InitTipItem(Icon.gameObject, Enum_Tips.PassHero, info.iListID, SceneInit.m_iBattleType, nPassId);
      }
    }
    Sign.gameObject.SetActive(bRecruitState);
    HeroName.gameObject.SetActive(bNameState);
    if (bNameState) {
      HeroName.text = m_HeroName;
    }
    Level.gameObject.SetActive(bLvState);
    // SetInfo runs last because it reads the fields set above.
    SetInfo(bStarState);
  }

  public void ShowEquipHeroInfo(ItemInfo info, bool bNameState = false, bool bRecruitState = false)
  {
    for (int i = 0; i < Stars.Length; i++)
    {
      Stars[i].SetActive(false);
    }
    Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIcon);
    IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
    HeroName.gameObject.SetActive(bNameState);
    if (bNameState)
    {
      HeroName.text = info.sDisplayName;
    }
    Sign.gameObject.SetActive(bRecruitState);
    FrameTit.gameObject.SetActive(false);
    Level.gameObject.SetActive(false);
    // Here the tip is attached to the whole card rather than to the icon.
    TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.PropItems, info.iListID, 0, 0);
  }

  void SetInfo(bool bStarState = true)
  {
    FrameTit.gameObject.SetActive(true);
    IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(m_Quality));
    Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(m_IconName);
    FrameTit.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(m_Quality));

    for (int i = 0; i < Stars.Length; i++)
    {
      if (bStarState)
      {
        // Star levels above five switch every star to the 6-10 sprite and reuse the same five
        // slots. Level 7 gives (7-1)%5 = 1, so stars 0 and 1 show with that sprite. Level 5 gives
        // 4, showing all five small stars. Level 10 also gives 4, showing all five in the 6-10
        // sprite.
        if ((float)m_StarLevel / 5f > 1f)
        {
          Stars[i].gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xingxing6-10");
        }
        else
        {
          Stars[i].gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing");
        }
        // In C#, level 0 gives (0-1)%5 = -1, so no star shows.
        Stars[i].SetActive((i <= (m_StarLevel - 1) % 5));
      }
      else
      {
        Stars[i].SetActive(false);
      }
    }
  }

  void SetPostion()
  {
    // Lays the stars out centered. Odd levels put star 0 in the middle and pairs at ±16 and ±32,
    // while even levels use ±8 and ±24. The odd case needs five entries in Stars and the even case
    // four.
    if (m_StarLevel % 2 == 1)
    {
      Stars[0].transform.localPosition = pos0;
      Stars[1].transform.localPosition = -pos1;
      Stars[2].transform.localPosition = pos1;
      Stars[3].transform.localPosition = -pos1 * 2;
      Stars[4].transform.localPosition = pos1 * 2;
    }
    else
    {
      Stars[0].transform.localPosition = -pos2;
      Stars[1].transform.localPosition = pos2;
      Stars[2].transform.localPosition = -pos2 - pos1;
      Stars[3].transform.localPosition = pos2 + pos1;
    }
  }
}
