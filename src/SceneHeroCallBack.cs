/*
 * Advances a hero Animator's integer State parameter from 1 to 2 and from 3 to 0, and sets a
 * second animator's State to 1.
 */
using Assets.Code.Tool.Tick;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SceneHeroCallBack : MonoBehaviour
{
    public Animator CatchObjAnimator;
    private Animator _heroAnimator;

    private void Awake()
    {
        this._heroAnimator = base.GetComponent<Animator>();
    }

    /// <summary>
    /// Because the current value is checked first, a call made in any other state changes nothing.
    /// </summary>
    public void SetAnimatorLoop()
    {
        if (this._heroAnimator.GetInteger("State") == 1)
        {
            this._heroAnimator.SetInteger("State", 2);
        }
    }

    public void SetBackAnimatorLoop()
    {
        if (this._heroAnimator.GetInteger("State") == 3)
        {
            this._heroAnimator.SetInteger("State", 0);
        }
    }

    public void SetCatchObjectShow()
    {
        this.CatchObjAnimator.SetInteger("State", 1);
    }

    public void SetOfficialsShow()
    {
    }
}
