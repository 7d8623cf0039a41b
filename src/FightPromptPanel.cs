/*
 * Shows a battle dialogue box with an item picture (TitScale 1) or a hero portrait with the box
 * mirrored (TitScale -1), then types the line out one character at a time in Update.
 * ShowFightPanel must be called first: it resets the reveal state and fills the character list
 * that Update reads. Clicking the text box skips the typing and shows the whole line. Either way
 * the next button then appears, and pressing it passes control to FightPromptMainPanel and raises
 * the mask.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FightPromptPanel : MonoBehaviour {
   public  Text  m_Text;
   public  Image m_TextBg;
   public  HeroInfoItem m_HeroItem;
   public  Item  m_Item;
   public Image m_NextBtn;
   public Image MaskBtn;
   public bool isOver;
   public bool isCanNxet;
   private float time = 0;
   [HideInInspector]
   public float textTime;
   private int textNum = 0;

   /// <summary>
   /// Kept unformatted; the role name is put in again when the reader skips ahead.
   /// </summary>
   private string allText = string.Empty;
   List<string> lstText = new List<string>();

   private static FightPromptPanel _Inst = null;
   public static FightPromptPanel GetInst()
   {
      return _Inst;
   }

    void Awake () {
      _Inst = this;
      m_Item.ItemObj.SetActive(false);
      m_HeroItem.gameObject.SetActive(false);
      m_NextBtn.gameObject.SetActive(false);
      MaskBtn.gameObject.SetActive(false);
      isOver = false;
      EventTriggerListener.Get(m_TextBg.gameObject).onClick = (EventTriggerListener.VoidDelegate)ClickTextBg;
      EventTriggerListener.Get(m_NextBtn.gameObject).onClick = ClickNextBtn;
   }

  public void ShowFightPanel(string TitleImg, int TitScale, string TalkText)
   {
      // Lets the text background take the click that skips the typing.
      m_TextBg.raycastTarget = true;
      textNum = 0;
      m_Text.text = string.Empty;
      isShopAll = false;
      m_NextBtn.gameObject.SetActive(false);
      MaskBtn.gameObject.SetActive(false);
      isOver = false;
      //1 显示左边图片 -1 显示英雄头像
      if (TitScale == 1)
      {
         m_Item.ItemObj.SetActive(true);
         m_Item.ItemSpr.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(TitleImg);
         m_TextBg.transform.localScale = Vector3.one;
      }
      else if (TitScale == -1)
      {
         m_HeroItem.gameObject.SetActive(true);
         m_HeroItem.Icon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(TitleImg);
         // Mirrors the text background for the portrait layout; the item layout puts the scale
         // back to normal.
         m_TextBg.transform.localScale = new Vector3(-1, 1, 1);
      }


      SeparateText(TalkText);
      allText = TalkText;
    }

   void Update()
   {
    
        // Advances by the fixed step each frame, not by the real frame time. A character is added
        // when the running time falls within 0.02 of a multiple of textTime. If textTime is zero
        // the remainder is NaN and nothing is ever added.
        time += Time.fixedDeltaTime;
        if (time % textTime <=0.02f)
        {
          if (textNum >= lstText.Count)
          {
            m_NextBtn.gameObject.SetActive(true);
            isCanNxet = true;
            isOver = true;
            return;
          }
          // Checked after the end test, so after a skip Update still keeps the next button shown
          // but adds nothing to the full text.
          if (isShopAll)
              return;
          m_Text.text += lstText[textNum];
          textNum++;
          
        }
   }

   void SeparateText(string Text)
    {
      // Text must be a valid composite format string, because string.Format throws on a stray
      // brace.
      Text = string.Format(Text, RoleData.m_sRoleName);
      lstText.Clear();
      foreach (char a in Text)
        lstText.Add(a.ToString());
        
    }
   bool isShopAll = false;
   public void ClickTextBg(GameObject go)
   {
      isShopAll = true;
      m_Text.text = string.Format(allText, RoleData.m_sRoleName);
      isCanNxet = true;
      m_NextBtn.gameObject.SetActive(true);
      isOver = true;
   }
   void ClickNextBtn(GameObject go)
   {
      FightPromptMainPanel.GetInst().ClickNextBtn();
      m_NextBtn.gameObject.SetActive(false);
      MaskBtn.gameObject.SetActive(true);
   }

 
   [System.Serializable]
   public class Item
   {
      public GameObject ItemObj;
      public Image ItemSpr;
      public Text LevelLabel;
      public Text Name;
   }
}
