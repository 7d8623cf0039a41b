/*
 * Fills one hero card like HeroInfoItem but without tips, showing one star per level and laying
 * the stars out centered. ShowInfo stores quality, star level, icon and name, taken from a
 * HeroInfo for type 1 or from NPC and stage config otherwise. SetInfo then positions the stars and
 * loads the sprites. ShowEquipHeroInfo shows an item icon instead and hides the stars, frame and
 * level.
 */
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class UHeroInfoItem : MonoBehaviour
{
  public Image IconBg;
  public Image Icon;
  public Image Sign;
  public Image FrameTit;
  public Text Level;
  public Text HeroName;
  public GameObject[] Stars;

  ConfigRow m_NpcHeroDic;
  ConfigRow m_CityHeroDic;

  /// <summary>
  /// Values cached by ShowInfo and read by SetInfo and SetPostion.
  /// </summary>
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
    }
    else
    {
      // On this path info.iListID keys the NPC table for the hero id, and nPassId keys the stage
      // table chosen by battle type 0 to 3 for quality, stars and level.
      m_NpcHeroDic = ConfigData.GetValue("NPC_Common", info.iListID.ToString());
      if (SceneInit.m_iBattleType == 0) {
        m_CityHeroDic = ConfigData.GetValue("City_Common", nPassId.ToString());
      } else if (SceneInit.m_iBattleType == 1) {
        m_CityHeroDic = ConfigData.GetValue("EliteBattle_Common", nPassId.ToString());
      } else if (SceneInit.m_iBattleType == 2) {
        m_CityHeroDic = ConfigData.GetValue("OutputGame_Common", nPassId.ToString());
      } else if (SceneInit.m_iBattleType == 3) {
        m_CityHeroDic = ConfigData.GetValue("CountryGame_Common", nPassId.ToString());
      }
      // int.Parse throws on a missing or non-numeric config value.
      m_Quality = int.Parse(m_CityHeroDic.GetValue("Quality"));
      m_StarLevel = int.Parse(m_CityHeroDic.GetValue("StarLevel"));
      m_BeyondHeroId = int.Parse(m_NpcHeroDic.GetValue("HeroID"));
      var localInfo = HeroData.GetLocalHeroInfo(m_BeyondHeroId, true);
      m_IconName = localInfo.sIconName;
      Level.text = m_CityHeroDic.GetValue("Level");
      m_HeroName = localInfo.sHeroName;
    }
    Sign.gameObject.SetActive(bRecruitState);
    HeroName.gameObject.SetActive(bNameState);
    if (bNameState) {
      HeroName.text = m_HeroName;
    }
    Level.gameObject.SetActive(bLvState);
    SetInfo(bStarState);
  }

  public void ShowEquipHeroInfo(ItemInfo info, bool bNameState = false, bool bRecruitState = false)
  {
    for (int i = 0; i < Stars.Length; i++)
    {
      Stars[i].SetActive(false);
    }
    // Only the icon sprite is replaced, so IconBg keeps whatever the previous call set.
    Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIcon);
    HeroName.gameObject.SetActive(bNameState);
    if (bNameState)
    {
      HeroName.text = info.sDisplayName;
    }
    Sign.gameObject.SetActive(bRecruitState);
    FrameTit.gameObject.SetActive(false);
    Level.gameObject.SetActive(false);
  }

  void SetInfo(bool bStarState = true)
  {
    // Positions are set before visibility, using the star level cached by ShowInfo.
    SetPostion();
    FrameTit.gameObject.SetActive(true);
    IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(m_Quality));
    Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(m_IconName);
    FrameTit.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(m_Quality));

    for (int i = 0; i < Stars.Length; i++)
    {
      if (bStarState)
      {
        // Star i shows when i+1 <= level, so level 3 shows stars 0, 1 and 2, and a level above the
        // number of slots shows them all.
        Stars[i].SetActive((i + 1 <= m_StarLevel));
      }
      else
      {
        Stars[i].SetActive(false);
      }
    }
  }

  void SetPostion()
  {
    // Centers the visible stars. Level 3 (odd) puts star 0 at 0 and stars 1 and 2 at -16 and +16.
    // Level 4 (even) puts stars 0 to 3 at -8, +8, -24 and +24. Odd levels need at least five
    // entries in Stars and even levels four.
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
