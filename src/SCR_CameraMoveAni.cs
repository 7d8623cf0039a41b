/*
 * Resets two static scene flags on Start, including the battle-started flag that BloodProgress
 * checks, and notifies SceneButton when the camera move ends.
 */
using Assets.Code.Army;
using Assets.Code.Sound;
using System.Runtime.CompilerServices;
using UnityEngine;

internal class SCR_CameraMoveAni : MonoBehaviour
{
    public static bool m_bIsBeginBattle;
    public static bool m_bIsShowFetterNum = true;

    private void Start()
    {
        m_bIsBeginBattle = false;
        m_bIsShowFetterNum = true;
    }

    public void MoveEnd()
    {
        SceneButton.f_instance.ShowStartAni();
    }
}
