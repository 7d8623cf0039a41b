/*
 * Result screen shown after a tower battle. ShowInfo picks one of four animations from the win and
 * game-over flags, fills the reward slots from ZoneData.m_TowerAwardArr and hides them all. It
 * then starts a repeating ShowItemFun that reveals them one at a time before showing the war
 * button. The war handler retries the fight, advances to the next pass, or leaves the scene,
 * depending on the flags stored by ShowInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TowerCompletePanel : MonoBehaviour 
{
    public static TowerCompletePanel inst;

    public GameObject m_WarBtn;
    public GameObject m_BackBtn;
    public SweepItem[] m_FallItem;
    public GameObject m_BtnCon;
    public GameObject m_DownItemCon;

    public GameObject m_HeroSuccessAni;
    public GameObject m_HeroFailAni;
    public GameObject m_TowerSuccessAni;
    public GameObject m_TowerFailAni;
    public GameObject m_EffectCamera;

    public bool m_bGameOver;
    public bool m_bWin;

    private int m_ItemCount = 0;

    public static TowerCompletePanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;
        // The panel and all four animations start hidden, so only ShowInfo makes them visible.
        gameObject.SetActive(false);
        m_HeroSuccessAni.SetActive(false);
        m_HeroFailAni.SetActive(false);
        m_TowerSuccessAni.SetActive(false);
        m_TowerFailAni.SetActive(false);

        BaseData.SetCamSize(m_EffectCamera);

        m_BackBtn.SetActive(false);
    }

    void ReSetAniFun()
    {

        m_HeroSuccessAni.SetActive(false);
        m_HeroFailAni.SetActive(false);
        m_TowerSuccessAni.SetActive(false);
        m_TowerFailAni.SetActive(false);
    }

	public void ShowInfo (bool bWin, bool bGameOver) 
    {
        gameObject.SetActive(true);

        m_WarBtn.SetActive(false);
  
        ReSetAniFun();

        m_bGameOver = bGameOver;
        m_bWin = bWin;

        // Win with game over plays the tower success animation, and a win without it plays the
        // hero success animation. Losses pick the matching fail animation the same way.
        if (bWin)
        {
            if (bGameOver)
            {
                m_TowerSuccessAni.SetActive(true);
            }
            else
            {
                m_HeroSuccessAni.SetActive(true);
            }
        }
        else
        {
            if (bGameOver)
            {
                m_TowerFailAni.SetActive(true);
            }
            else
            {
                m_HeroFailAni.SetActive(true);
            }
        }

        for (int i = 0; i < m_FallItem.Length; i++)
        {
            SweepItem view = m_FallItem[i];
            // Only slots with a matching award get new data, but every slot is hidden until
            // ShowItemFun reveals it.
            if (i < ZoneData.m_TowerAwardArr.Count)
            {
                ItemInfo info = ZoneData.m_TowerAwardArr[i];
                view.SetInfo(info.iListID, info.sIcon, info.iQuality, info.iNewNum, info.iFormatIndex, false);
            }
            view.gameObject.SetActive(false);
        }


        if (bGameOver)
        {
            BattleUIManger.GetInst().ShowPanel(false);
        }

        m_ItemCount = 0;

        // The first tick comes after 1.22 seconds and the rest every 0.04 seconds; m_ItemCount
        // must be zeroed first so revealing starts at slot 0.
        InvokeRepeating("ShowItemFun", 1.22f, 0.04f);
	}

    IEnumerator ShowAutoFightNext(int iTime,Callback callBack)
    {
        yield return new WaitForSeconds(0.5f);
        callBack();
    }



    delegate void Callback();

    void ShowItemFun()
    {
        int nCount = ZoneData.m_TowerAwardArr.Count;

        // With three awards, ticks 0 to 2 reveal slots 0 to 2, tick 3 shows the war button and
        // tick 4 cancels the repetition.
        if (m_ItemCount < nCount)
        {
            m_FallItem[m_ItemCount].gameObject.SetActive(true);
        }
        else if (m_ItemCount == nCount)
        {
            ShowBtn();
        }
        else if (m_ItemCount > nCount)
        {
            CancelInvoke("ShowItemFun");
        }

        m_ItemCount++;
    }

    void ShowBtn()
    {
        m_WarBtn.SetActive(true);
    }

    void OnReWarFun(GameObject obj)
    {
        
        AudioHelper.GetInst().PlayEffect(18, 1f);
        SceneInit.m_ReWarState = true;
        OnBackFun();
    }

    void OnWarFun(GameObject obj)
    {
        // 关闭金币施放音效
        AudioManagerLogic.GetInst().StopSound(AudioManagerLogic.SoundType.NORMAL_EFFECT, false, false, new int[] { 55 });

        AudioHelper.GetInst().PlayEffect(18, 1f);

        // Game over with a loss leaves the scene, game over with a win goes to the next pass, and
        // any result without game over replays the fight.
        if (m_bGameOver && !m_bWin)
        {
            OnBackFun();
            return;
        }

        if (m_bGameOver && m_bWin)
        {
            NextPass();
        }
        else
        {
            AgianFightGame();
        }

    }

    void AgianFightGame()
    {
        gameObject.SetActive(false);

        SceneInit.GetInst().AgainStartFightGame();
    }

    void OnBackFun()
    {
        // Stops any reveal still running before the panel hides and the scene exits.
        CancelInvoke();
        gameObject.SetActive(false);

        // Set before exiting so that the main scene loader knows to show the tower.
        MainSceneLoader.IsShowTower = true;
        MainController.ExitScene();
    }


    void NextPass()
    {
        CancelInvoke();

        // The pre-increment passes the new pass id, so the tower hero info is set for the next
        // pass before the FTG scene reloads.
        BattleTowerPanel.SetTowerHeroInfo(++SceneInit.m_PassId);

        gameObject.SetActive(false);

        MainController.ClearSceneData();

        LoadingScene.LoadInstanceScene(EnumSceneKind.FTG);
    }
}
