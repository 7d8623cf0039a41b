/*
 * Shows the results of a recruit (draw) request. PreviewHeroItem fills an icon, a rarity frame and
 * a name from one HeroInfo. RecruitAwardPanel is a singleton panel that fills up to ten pooled
 * RecruitItem cells from ZoneData.m_RecruitArr. It then takes one of two paths: the single-draw
 * path (DealOneFun, then a model load or ShowOneItemFun), or the ten-draw chain (ShowItemFun,
 * MoveItemFun, DealTenRecruitFun, DealTenFun, MoveRecruitItem, ReStartShow), which moves the
 * shared m_MoveCount forward one cell at a time. Timing depends on name-based Invoke/CancelInvoke
 * and DOTween tweens. The buttons either send another recruit request to the server or close the
 * panel and restore the earlier UI state through CSUISkipMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GameLogic.Load;
using Assets.Code.UI.Common;
using DG.Tweening;

public class PreviewHeroItem : MonoBehaviour
{
		public Image Icon;
		public Image rareOrder;
		public Text heroName;
		private HeroInfo thisHero;

		/// <summary>
		/// Setting a hero refreshes all three widgets at once. The rarity frame sprite is replaced
		/// only when GetPathByRareOrder returns a non-empty path, so otherwise the previous frame
		/// stays. The getter returns the last hero assigned.
		/// </summary>
		public HeroInfo ThisHero {
				set {
						thisHero = value;
						Icon.sprite = CSLoadAtlas.f_instance.LoadSprite (thisHero.sLastPhoto);
						string path = string.Empty;
						path = HeroItem.GetPathByRareOrder (thisHero.iHeroRare);
						if (path != string.Empty) {
								rareOrder.sprite = CSLoadAtlas.f_instance.LoadSprite (path);
						}
						heroName.text = thisHero.sHeroName;
				}
				get {
						return thisHero;
				}
		}
}

public class RecruitAwardPanel : MonoBehaviour
{

		public RecruitItem m_AwardItem;	//生成的格子的原型
		public Text m_TitleTxt;	//标题信息
		public Image m_CoinSp;	//价格图标
		public Text m_PriceTxt;		//价格
		public Button m_OnceBtn;		//一次
		public Button m_ConfirmBtn;	//确定

		public Text m_ConfirmText;

		public Button m_GuideConfirmBtn;	//指引确定

		public GameObject m_ItemCon;	//生成的格子的节点

		/// <summary>
		/// Pool of ten cells created once in Init. Index i matches entry i of ZoneData.m_RecruitArr
		/// and the iIndex of the replacement records.
		/// </summary>
		private List<RecruitItem> m_RecruitItemArr;
		/// <summary>
		/// Cells start at quarter size and are tweened up to Vector3.one when they are revealed.
		/// </summary>
		private Vector3 m_ItemScale = new Vector3 (0.25f, 0.25f, 0.25f);
		public GameObject m_BtnCon; //按钮节点
		public GameObject m_LuckAni;    //转盘盒子Ojb玩家控制

		public GameObject PRE_TruckLost;
		public GameObject PRE_TruckOne;

		private GameObject m_LuckAniLost;
		private GameObject m_LuckAniOne;

		/// <summary>
		/// Set by RecruitFun when the player draws again from this panel. The next ShowInfo then
		/// skips the guide animation delay and the RecruitPanel hand-off, and resets this flag at
		/// its end.
		/// </summary>
		public bool m_bIsOnce;		//抽卡状态

		private bool m_bIsInit;		//是否初始化

		//路径的开始与结束
		private Vector3 m_OneRecruitPos = Vector3.zero; //初始位置改变

		public static RecruitAwardPanel inst;

		/// <summary>
		/// Draw size passed to ShowInfo. A value of 1 selects the single-draw button texts and
		/// pricing in ShowBtnCon and OnAgainFun; any other value is treated as a ten-draw.
		/// </summary>
		int m_Count;

		public int m_GuideCount;

		int w;
		int h;
		Vector3 m_Pos;

		/// <summary>
		/// Index of the next cell to reveal in the ten-draw chain. MoveRecruitItem increments it,
		/// so the delayed change handlers use m_MoveCount - 1 for the cell just placed.
		/// </summary>
		int m_MoveCount;

		int m_QualityCount;		//用来蒙版的品质计算

		public static RecruitAwardPanel GetInst ()
		{
				return inst;
		}

		void OnDestroy ()
		{
				inst = null;
		}

		void Awake ()
		{
				// The static instance is cleared again in OnDestroy, so GetInst returns null once
				// the panel is destroyed.
				inst = this;

				// The panel starts hidden. DoTenFun and DealOneItem activate it when results are
				// shown.
				gameObject.SetActive (false);

				m_GuideConfirmBtn.gameObject.SetActive (false);

				EventTriggerListener.Get (m_OnceBtn.gameObject).onClick = OnAgainFun;
				EventTriggerListener.Get (m_ConfirmBtn.gameObject).onClick = OnConfirmFun;
				EventTriggerListener.Get (m_GuideConfirmBtn.gameObject).onClick = OnGuideConfirmFun;

				m_ConfirmText.text = ConfigData.GetStaticText ("40080");
		}

		/// <summary>
		/// 初始化
		/// </summary>
		void Init ()
		{
				// Runs only once. Later calls reuse the same ten cells and the same two animation
				// objects instead of creating new ones.
				if (!m_bIsInit) {
						m_RecruitItemArr = new List<RecruitItem> ();
						for (int i = 0; i < 10; i++) {
								RecruitItem item_t = Instantiate (m_AwardItem) as RecruitItem;
								m_RecruitItemArr.Add (item_t);
								InitItem (item_t);
						}

						// Both shake animation objects are parented under the main UI trunk, not
						// under this panel, and start inactive. ShowInfo turns one of them on.
						m_LuckAniLost = Instantiate (PRE_TruckLost);
						m_LuckAniLost.transform.SetParent (MainUIManager.f_instance.m_TrunkParent);
						m_LuckAniLost.transform.localPosition = Vector3.zero;
						m_LuckAniLost.SetActive (false);

						m_LuckAniOne = Instantiate (PRE_TruckOne);
						m_LuckAniOne.transform.SetParent (MainUIManager.f_instance.m_TrunkParent);
						m_LuckAniOne.transform.localPosition = Vector3.zero;
						m_LuckAniOne.SetActive (false);

						m_bIsInit = true;
				}
		}

		/// <summary>
		/// 显示招募价格
		/// </summary>
		private void ShowRecIcon (int type)
		{
				string path = string.Empty;
				// Types 1 and 2 only choose the icon and keep whatever m_RecruitPrice already
				// holds. Types 3 and 4 also reset the price: 1 when the matching coupon item is
				// held, otherwise the Number value of config row 7 or 8.
				switch (type) {
				case 1:
						path = "MainLineUI/ziyuan";
						break;
				case 2:
						path = "MainLineUI/caopiao";
						break;
				case 3:
						if (RecruitPanel.GetItemNumById (BaseData.iYanfaId) > 0) {
								BaseData.m_RecruitPrice = 1;
								path = "Item/yafaquan02";
						} else {
								BaseData.m_RecruitPrice = int.Parse (ConfigData.GetValue ("LuckCard_Common", "7", "Number"));
								path = "MainLineUI/caopiao";
						}
						break;
				case 4:
						if (RecruitPanel.GetItemNumById (BaseData.iZengYuanId) > 0) {
								BaseData.m_RecruitPrice = 1;
								path = "Item/yafaquan";
						} else {
								BaseData.m_RecruitPrice = int.Parse (ConfigData.GetValue ("LuckCard_Common", "8", "Number"));
								path = "MainLineUI/caopiao";
						}
						break;
				default:
						break;
				}
				// For a type outside 1–4, path is still empty at this point.
				m_CoinSp.sprite = CSLoadAtlas.f_instance.LoadSprite (path);
				//txt
				m_PriceTxt.text = BaseData.m_RecruitPrice.ToString ();
		}

		/// <summary>
		/// 显示面板的信息
		/// </summary>
		/// <param name="nCount">个数</param>
		/// <param name="isShowAni">是否播放动画</param>
		public void ShowInfo (int nCount, bool isShowAni = true)
		{
				// Cancels every pending Invoke on this component, so timers left over from an
				// earlier draw cannot fire into the new layout.
				CancelInvoke ();
				Init ();

				//抽卡界面不显示，显示机会
				if (!m_bIsOnce) {
						PlayerMoneyInfo.f_instance.IsShow (false);

						if (RecruitPanel.GetInst ().gameObject.activeSelf) {
								RecruitPanel.GetInst ().gameObject.SetActive (false);
								RecruitShowPanel.GetInst ().m_Mask2.SetActive (true);

								CSUISkipMgr.f_instance.RecordOpenedUI (RecruitShowPanel.GetInst ().m_Mask2);
								CSUISkipMgr.f_instance.RecordClosedUI (RecruitPanel.GetInst ().gameObject);
						}
				}

				m_BtnCon.SetActive (false);   //隐藏按钮

				if (isShowAni) {
						// Type 1 uses the single-box animation and every other type uses the other
						// one. OnConfirmFun later hides whichever object m_LuckAni holds.
						m_LuckAni = (BaseData.m_RecruitType == 1) ? m_LuckAniOne : m_LuckAniLost;
						m_LuckAni.SetActive (true);    //展示震动动画
				}

				m_Count = nCount;
				m_QualityCount = 0;
				ShowRecIcon (BaseData.m_RecruitType);
				if (BaseData.m_RecruitType == 1) {
						m_TitleTxt.text = ConfigData.GetStaticText ("30024");//战士招募
				} else {
						m_TitleTxt.text = ConfigData.GetStaticText ("30118");//卡牌招募
				}

				// 先 创建 再设置大小
				int i;
				// All ten cells are hidden, shrunk and parked at (50, -50) first. Cells beyond the
				// number of results therefore stay hidden.
				for (i = 0; i < 10; i++) {
						//先隐藏设置临时位置
						m_RecruitItemArr [i].gameObject.SetActive (false);
						m_RecruitItemArr [i].transform.localScale = m_ItemScale;
						m_RecruitItemArr [i].transform.localPosition = new Vector3 (50, -50, 0);
				}

				m_MoveCount = 0;
				// Each result indexes the pool directly, so at most ten results are expected. An
				// entry with neither hero nor item is displayed as its replacement item from
				// ZoneData.m_ReplaceItemArr for the same index.
				for (i = 0; i < ZoneData.m_RecruitArr.Count; i++) {
						RecruitItem item = m_RecruitItemArr [i];
						RecruitInfo info = ZoneData.m_RecruitArr [i];
						if (info.nHeroInfo != null) {
								item.ShowInfo (2, info.iNum, null, info.nHeroInfo, 0, false);
						} else if (info.nItemInfo != null) {
								item.ShowInfo (1, info.iNum, info.nItemInfo, null, 0, false);
						} else if (info.nHeroInfo == null && info.nItemInfo == null) {
								RecruitInfo replaceItemInfo = FindReplaceItemInfo (i);
								ItemInfo replaceInfo = ItemData.GetItemInfo (replaceItemInfo.iItemId);
								item.ShowInfo (1, info.iNum, replaceInfo, null, 0, false);
						}
				}

				// With the animation on and no repeat draw, the guide figure plays and the reveal
				// starts 4 seconds later. A repeat draw (m_bIsOnce) or isShowAni false reveals at
				// once.
				if (nCount == 1) {
						if (isShowAni) {
								if (!m_bIsOnce) {
										//播放指引动画
										PlayGuidAni ();
										Invoke ("DealOneFun", 4.0f);
								} else {
										DealOneFun ();
								}
						} else {
								DealOneFun ();
						}
				} else {
						if (isShowAni) {
								if (!m_bIsOnce) {
										//播放指引动画
										PlayGuidAni ();
										Invoke ("DoTenFun", 4.0f);
								} else {
										DoTenFun ();
								}
						} else {
								DoTenFun ();
						}
				}
				m_bIsOnce = false;
		}

		/// <summary>
		/// 十抽
		/// </summary>
		private void DoTenFun ()
		{
				//处理掉层
				gameObject.SetActive (true);
				// Starts the ten-draw chain at cell 0.
				StartCoroutine (ShowItemFun (0));
		}

		/// <summary>
		/// 引导抽卡
		/// </summary>
		private void DealGuideFun ()
		{
				DealGuideItem ();
				CancelInvoke ("DealGuideFun");	//删除更新函数
		}

		/// <summary>
		/// 引导抽卡
		/// </summary>
		public void DealGuideItem ()
		{
				// Only the first two cells take part in the guided flow. m_GuideCount is raised by
				// ShowOneItemFun, so the second call loads the hero in cell 1.
				if (m_GuideCount >= 2) {
						return;
				}

				RecruitItem item = m_RecruitItemArr [m_GuideCount];

				// 战士
				if (item.m_HeroInfo != null) {
						RecruitShowPanel.GetInst ().LoadModel (item.m_HeroInfo.iListID, false, 0, true, true);
				}
		}

		/// <summary>
		/// 单抽处理
		/// </summary>
		void DealOneFun ()
		{
				DealOneItem ();
				CancelInvoke ("DealOneFun");	//删除更新函数
		}

		/// <summary>
		/// 播放指引播放
		/// </summary>
		public void PlayGuidAni ()
		{
				MainUIManager.f_instance.m_GuidMan.gameObject.SetActive (true);
				MainUIManager.f_instance.m_GuidMan.Play ("ANI_HumanZH@zhihui");

				// After 5 seconds the guide figure goes back to its standing clip.
				Invoke ("ChangeGuidAni", 5.0f);
		}

		void ChangeGuidAni ()
		{
				MainUIManager.f_instance.m_GuidMan.Play ("ANI_HumanZH@stand");
		}

		/// <summary>
		/// 处理单抽
		/// </summary>
		void DealOneItem ()
		{
				gameObject.SetActive (true);
				CSUISkipMgr.f_instance.RecordOpenedUI (this.gameObject);

				// A hero that replaced cell 0 takes priority and its model is loaded with the
				// replacement flag set. Otherwise a hero cell loads its own model, and an item
				// cell is revealed directly in the centre.
				int nId = FindReplaceInfo (0);
				if (nId > 0) {
						RecruitShowPanel.GetInst ().LoadModel (nId, true, 0, true, false);
						Debug.Log ("Load Model...");
				} else {
						RecruitItem item = m_RecruitItemArr [0];

						// 战士
						if (item.m_HeroInfo != null) {
								RecruitShowPanel.GetInst ().LoadModel (item.m_HeroInfo.iListID, false, 0, true, false);
						} else {
								ShowOneItemFun (0, true);
						}
				}
		}

		/// <summary>
		/// 单抽 抽出道具
		/// </summary>
		public void ShowOneItemFun (int nIndex = 0, bool bState = true)
		{
				//点击按钮
				RecruitItem item = m_RecruitItemArr [nIndex];
				item.gameObject.SetActive (true);
				// In normal mode the cell moves to the centre. In guided mode cell 0 goes to x =
				// -100 and any other cell to x = +100, so the two guided results sit side by side.
				if (bState) {
						m_OneRecruitPos = Vector3.zero;
				} else {
						if (nIndex == 0) {
								m_OneRecruitPos = new Vector3 (-100, 0, 0);
						} else {
								m_OneRecruitPos = new Vector3 (100, 0, 0);
						}
				}
				item.transform.DOLocalMove (m_OneRecruitPos, 0.4f);
				item.PlayAni ();

				// 变化的动画
				item.transform.DOScale (Vector3.one, 0.3f);
				// The highlight effect plays for any hero, and for items of quality 4 or higher.
				// Item types 5 and 7 pass their own type, and all other items pass 1.
				if (item.m_HeroInfo != null || (item.m_ItemInfo != null && item.m_ItemInfo.iQuality >= 4)) {
						if (item.m_HeroInfo != null) {
								RecruitShowPanel.GetInst ().ShowEffectFun (m_OneRecruitPos, 0, 1);
						} else {
								//判断是否道具 如果是道具 换成 技能书或者兵法
								if (item.m_ItemInfo.iType == 5) {
										RecruitShowPanel.GetInst ().ShowEffectFun (m_OneRecruitPos, 0, 1, 5);
								} else if (item.m_ItemInfo.iType == 7) {
										RecruitShowPanel.GetInst ().ShowEffectFun (m_OneRecruitPos, 0, 1, 7);
								} else {
										RecruitShowPanel.GetInst ().ShowEffectFun (m_OneRecruitPos, 0, 1, 1);
								}
						}
				}

				// Normal mode: when a replacement item exists, the change effect plays at 0.45 s
				// and the cell is redrawn at 0.7 s. The guide confirm button appears at 0.6 s
				// while the recruit guide is unfinished; otherwise the buttons appear at 0.7 s.
				if (bState) {
						// 道具换显示
						RecruitInfo info = FindReplaceItemInfo (0);
						if (info != null) {
								Invoke ("ShowOneChangeEffect", 0.45f);
								Invoke ("ShowOneChange", 0.7f);
						}

						if (!BaseData.m_bRecruitState) {
								Invoke ("ShowGuideBtn", 0.6f);
						} else {
								Invoke ("ShowBtnCon", 0.7f);
						}
				} else {
						// Guided mode: after cell 0, DealGuideFun runs 1 s later to load cell 1.
						// After cell 1, the guide confirm button appears.
						m_GuideCount++;

						// 显示按钮
						if (nIndex >= 1) {
								Invoke ("ShowGuideBtn", 0.7f);
						} else {
								Invoke ("DealGuideFun", 1.0f);
						}
				}

				// Sound 46 plays for item type 2 and sound 45 for every other type. The same
				// choice is made in DealTenFun.
				AudioHelper.GetInst ().PlayEffect ((item.m_ItemType == 2) ? 46 : 45, 0);
		}

		/// <summary>
		/// 单抽  道具转化为武将
		/// </summary>
		void ShowOneChange ()
		{
				CancelInvoke ("ShowOneChange");
				RecruitShowPanel.GetInst ().ShowEffectState (false);
				RecruitItem item = m_RecruitItemArr [0];

				if (item.m_HeroInfo == null) {
						if (FindReplaceItemInfo (0) != null) {
								// Display mode 3 redraws cell 0 from the replacement item id while
								// keeping the original count.
								item.ShowInfo (3, ZoneData.m_RecruitArr [0].iNum, null, null, FindReplaceItemInfo (0).iItemId, true);
						}
				}
		}

		/// <summary>
		/// 单抽  显示道具转化为武将的效果
		/// </summary>
		void ShowOneChangeEffect ()
		{
				CancelInvoke ("ShowOneChangeEffect");
				ShowAmertAnimation (0);
		}

		/// <summary>
		/// 显示指引的按钮
		/// </summary>
		private void ShowGuideBtn ()
		{
				m_GuideConfirmBtn.gameObject.SetActive (true);
		}

		/// <summary>
		/// 显示再来一次和继续招募的按钮
		/// </summary>
		void ShowBtnCon ()
		{
				CancelInvoke ("ShowBtnCon");
				// The button group is activated before the active check, so it is shown even when
				// the panel itself is inactive. Only the label update is skipped in that case.
				m_BtnCon.SetActive (true);

				if (!gameObject.activeSelf) {
						return;
				}

				if (m_Count == 1) {
						// Relabels the repeat button to match the last draw size.
						m_OnceBtn.GetComponentInChildren<Text> ().text = ConfigData.GetStaticText ("30089");//再次抽一个
				} else {
						m_OnceBtn.GetComponentInChildren<Text> ().text = ConfigData.GetStaticText ("30090");//再来十个
				}
		}

		/// <summary>
		/// 初始化函数
		/// </summary>
		/// <param name="ItemObj">Item obj.</param>
		void InitItem (RecruitItem ItemObj)
		{
				ItemObj.gameObject.SetActive (false);
				ItemObj.transform.SetParent (m_ItemCon.transform);
				ItemObj.transform.localScale = m_ItemScale;
				// Starting placement for a freshly created cell. ShowInfo moves it to (50, -50)
				// before each display.
				ItemObj.transform.localPosition = new Vector3 (0.0f, 145.0f, 0.0f);

		}

		/// <summary>
		/// Returns the iOldID of the first ZoneData.m_ReplaceArr entry whose iIndex matches, or 0
		/// when there is none. Callers treat any value above 0 as a replacing hero.
		/// </summary>
		int FindReplaceInfo (int nIndex)
		{
				int nId = 0;	//弹出的武将id
				RecruitInfo info = null;
				for (int i = 0; i < ZoneData.m_ReplaceArr.Count; i++) {
						info = ZoneData.m_ReplaceArr [i];
						if (info.iIndex == nIndex) {
								nId = info.iOldID;
								break;
						}
				}
				return nId;
		}

		/// <summary>
		/// 移动展示
		/// </summary>
		void MoveItemFun ()
		{
				// Guard for the end of the chain: all ten cells have been placed.
				if (m_MoveCount >= 10) {
						return;
				}

				// Stops the ShowItemFun coroutine that is calling this method, so each started
				// coroutine reveals only one cell. ReStartShow starts the next one.
				StopAllCoroutines ();
				RecruitItem item = m_RecruitItemArr [m_MoveCount];

				// 战士
				if (item.m_HeroInfo != null) {
						// Hero cells, and item cells replaced by a hero, only load a model here.
						// Plain item cells go through DealTenRecruitFun, which places the cell
						// itself.
						int nId = FindReplaceInfo (m_MoveCount);
						if (nId > 0) {
								RecruitShowPanel.GetInst ().LoadModel (nId, true, m_MoveCount, false, false);
						} else {
								RecruitShowPanel.GetInst ().LoadModel (item.m_HeroInfo.iListID, false, m_MoveCount, false, false);
						}
				} else {
						int nId = FindReplaceInfo (m_MoveCount);
						if (nId > 0) {
								RecruitShowPanel.GetInst ().LoadModel (nId, true, m_MoveCount, false, false);
						} else {
								RecruitInfo replaceItemInfo = FindReplaceItemInfo (m_MoveCount);
								if (replaceItemInfo != null) {
										// 道具换显示
										Invoke ("ShowChangeEffect", 0.45f);
										Invoke ("ShowChange", 0.68f);
										// 播放动画
										DealTenRecruitFun (false, true);
								} else {
										// 直接播放动画
										DealTenRecruitFun (true, false);
								}
						}
				}
		}

		// 十抽 道具换显示
		void ShowChangeEffect ()
		{
				CancelInvoke ("ShowChangeEffect");
				// The guard allows m_MoveCount of 10, which is the value it holds after the tenth
				// cell. Index m_MoveCount - 1 is then 9, the last cell.
				if (m_MoveCount > 10) {
						return;
				}

				ShowAmertAnimation (m_MoveCount - 1);
		}

		// 十抽 显示 出现道具替换成武将
		void ShowChange ()
		{
				if (m_MoveCount > 10) {
						return;
				}

				int nIndex = m_MoveCount - 1;
				RecruitItem item = m_RecruitItemArr [nIndex];

				if (item.m_HeroInfo == null) {
						if (FindReplaceItemInfo (nIndex) != null) {
								// A move count of 8 or more means cells 7 to 9 get the final
								// ShowInfo flag true. Earlier cells get false.
								if (m_MoveCount >= 8) {
										item.ShowInfo (3, ZoneData.m_RecruitArr [nIndex].iNum, null, null, FindReplaceItemInfo (nIndex).iItemId, true);
								} else {
										item.ShowInfo (3, ZoneData.m_RecruitArr [nIndex].iNum, null, null, FindReplaceItemInfo (nIndex).iItemId, false);
								}
						}
				}
		}

		/// <summary>
		/// 播放 道具换 成武将的  动画 
		/// </summary>
		/// <param name="nIndex">元素ID</param>
		public void ShowAmertAnimation (int nIndex)
		{
				RecruitItem item = m_RecruitItemArr [nIndex];
				// Cells that already hold a hero are left unchanged.
				if (item.m_HeroInfo != null) {
						return;
				}

				Vector3 Pos = item.transform.localPosition;

				// Schedules ShowAmertFun after 1.2 s, and ShowAmertFun only cancels its own
				// pending calls.
				Invoke ("ShowAmertFun", 1.2f);
		}

		/// <summary>
		/// 播放动画显示头像
		/// </summary>
		void ShowAmertFun ()
		{
				CancelInvoke ("ShowAmertFun");
		}

		// 查找替换的道具
		RecruitInfo FindReplaceItemInfo (int nIndex)
		{
				// Linear search that returns the first ZoneData.m_ReplaceItemArr entry with a
				// matching iIndex, or null when there is none.
				RecruitInfo info = null;
				RecruitInfo info_t = null;
				for (int i = 0; i < ZoneData.m_ReplaceItemArr.Count; i++) {
						info_t = ZoneData.m_ReplaceItemArr [i];
						if (info_t.iIndex == nIndex) {
								info = info_t;
								break;
						}
				}
				return info;
		}

		/// <summary>
		/// 播放十抽的转盘函数
		/// </summary>
		System.Collections.IEnumerator ShowItemFun (int nIndex)
		{
				// The loop would reveal one cell every 0.3 s, but MoveItemFun stops this coroutine
				// on its first pass, so the effective pace comes from the Invoke delays.
				for (int i = nIndex; i < 10; i++) {
						MoveItemFun ();
						float time = 0.3f;
						yield return new WaitForSeconds (time);
				}
		}

		/// <summary>
		/// 处理十抽动画
		/// </summary>
		void DealTenRecruitFun (bool bState = false, bool bChangeState = false)
		{
				// Neither parameter is read. Every call plays the recruit effect and places the
				// current cell 0.3 s later.
				RecruitShowPanel.GetInst ().ShowRecruitEffect ();
				Invoke ("DealTenFun", 0.3f);
		}

		/// <summary>
		/// 处理十抽动画
		/// </summary>
		void DealTenFun ()
		{
				//处理道具的转换显示动画效果
				RecruitItem item = m_RecruitItemArr [m_MoveCount];
				AudioHelper.GetInst ().PlayEffect ((item.m_ItemType == 2) ? 46 : 45, 0);
				MoveRecruitItem (item, m_MoveCount);
				// After the tenth cell, m_MoveCount is 10, so any repeated DealTenFun call still
				// pending is cancelled.
				if (m_MoveCount > 9) {
						CancelInvoke ("DealTenFun");
				}
		}

		/// <summary>
		/// 继续十抽动画
		/// </summary>
		public void OnContinueFun ()
		{
				// Public entry back into the ten-draw chain. It plays the effect and places the
				// cell at the current m_MoveCount.
				DealTenRecruitFun ();
		}

		/// <summary>
		/// 招募战士
		/// </summary>
		void RecruitFun (int nId, int nType)
		{
				// Marks the next ShowInfo as a repeat draw before the request is sent.
				m_bIsOnce = true;
				ArrayList arrList = new ArrayList ();

				// 玩家ID
				arrList.Add (RoleData.m_iRoleId); 

				// 招募类型
				arrList.Add (nId);

				// 消费方式
				arrList.Add (nType);

				// The arguments are role id, recruit id and pay mode. In OnAgainFun the pay mode
				// is 0 when a free draw flag is used and 1 otherwise.
				CommonCommand.ExecuteShort (Client2ServerList.GetInst ().C2S_RECRUIT_COIN, arrList);
		}

		/// <summary>
		/// 再次抽取
		/// </summary>
		/// <param name="obj">Object.</param>
		void OnAgainFun (GameObject obj)
		{
				RecruitShowPanel.GetInst ().DestoryEffect ();
				RecruitShowPanel.GetInst ().ShowEffectState (false);

				// 再来一次的声音
				AudioHelper.GetInst ().PlayEffect (19, 0);

				// Single draws map type 1 to recruit id 4 and type 2 to id 1, using the free draw
				// when its flag is set. Type 3 maps to id 7 and type 4 to id 8. Types 3 and 4
				// proceed when the coupon is held or gold covers m_RecruitPrice.
				if (m_Count == 1) {
						if (BaseData.m_RecruitType == 1) {
								if (BaseData.m_CoinFreeState) {
										BaseData.ChangeRedState (1001, 2);
										RecruitFun (4, 0);
								} else if (RoleData.CoinNum < BaseData.m_RecruitPrice) {
										// The shortage box offers the coin shop. Its fifth
										// argument is OnConfirmFun, which closes this panel.
										MsgBoxPanel.GetInst ().ShowInfo (ConfigData.GetStaticText ("30098"), BuyCoin, 0, 100, OnConfirmFun);
								} else {
										RecruitFun (4, 1);
								}
						} else if (BaseData.m_RecruitType == 2) {
								if (BaseData.m_DiamondFreeState) {
										BaseData.ChangeRedState (1001, 1);
										RecruitFun (1, 0);
								} else if (RoleData.GoldNum < BaseData.m_RecruitPrice) {
										// Diamond prompts appear only when ApplicationEntry.bPay
										// is set. Without it the click does nothing beyond the
										// effect reset and the sound.
										if (ApplicationEntry.bPay) {
												MsgBoxPanel.GetInst ().ShowInfo (ConfigData.GetStaticText ("30075"), GetDiamond, 0, 100, OnConfirmFun);
										}
								} else {
										RecruitFun (1, 1);
								}
						} else if (BaseData.m_RecruitType == 3) {
								if (RecruitPanel.GetItemNumById (BaseData.iYanfaId) <= 0 && RoleData.GoldNum < BaseData.m_RecruitPrice) {
										if (ApplicationEntry.bPay) {
												MsgBoxPanel.GetInst ().ShowInfo (ConfigData.GetStaticText ("30075"), GetDiamond, 0, 100, OnConfirmFun);
										}
								} else {
										RecruitFun (7, 1);
								}
						} else if (BaseData.m_RecruitType == 4) {
								if (RecruitPanel.GetItemNumById (BaseData.iZengYuanId) <= 0 && RoleData.GoldNum < BaseData.m_RecruitPrice) {
										if (ApplicationEntry.bPay) {
												MsgBoxPanel.GetInst ().ShowInfo (ConfigData.GetStaticText ("30075"), GetDiamond, 0, 100, OnConfirmFun);
										}
								} else {
										RecruitFun (8, 1);
								}
						}
				} else {
						// Ten draws map type 1 to id 5, type 2 to id 2 and type 3 to id 7. There
						// is no branch for type 4 here.
						if (BaseData.m_RecruitType == 1) {
								if (RoleData.CoinNum < BaseData.m_RecruitPrice) {
										MsgBoxPanel.GetInst ().ShowInfo (ConfigData.GetStaticText ("30098"), BuyCoin);
								} else {
										RecruitFun (5, 1);
								}
						} else if (BaseData.m_RecruitType == 2) {
								if (RoleData.GoldNum < BaseData.m_RecruitPrice) {
										if (!ApplicationEntry.bPay) {
												return;
										}
										MsgBoxPanel.GetInst ().ShowInfo (ConfigData.GetStaticText ("30041"), GetDiamond);
								} else {
										RecruitFun (2, 1);
								}
						} else if (BaseData.m_RecruitType == 3) {
								if (RecruitPanel.GetItemNumById (BaseData.iYanfaId) <= 0 && RoleData.GoldNum < BaseData.m_RecruitPrice) {
										if (ApplicationEntry.bPay) {
												MsgBoxPanel.GetInst ().ShowInfo (ConfigData.GetStaticText ("30075"), GetDiamond, 0, 100, OnConfirmFun);
										}
								} else {
										RecruitFun (7, 1);
								}
						}
				}
		}

		/// <summary>
		/// 购买铜钱
		/// </summary>
		void BuyCoin ()
		{
				// The UI state is saved before the panel closes, so the coin shop can return to
				// it.
				CSUISkipMgr.f_instance.BeginSaveUIState ();
				gameObject.SetActive (false);
				CSUISkipMgr.f_instance.RecordClosedUI (gameObject);
				DiamondToRes.GetInst ().ShowByType ("Coin");
		}

		/// <summary>
		/// 购买钻石
		/// </summary>
		void GetDiamond ()
		{
				CSUISkipMgr.f_instance.BeginSaveUIState ();
				gameObject.SetActive (false);
				CSUISkipMgr.f_instance.RecordClosedUI (gameObject);
				BuyDiamond.GetInst ().ShowPanel (null);

				// Unlike BuyCoin, this also brings the money bar back for the diamond shop.
				PlayerMoneyInfo.f_instance.IsShow (true);
		}

		private void MoveRecruitItem (RecruitItem obj, int nIndex)
		{
				if (m_MoveCount > 9) {
						return;
				}

				// Cells are laid out in a 5-column grid: w is the row and h is the column.
				// Example: index 7 gives w = 1 and h = 2, so the position is (-320 + 310, 60 -
				// 175) = (-10, -115).
				w = nIndex / 5;
				h = nIndex % 5;
				obj.gameObject.SetActive (true);
				obj.PlayAni ();

				m_Pos = new Vector3 (-320 + h * (155), 60 - w * (175), 0);

				obj.transform.DOLocalMove (m_Pos, 0.3f);
				obj.transform.DOScale (Vector3.one, 0.2f);

				// The glow is switched on only for a hero or item with quality above 3, and
				// switched off otherwise, since the cells are reused.
				obj.m_Effect.SetActive (((obj.m_HeroInfo != null && obj.m_HeroInfo.iQuality > 3)
				    || (obj.m_ItemInfo != null && obj.m_ItemInfo.iQuality > 3)));

				// The tenth cell (index 9) schedules the button group 0.25 s later.
				if (nIndex >= 9) {
						Invoke ("ShowBtnCon", 0.25f);
				}

				m_MoveCount++;
				// The next coroutine starts 0.18 s after this cell's move begins, and it picks up
				// the incremented m_MoveCount.
				Invoke ("ReStartShow", 0.18f);
		}

		void ReStartShow ()
		{
				StartCoroutine (ShowItemFun (m_MoveCount));
		}

		//指引动画
		public void OnGuideConfirmFun (GameObject obj)
		{
				// 判断新手指引是否完成
				if (!BaseData.m_bRecruitState) {
						// While the recruit guide is unfinished, the main scene loader is flagged
						// to show recruiting again.
						MainSceneLoader.IsShowRecruit = true;
				}
				// The panel closes, its results are cleared and the guide button is hidden only in
				// the sound-finished callback, not at the click itself.
				AudioHelper.GetInst ().PlayEffect (19, 1.0f, delegate {
						gameObject.SetActive (false);
						ZoneData.m_RecruitArr.Clear ();
						m_GuideConfirmBtn.gameObject.SetActive (false);
				});
		}

		//再次确认的按钮
		void OnConfirmFun ()
		{
				// Parameterless overload so the method can be passed as the message box's cancel
				// callback.
				OnConfirmFun (null);
		}

		//再次确认的按钮
		void OnConfirmFun (GameObject obj)
		{
				// The teardown waits for the sound to finish. It restores the saved UI state,
				// hides the panel and the box animation, resets RecruitPanel, clears the results,
				// then runs the lock check for type 2 and the guide check.
				AudioHelper.GetInst ().PlayEffect (18, 1.0f, delegate {
						Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState ();
						gameObject.SetActive (false);
						m_LuckAni.SetActive (false);
						MainUIManager.f_instance.m_GuidMan.gameObject.SetActive (false);
						RecruitPanel.GetInst ().ResetRecruitPanel ();
						ZoneData.m_RecruitArr.Clear ();

						// 判断是否是招募的战士
						BaseData.m_bRecruitBuyState = false;

						// 卡牌界面 判断是否可以招募新的卡牌
						if (BaseData.m_RecruitType == 2) {
								Lock.OnClickCheckLock (100);
						}

						Guide.GetInst ().CheckGuide ();
				});
		}

		//返回
		void FromBasicPanel ()
		{
				// Reopens the hero list camera, clears the main-scene flag and shows the main back
				// button.
				MainHeroListScene.f_instance.OpenCamera ();
				MainUIManager.f_instance.m_bMainScene = false;
				MainBackBtn.f_instance.MainBackButton.gameObject.SetActive (true);
		}
}
