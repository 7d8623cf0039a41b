/*
 * Drops gem boxes where a non-player unit dies, drawing on the shared SceneInit.m_BoxCount budget.
 * Each box is a pooled world object flown to a random nearby spot by a coroutine. After a
 * two-second pause, a UI box is placed at the matching screen position and the world box is
 * destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Army;


public class CreateChests : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before the component wakes or
    /// after it is destroyed.
    /// </summary>
    private static CreateChests _Inst = null;
    public AddChestBoxUICallBack AddchestCallBack;
    public Vector3 m_VgemBoxPos;//宝箱抛出去后最终的位置
    private int m_iGemBoxNum = 0;//宝箱数量
    private Vector3 BoxPoint = new Vector3(0,0,0);
    #region 构造方法
    public static CreateChests GetInst()
    {
        return _Inst;
    }
    #endregion
    #region 继承方法

    void Awake()
    {
        _Inst = this;
    }

    void OnDestroy()
    {
        _Inst = null;
    }

    #endregion

    #region 函数
    /// <summary>
    /// 创建宝箱 有几个
    /// </summary>
    public void CreateBox(Enum_EntitySide side,Vector3 InitPoint)
    {      
        if (side== Enum_EntitySide.Mine)
        {

            return;
        }
        int num;
        // When only one enemy hero is still alive, meaning this is the last one, all remaining
        // boxes drop so the budget is used up.
        if (SceneInit.GetInst().GetEnemyHeroDeadNum() == SceneInit.GetInst().GetEnemyHeroMaxNum() - 1)
        {
            num = SceneInit.m_BoxCount;
        }
        else
        {
            // The int overload excludes the upper bound, so with m_BoxCount 3 this yields 0 to 3
            // boxes.
            num = UnityEngine.Random.Range(0, SceneInit.m_BoxCount + 1);
        }
        
        for (int i = 0; i< num;i++)
        {
            GameObject gemBox = PoolHandler.GetInst().GetGemBox(false);
            gemBox.transform.position = InitPoint;
            // One of 24 headings 15 degrees apart, and a distance from Range(3,15)/10, which gives
            // 0.3 to 1.4 units.
            Vector3 target = InitPoint + Quaternion.Euler(0,UnityEngine.Random.Range(0,24) * (360/24),0) * Vector3.forward * (UnityEngine.Random.Range(3, 15)/10f);
            StartCoroutine(BoxMove(gemBox.transform,target));
            
        }
        // Spent boxes come out of the shared budget so later deaths can drop only what is left.
        SceneInit.m_BoxCount -= num;
    }

    IEnumerator BoxMove(Transform objtran,Vector3 targetPos)
    {
        bool isMove = true;
        while (isMove)
		{
			objtran.LookAt(targetPos);
			// The tilt grows with distance to the target, reaching 80 beyond 3 units, and is
			// clamped to 58 degrees.
			float angle = Mathf.Min(1, Vector3.Distance(objtran.position, targetPos) / 3) * 80;
			objtran.rotation = objtran.rotation * Quaternion.Euler(Mathf.Clamp(-angle, -58, 58), 0, 0);
			float currentDist = Vector3.Distance(objtran.position, targetPos);
			// The box moves 5 units per second, capped at the remaining distance so it does not
			// overshoot.
			objtran.Translate(Vector3.forward * Mathf.Min(5 * Time.deltaTime, currentDist));
            if (currentDist < 0.1f)
            {
                isMove = false;

                objtran.localRotation = Quaternion.Euler(new Vector3(40f, 0f, 0f));
                yield return new WaitForSeconds(2);

                GameObject gemBox = PoolHandler.GetInst().GetGemBox(true);
                gemBox.transform.SetParent(this.transform);
                gemBox.transform.localRotation = Quaternion.identity;
                gemBox.transform.localScale = Vector3.one;
                // Maps the box's position through the main camera to the screen and then into
                // UI-camera world space; z is zeroed for the UI plane.
                Vector3 pos = MainController.Main_Camera.WorldToScreenPoint(objtran.transform.localPosition);
                pos = MainController.f_instance.UI_Camera.ScreenToWorldPoint(pos);
                gemBox.transform.position = new Vector3(pos.x,pos.y, 0);

                GameObject.Destroy(objtran.gameObject);
            }
            yield return null;
        }

    }


    void AddGemBox(GameObject GemBox)
    {
        Destroy(GemBox);
        // The running count is passed to the callback after each add.
        m_iGemBoxNum++;

        if (AddchestCallBack != null)
        {
            AddchestCallBack(m_iGemBoxNum);
        }
    }


    #endregion
}
