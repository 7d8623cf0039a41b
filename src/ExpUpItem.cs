/*
 * Shows a hero's star level on an item and tracks spawned copies of UpEffect. Setting Info copies
 * the hero's city, quality, star level and experience into fields and reads the hero level cap for
 * the role's level from config. AddRange walks experience through successive level thresholds to
 * find the level reached and the leftover. ShowEffect spawns effects that ClearEffect later
 * destroys, and ClearEffect also clears isUp.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.Collections;
using Assets.Code.UI.Common;

public class ExpUpItem : MonoBehaviour
{
    public enum Result
    {
        Fail,
        CanUse,
        CanNotUse,
    }
    public GameObject Rect;
    public GameObject Shadow;
    public GameObject UpEffect;

    public Transform TopLeft;
    public Transform BottomRight;

    public GameObject[] Stars;

    public int HeroLevelLimit;

    HeroInfo info;
    int quality;
    bool isLimited = false;//是否到上限
    int u_Count;
    int[] iCity;       //国家ID
    int iStar;         //levelID
    public bool isUp;
    float surExp;    //剩下的经验

    List<GameObject> Effects = new List<GameObject>();

    Queue<float> previousExp = new Queue<float>();


    public HeroInfo Info
    {
        get
        {
            return info;
        }
        // The value must be non-null, since its fields are read at once; u_Count resets to 0 for
        // each new hero.
        set
        {
            info = value;
            u_Count = 0;
            City = info.iCity;
            Quality = info.iQuality;
            Star = info.iStarLevel;
            surExp = info.fExp;
            HeroLevelLimit = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "HeroLvLimit"));
        }
    }

    public int Quality
    {
        get
        {
            return quality;
        }
        set
        {
            quality = value;
        }
    }
    public int[] City
    {
        get
        {
            return iCity;
        }
        set
        {
            iCity = value;
        }
    }
    /// <summary>
    /// 停留等级,显示不同的星星
    /// </summary>
    public int Star
    {
        get
        {
            return iStar;
        }
        // Only the star at position value is active, so 0 or an out-of-range value hides them all.
        set
        {
            iStar = value;
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].gameObject.SetActive(((i + 1) == value));
            }
        }
    }

    #region 撒经验效果


    public void ShowEffect()
    {
        GameObject ef = GameObject.Instantiate(UpEffect) as GameObject;


        // Turns on the use panel's effect camera; each copy is placed at (-2, 15) under this
        // object and kept in Effects for ClearEffect.
        BagPanel.GetInst().UseRect.EffectCamera.gameObject.SetActive(true);
        ef.transform.SetParent(gameObject.transform);
        ef.transform.localScale = Vector3.one;
        ef.transform.localPosition = new Vector3(-2, 15, 0);

        Effects.Add(ef);
    }

    public Result AddExp(float Exp, bool isLongPress)
    {

        // While isUp is set, the call returns Fail; otherwise it returns CanUse.
        if (isUp)
        {
            return Result.Fail;
        }

        bool isCanUse = true;


        return isCanUse ? Result.CanUse : Result.CanNotUse;
    }


    void ProcessEffect(int ToLv, float ToExp, bool isLongPress)
    {
    }

    /// <summary>
    /// Recurses once per threshold crossed. With HeroLimitExp 100 at level 3 and 200 at level 4,
    /// Exp 250 from level 3 drops to 150 at level 4, stops there and returns "4,150". A threshold
    /// of 0 stops without touching surExp. Each outer call re-reads the level and leftover from the
    /// inner call's result string.
    /// </summary>
    public string AddRange(float Exp, int Level)
    {
        float lvExp = HeroData.HeroLimitExp(Level);

        if (lvExp != 0)
        {
            if (Exp >= lvExp)
            {
                Exp -= lvExp;
                Level++;


                string[] destring = AddRange(Exp, Level).Split(',');


                Level = int.Parse(destring[0]);
                surExp = int.Parse(destring[1]);
            }
            else
            {
                surExp = Exp;
            }
        }


        return string.Format("{0},{1}", Level, surExp);
    }

    #endregion

    public void ClearEffect()
    {
        isUp = false;
        for (int i = 0; i < Effects.Count; i++)
        {
            GameObject.Destroy(Effects[i], 0.001f);
        }
        Effects.Clear();
    }

}
