/*
 * Shows one tactic slot of a hero and lets the player open the tactics bag from it. The caller
 * sets f_heroInfo and f_uIndex and then calls SetData. SetData looks up the hero's advance row to
 * decide whether the slot is unlocked. An unlocked slot shows either the equipped tactic (icon,
 * frame, stars, name) or a placeholder, and its icon button is clickable. A locked slot shows the
 * unlock text from ShowQuality and disables the button. A click hands this slot to
 * TacticsBagPanel, hides the hero lists through CSUISkipMgr, and opens the bag.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Games.UI
{
    public class SCR_TacticsItem : MonoBehaviour
    {
        /// <summary>
        /// 已解锁
        /// </summary>
        public GameObject _goUnLock;
        /// <summary>
        /// 解锁条件
        /// </summary>
        public GameObject _goLock;
        /// <summary>
        /// 装备
        /// </summary>
        public GameObject _goEquip;
        /// <summary>
        /// 卸下
        /// </summary>
        public GameObject _goGetOff;
        /// <summary>
        /// 道具品质
        /// </summary>
        public Image _goQualityImg;
        /// <summary>
        /// icon
        /// </summary>
        public Image _goIcon;
        /// <summary>
        /// 右下角星星
        /// </summary>
        public GameObject _goStar;
        /// <summary>
        /// 星级
        /// </summary>
        public Image[] _arrImageStar;
        /// <summary>
        /// 战法名字
        /// </summary>
        public Text _textName;
        /// <summary>
        /// Refreshed only when the slot holds a non-zero item id, so an empty or locked slot keeps
        /// whatever info an earlier SetData call left here.
        /// </summary>
        public ItemInfo _info;
        /// <summary>
        /// Must be assigned through f_heroInfo before SetData, which reads it without a null check.
        /// </summary>
        HeroInfo m_heroInfo;
        /// <summary>
        /// 物品ID
        /// </summary>
        int m_uItemId;
        /// <summary>
        /// 所属武将索引
        /// </summary>
        int m_uIndex;
        // Use this for initialization
        void Awake()
        {
            // SetData toggles the interactable state of this same Button, so locked slots never
            // reach OpenTacticsBag.
            _goIcon.GetComponent<Button>().onClick.AddListener(OpenTacticsBag);
        }
        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(int i)
        {
            // The two values are joined with no separator: list id 1001 and quality 3 give the key
            // "10013".
            string key = string.Format("{0}{1}", m_heroInfo.iListID, m_heroInfo.iQuality);
            ConfigRow row = HeroData.HeroAdvance.GetRow(key);
            // int.Parse throws if the OpenTatics cell is not an integer.
            int OpenTatics = int.Parse(row.GetValue("OpenTatics"));
            // The comparison is inclusive: with OpenTatics 2, slot indexes up to 2 are unlocked
            // and index 3 is locked.
            bool bState = m_uIndex <= OpenTatics;
            if (bState)
            {
                //已解锁
                _goUnLock.SetActive(true);
                _goLock.SetActive(false);

                // A slot index that has no key in Tactics is read as item id 0, which is treated
                // as an empty slot.
                m_uItemId = m_heroInfo.Tactics.ContainsKey(m_uIndex) ? m_heroInfo.Tactics[m_uIndex] : 0;
                if (m_uItemId != 0)
                {
                    if (0 != m_uItemId)
                    {
                        _info = ItemData.GetItemInfo(m_uItemId, false);
                        //设置武将战法图标         
                        _goIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(_info.sIcon);
                        _goQualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(_info.sIconBg);
                        StarCtrl(_info);
                        _textName.text = _info.sDisplayName;
                        // Unlocked labels use size 24 and locked labels use size 20.
                        _textName.fontSize = 24;
                    }
                    _goStar.SetActive(true);

                }
                else
                {
                    _goStar.SetActive(false);
                    // An empty slot gets fixed placeholder sprites and the static text name, and
                    // its stars are hidden.
                    _goIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("Item/wuwupin");
                    _goQualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
                    _textName.text = ConfigData.GetStaticText("70007");
                    _textName.fontSize = 24;
                }
                _goIcon.GetComponent<Button>().interactable = true;
            }
            else
            {
                //未解锁
                _goUnLock.SetActive(false);
                _goLock.SetActive(true);
                _goQualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
                // The locked text is chosen by the argument i, not by m_uIndex.
                _textName.text = ShowQuality(i);
                _textName.fontSize = 20;
                _goIcon.GetComponent<Button>().interactable = false;
            }


        }
        /// <summary>
        /// Every star image gets a sprite and a visibility. Quality 1 or lower hides all stars. Up
        /// to 5 tactic stars, the first iTacticsStar images use the "_lan" sprite and the rest
        /// "_hui". Above 5, the first (stars − 5) use the plain sprite and the rest "_lan". For
        /// example, 7 stars marks images 0 and 1 with the plain sprite.
        /// </summary>
        private void StarCtrl(ItemInfo Info)
        {
            ConfigTable configTable = ConfigData.GetValue("PopularityLevel_Common");
            string str = configTable.GetValue(Info.iQuality.ToString(), "Count");
            // Cnt is the highest visible star index. A Count of "5" gives 4, so images 0–4 show.
            // With no config value, quality 4 gives 3.
            int Cnt = str == null ? Info.iQuality - 1 : int.Parse(str) - 1;

            for (int i = 0; i < _arrImageStar.Length; i++)
            {
                if (Info.iQuality > 1)
                {
                    if (Info.iTacticsStar <= 5)
                    {
                        _arrImageStar[i].sprite = (i <= (Info.iTacticsStar - 1)) ? GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_lan") : GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_hui");
                    }
                    else
                    {
                        int Value = Info.iTacticsStar - 5;
                        _arrImageStar[i].sprite = (i <= (Value - 1)) ? GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing") : GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_lan");
                    }
                    _arrImageStar[i].gameObject.SetActive(i <= Cnt);
                }
                else
                {
                    _arrImageStar[i].gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// 打开背包界面
        /// </summary>
        private void OpenTacticsBag()
        {
            // Lets the bag panel know which slot it was opened from.
            TacticsBagPanel.GetInst().f_TacticsItem = this;
            // The two lists are hidden and then recorded as closed after BeginSaveUIState, so
            // CSUISkipMgr keeps them with the saved state.
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
            HeroListPanel.GetInst().gameObject.SetActive(false);
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().gameObject);
            MainHeroListScene.f_instance.heroScrollList.gameObject.SetActive(false);
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordClosedUI(MainHeroListScene.f_instance.heroScrollList.gameObject);
            TacticsBagPanel.GetInst().Open();
            SCR_GuideUIEffect.ShowGuide(SCR_TacticsPanel.GetInst().m_GuideParent, false, true, GuideType.eGT_Normal, null, null);
            // Turns vertical scrolling back on for the tactics panel's list.
            SCR_TacticsPanel.GetInst()._uguiList._goScrollRect.vertical = true;

        }
        /// <summary>
        /// 清除数据
        /// </summary>
        void ClearData()
        {
            // Resets only the id. Sprites, text and _info keep their last values.
            this.m_uItemId = 0;
        }
        public HeroInfo f_heroInfo
        {
            set { this.m_heroInfo = value; }
            get { return this.m_heroInfo; }
        }
        /// <summary>
        /// 武将上战法的索引,这个索引将跟随武将生成时创建
        /// </summary>
        public int f_uIndex
        {
            set { this.m_uIndex = value; }
            get { return this.m_uIndex; }
        }
        /// <summary>
        /// 物品ID
        /// </summary>
        public int f_uItemId
        {
            set { this.m_uItemId = value; }
            get { return this.m_uItemId; }
        }

        //战法开放阶级
        string ShowQuality(int iQuality)
        {
            // Maps values 0–5 to static texts. Any other value returns string.Empty, which leaves
            // the label blank.
            string sQuality = string.Empty;
            if (iQuality == 0)
            {
                sQuality = ConfigData.GetStaticText("70018");
            }
            else if (iQuality == 1)
            {
                sQuality = ConfigData.GetStaticText("70019");
            }
            else if (iQuality == 2)
            {
                sQuality = ConfigData.GetStaticText("70020");
            }
            else if (iQuality == 3)
            {
                sQuality = ConfigData.GetStaticText("70021");
            }
            else if (iQuality == 4)
            {
                sQuality = ConfigData.GetStaticText("70022");
            }
            else if (iQuality == 5)
            {
                sQuality = ConfigData.GetStaticText("70025");
            }
            return sQuality;
        }
    }

}
