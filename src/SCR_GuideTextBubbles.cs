/*
 * Shows a pooled guide speech bubble for a configured talk id, places it near a world transform
 * and types its text out one character at a time. ShowTextBubbles reads the config row, may pause
 * time, resets the pooled component, positions it and schedules its return to the pool after three
 * seconds. A static list tracks shown bubbles, so the timed close and CloseAllBubbles return a
 * bubble only while it is still listed.
 */
using System.Collections.Generic;
using Assets.Code.Load;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 引导气泡
/// </summary>
internal class SCR_GuideTextBubbles:MonoBehaviour
{
    public Image _Icon;  //气泡图标
    public Text _Text;   //气泡文字
    private int iCurNum = 0;
    private Transform m_tf;

    private float m_fTime = 0;

    private string m_sImagePath;
    private List<string> m_lstText = new List<string>();

    private static List<GameObject> ms_lstGuideTextBubbles = new List<GameObject>();

    /// <summary>
    /// Loaded on first use and shared by every bubble.
    /// </summary>
    private static ConfigTable ms_GuideTextBubblesCfg = null;
    public static void ShowTextBubbles(int iTaldId,Transform tf, Enum_EntitySide Side)
    {
        if (ms_GuideTextBubblesCfg == null)
        {
            ms_GuideTextBubblesCfg = ConfigData.GetValue("GuideTextBubbles_Client");
        }
        string sName = "PRE_GuideDialogue";
        string sPath = CSObjectPathData.GetObjectPath(sName);
        GameObject NewObj = SCR_GameObjectPool.f_pUIGuideDialoguePool.Get(sName, sPath) as GameObject;
        SCR_GuideTextBubbles Obj = NewObj.GetComponent<SCR_GuideTextBubbles>(); ;

        //TalkText 说话内容
        string content = ms_GuideTextBubblesCfg.GetValue(iTaldId.ToString(), "TalkText");

        //是否暂停游戏
        string sIsPause = ms_GuideTextBubblesCfg.GetValue(iTaldId.ToString(), "IsPause");
        bool IsPause = sIsPause == "1" ? true : false;
        if (IsPause && content != string.Empty)
        {
            //暂停游戏
            CSTimeScaleMgr.f_instance.IsPauseTime(true);
        }

        // Pooled objects keep fields from earlier use, so the typing state and text are reset
        // before the early return.
        Obj.m_tf = tf;
        Obj.iCurNum = 0;
        Obj.m_fTime = 0;
        Obj._Text.text = string.Empty;
        Obj.m_lstText.Clear();
        
        // With empty text, the game is not paused and the bubble goes straight back to the pool.
        if (content == string.Empty)
        {
            SCR_GameObjectPool.f_pUIGuideDialoguePool.ReturnGo(NewObj, 0);
            return;
        }

        Obj.m_sImagePath = ms_GuideTextBubblesCfg.GetValue(iTaldId.ToString(), "TitleImg");

        //气泡文字记录
        for (int i = 0; i < content.Length; i++)
        {
            Obj.m_lstText.Add(content[i].ToString());
        }

        //设置位置 开始显示 开始计时
        Obj.ShowGuideTextBubbles(tf);
        ms_lstGuideTextBubbles.Add(NewObj);

        //3秒后关闭此气泡
        Obj.CloseTextBubbles();

        //重叠特效
        if (Side == Enum_EntitySide.Mine)
        {
            if (int.Parse(ms_GuideTextBubblesCfg.GetValue(iTaldId.ToString(), "IsShowBtnEffect")) == 1)
            {
                SceneButton.f_instance.ShowBtnAniByHeroId(int.Parse(ms_GuideTextBubblesCfg.GetValue(iTaldId.ToString(), "HeroId")), true);
            }
        }

    }

    /// <summary>
    /// 关闭气泡
    /// </summary>
    void CloseTextBubbles()
    {
        Invoke("CloseBubbles", 3.0f);
    }

    void CloseBubbles()
    {
        // This check stops a bubble that CloseAllBubbles already returned from being returned
        // again when the timer fires.
        if (ms_lstGuideTextBubbles.Contains(gameObject))
        {
            SCR_GameObjectPool.f_pUIGuideDialoguePool.ReturnGo(gameObject, 0);
            ms_lstGuideTextBubbles.Remove(gameObject);
        }
    }

    public static void CloseAllBubbles()
    {
        // Going backwards keeps each index valid while entries are removed.
        for (int i = ms_lstGuideTextBubbles.Count - 1; i >= 0; i--)
        {
            SCR_GameObjectPool.f_pUIGuideDialoguePool.ReturnGo(ms_lstGuideTextBubbles[i], 0);
            ms_lstGuideTextBubbles.Remove(ms_lstGuideTextBubbles[i]);
        }
    }

    

    private void ShowGuideTextBubbles(Transform tf)
    {
        SetTextBubblesPos(gameObject, tf,m_sImagePath);
    }

    /// <summary>
    /// Maps the target's world position through the main camera to screen space, then through the
    /// UI camera at the canvas plane distance into canvas-local coordinates, clamped to x in [-590,
    /// 290] and y in [-350, 220].
    /// </summary>
    private static void SetTextBubblesPos(GameObject obj, Transform tf,string sImagePath)
    {
        //摄像机
        Camera mCamera = Camera.main != null ? Camera.main : Camera.current;
        //获取3D屏幕坐标
        Vector3 v3ScreenPos = Camera.main.WorldToScreenPoint(tf.position);
        //转2D屏幕坐标
        v3ScreenPos = new Vector3(v3ScreenPos.x, v3ScreenPos.y, BattleUIManger.GetInst()._Canves.planeDistance);
        //转世界坐标
        Vector3 v3WorldPos = BattleUIManger.GetInst()._Camera.ScreenToWorldPoint(v3ScreenPos);
        //转画布坐标
        Vector3 v3CanvasPos = BattleUIManger.GetInst()._Canves.transform.worldToLocalMatrix.MultiplyPoint(v3WorldPos);
        //限制画布坐标
        if (v3CanvasPos.x < -590) v3CanvasPos.x = -590;
        if (v3CanvasPos.x > 290) v3CanvasPos.x = 290;
        if (v3CanvasPos.y < -350) v3CanvasPos.y = -350;
        if (v3CanvasPos.y > 220) v3CanvasPos.y = 220;
        //设置坐标
        obj.GetComponent<RectTransform>().anchoredPosition = v3CanvasPos;
        obj.GetComponent<RectTransform>().localScale = Vector3.one;

        //文字 图片
        obj.GetComponent<SCR_GuideTextBubbles>()._Text.text = string.Empty;
        obj.GetComponent<SCR_GuideTextBubbles>()._Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(sImagePath);
    }

    void Update()
    {
        //是否完成
        if (m_fTime >= m_lstText.Count)
        {
            return;
        }

        // Adds at most one character for each whole step of m_fTime; iCurNum counts the characters
        // shown so far.
        if ((int)m_fTime >= iCurNum)
        {
            iCurNum += 1;
            _Text.text += m_lstText[(int)m_fTime];

            if (m_lstText[(int)m_fTime]==" ")
            {
                int a = 1;
                while ((int)m_fTime+a<m_lstText.Count&&m_lstText[(int)m_fTime+a] !=" ")
                {
                    a++;
                }

                // a is the distance to the next space, which is the coming word plus one; b is the
                // number of full 24-character lines so far. Example: iCurNum 20 and a five-letter
                // next word give a 6 and b 0, and 26 >= 24, so the line breaks before that word.
                int b = iCurNum/24;
                if ((iCurNum+a-b*24)>=(24))
	            {
		            _Text.text += "\n";
	            }
            }
        }

        // Steps by fixedDeltaTime on each frame, whatever the frame's length; with fixedDeltaTime
        // 0.02 that is 0.5, so one character every two frames.
        m_fTime += (Time.fixedDeltaTime * 25);
    }
}
