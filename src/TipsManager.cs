/*
 * A single scene instance drives one tooltip panel for hero, item and special entries. InitTipItem
 * and InitTipItemByHero attach or reuse a TipsItem on a target object and pass it the tip's data.
 * ShowTips accepts a request only while idle: it records the anchor object, fills the hero or
 * goods sub-panel, then places the panel beside the pointer. LateUpdate hides the panel once a
 * second touch appears or the anchor is gone or inactive, and HideTips returns it to idle. Awake
 * publishes the static instance and OnDestroy clears it.
 */
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class TipsManager : MonoBehaviour
{
	/// <summary>
	/// True while no tip is shown; it gates both ShowTips and the LateUpdate checks.
	/// </summary>
	public bool UnUsed;

	[SerializeField]
	private PerItem perItem;

	[SerializeField]
	private ResItem resItem;

	[SerializeField]
	private GameObject Heros;

	[SerializeField]
	private GameObject Goods;

	[SerializeField]
	private Text SpeMoney;

	[SerializeField]
	private Image BackSpr;

	[SerializeField]
	private GameObject tipsObj;

	private static TipsManager m_Inst = null;

	/// <summary>
	/// Returns null before Awake runs or after the instance is destroyed.
	/// </summary>
	public static TipsManager GetInst()
	{
		return m_Inst;
	}

	private void OnDestroy()
	{
		m_Inst = null;
	}

	private void Awake()
	{
		m_Inst = this;
		HideTips();
		UnUsed = true;
	}

	private void LateUpdate()
	{
		if (UnUsed)
		{
			return;
		}
		// Unity's == reports a destroyed anchor as null, so destroying the object that opened the
		// tip closes it too.
		if (Input.touchCount > 1 || tipsObj == null || !tipsObj.activeInHierarchy)
		{
			HideTips();
		}
	}

	public void InitTipItem(GameObject go, Enum_Tips Tipstype, int Id, int battleType = 0, int passId = 0)
	{
		// Reusing an existing TipsItem keeps repeated calls from stacking components on the same
		// object.
		TipsItem tipsItem = go.GetComponent<TipsItem>();
		if (tipsItem == null)
		{
			tipsItem = go.AddComponent<TipsItem>();
		}
		tipsItem.InitData(Tipstype, Id, battleType, passId);
	}

	public void InitTipItemByHero(GameObject go, int iId, int iLv, int iQuality, int iStarLv)
	{
		TipsItem tipsItem = go.GetComponent<TipsItem>();
		if (tipsItem == null)
		{
			tipsItem = go.AddComponent<TipsItem>();
		}
		tipsItem.InitByHeroData(iId, iLv, iQuality, iStarLv);
	}

	public void ShowTips(GameObject go, Enum_Tips tipsType, TipsData data, Vector3 pos)
	{
		// A request made while a tip is showing is dropped, not queued, until HideTips resets
		// UnUsed.
		if (UnUsed)
		{
			tipsObj = go;
			UnUsed = false;
			// Each cast assumes the data subtype matches tipsType; a mismatch throws
			// InvalidCastException.
			switch (tipsType)
			{
			case Enum_Tips.PassHero:
			case Enum_Tips.OtherHero:
				ShowHeroTips((PerTipsData)data);
				break;
			case Enum_Tips.FetterHero:
				ShowFetterHeroTips((PerTipsData)data);
				break;
			case Enum_Tips.PropItems:
				ShowGoodsTips((ResTipsData)data);
				break;
			case Enum_Tips.Special:
				SetSpeTips(data);
				break;
			}
			SetTipsPosition();
		}
	}

	public void HideTips()
	{
		Heros.SetActive(false);
		Goods.SetActive(false);
		// Deactivating the panel's own object also stops LateUpdate until a fill method activates
		// it again.
		base.gameObject.SetActive(false);
		SpeMoney.gameObject.SetActive(false);
		UnUsed = true;
	}

	private void ShowHeroTips(PerTipsData perData)
	{
		perItem.QualityLevel.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(perData.iQuality));
		perItem.QualityLevel.gameObject.SetActive(true);
		perItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(perData.sIconName);
		perItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(perData.sIconBg);
		perItem.NameLabel.text = perData.sName;
		perItem.TextLabel.text = perData.sText;
		perItem.LevelLabel.text = string.Format("Lv." + perData.iLevel);
		perItem.SetStar(perData.iStarLevel);
		Heros.SetActive(true);
		BackSpr.GetComponent<RectTransform>().sizeDelta = new Vector2(385f, 183f);
		base.gameObject.SetActive(true);
	}

	private void ShowFetterHeroTips(PerTipsData perData)
	{
		perItem.QualityLevel.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(perData.iQuality));
		// The fetter variant hides the quality frame, blanks the level and uses a fixed border
		// sprite instead of sIconBg.
		perItem.QualityLevel.gameObject.SetActive(false);
		perItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(perData.sIconName);
		perItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
		perItem.NameLabel.text = perData.sName;
		perItem.TextLabel.text = perData.sText;
		perItem.LevelLabel.text = string.Empty;
		perItem.SetStar(perData.iStarLevel);
		Heros.SetActive(true);
		BackSpr.GetComponent<RectTransform>().sizeDelta = new Vector2(385f, 183f);
		base.gameObject.SetActive(true);
	}

	private void ShowGoodsTips(ResTipsData resData)
	{
		// iType 9 turns on the Piece overlay; other types hide it.
		bool isPiece = resData.iType == 9;
		resItem.Piece.gameObject.SetActive(isPiece);
		resItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(resData.sIconName);
		resItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(resData.sIconBg);
		resItem.NameLabel.text = resData.sName;
		resItem.NeedLevelLabel.text = string.Empty;
		if (isPiece)
		{
			resItem.Piece.sprite = CSLoadAtlas.f_instance.LoadSprite("Item/suipian");
		}
		if (resData.iHaveNum != 0)
		{
			// For iType 7 the count is replaced by static text 30019, but a nonzero iNeedLevel
			// below overwrites that label.
			if (resData.iType == 7)
			{
				resItem.HaveNumLabel.text = string.Empty;
				resItem.NeedLevelLabel.text = ConfigData.GetStaticText("30019");
			}
			else
			{
				resItem.HaveNumLabel.text = string.Format(ConfigData.GetStaticText("30017"), resData.iHaveNum);
				resItem.HaveNumLabel.color = Color.white;
			}
		}
		else
		{
			resItem.HaveNumLabel.text = string.Empty;
		}
		if (resData.iPrice != 0)
		{
			// The price label's parent holds the whole price row, so a zero price hides it
			// completely.
			resItem.PriceLabel.transform.parent.gameObject.SetActive(true);
			resItem.PriceLabel.text = resData.iPrice.ToString();
		}
		else
		{
			resItem.PriceLabel.transform.parent.gameObject.SetActive(false);
		}
		if (resData.iNeedLevel != 0)
		{
			resItem.NeedLevelLabel.text = string.Format(ConfigData.GetStaticText("30014"), resData.iNeedLevel);
		}
		resItem.TextLabel.text = resData.sText;
		Goods.SetActive(true);
		BackSpr.GetComponent<RectTransform>().sizeDelta = new Vector2(385f, 183f);
		base.gameObject.SetActive(true);
	}

	private void SetTipsPosition()
	{
		// Screen margins scale from a 1280x720 reference. At 1920x1080 both margins are 120; the y
		// limit is 1080-274-120=686 and the x limit is 1920-577-120=1223, using integer division.
		int tipWidth = 385;
		int tipHeight = 183;
		int marginY = 80 * Screen.height / 720;
		int marginX = 80 * Screen.width / 1280;
		// A pointer at or below the y limit puts the tip above it, otherwise below; at or left of
		// the x limit it goes right, otherwise left.
		if (Input.mousePosition.y <= (float)(Screen.height - tipHeight * Screen.height / 720 - marginY))
		{
			if (Input.mousePosition.x <= (float)(Screen.width - tipWidth * Screen.width / 1280 - marginX))
			{
				// The pointer is mapped to centred reference units: (960,540) on 1920x1080 becomes
				// 0,0, then shifts by half the margins to 60,60.
				base.gameObject.transform.localPosition = new Vector3(Input.mousePosition.x * 1280f / (float)Screen.width - 640f + (float)(marginX / 2), Input.mousePosition.y * 720f / (float)Screen.height - 360f + (float)(marginY / 2), 0f);
			}
			else
			{
				// The panel is shifted left by its full width so it stays on screen near the right
				// edge.
				base.gameObject.transform.localPosition = new Vector3(Input.mousePosition.x * 1280f / (float)Screen.width - 640f - (float)tipWidth - (float)(marginX / 2), Input.mousePosition.y * 720f / (float)Screen.height - 360f + (float)(marginY / 2), 0f);
			}
		}
		else if (Input.mousePosition.x <= (float)(Screen.width - tipWidth * Screen.width / 1280 - marginX))
		{
			// The panel is dropped by its full height below the pointer near the top edge.
			base.gameObject.transform.localPosition = new Vector3(Input.mousePosition.x * 1280f / (float)Screen.width - 640f + (float)(marginX / 2), Input.mousePosition.y * 720f / (float)Screen.height - 360f - (float)tipHeight - (float)(marginY / 2), 0f);
		}
		else
		{
			base.gameObject.transform.localPosition = new Vector3(Input.mousePosition.x * 1280f / (float)Screen.width - 640f - (float)tipWidth - (float)(marginX / 2), Input.mousePosition.y * 720f / (float)Screen.height - 360f - (float)tipHeight - (float)(marginY / 2), 0f);
		}
	}

	private void SetSpeTips(TipsData data)
	{
		// The special tip reuses the goods panel with counts and price cleared.
		resItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(data.sIconName);
		resItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(data.sIconBg);
		resItem.NameLabel.text = data.sName;
		resItem.TextLabel.text = data.sText;
		resItem.HaveNumLabel.text = string.Empty;
		resItem.NeedLevelLabel.text = string.Empty;
		resItem.PriceLabel.transform.parent.gameObject.SetActive(false);
		Goods.SetActive(true);
		BackSpr.GetComponent<RectTransform>().sizeDelta = new Vector2(385f, 183f);
		base.gameObject.SetActive(true);
	}

	private void YPosition()
	{
		// The background height follows SpeMoney's height plus 20 units of padding, with the width
		// kept at 385.
		float height = SpeMoney.GetComponent<RectTransform>().sizeDelta.y + 20f;
		BackSpr.GetComponent<RectTransform>().sizeDelta = new Vector2(385f, height);
	}
}
