/*
 * Receives the logo animation's callbacks. StartWaiting hands off to LoginPanel once and removes
 * the Animator after 3 s; the effect methods play their sounds only when voice is on.
 */
using Assets.Code.SaveData;
using System;
using UnityEngine;
public class LogoAniBtn : MonoBehaviour
{
	public Animator _animator;
	private bool bWaiting;
	public void StartWaiting()
	{
		// bWaiting stops repeated calls from restarting the loading.
		bool flag = !this.bWaiting;
		if (flag)
		{
			UnityEngine.Object.Destroy(this._animator, 3f);
			LoginPanel.GetInst().StartWaiting();
			this.bWaiting = true;
		}
	}

	public void PlayBladeEffect()
	{
		bool isVoiceOn = AudioHelper.isVoiceOn;
		if (isVoiceOn)
		{
			AudioManagerLogic.GetInst().PlayEffectSound(60, "Sound/System/BladeLight", "BladeLight", 0f, null, -1, 1f, false, false, 0f, 1f);
		}
	}
	public void PlayLogoEffect()
	{
		bool isVoiceOn = AudioHelper.isVoiceOn;
		if (isVoiceOn)
		{
			AudioManagerLogic.GetInst().PlayEffectSound(61, "Sound/System/LogoEffect", "LogoEffect", 0f, null, -1, 1f, false, false, 0f, 1f);
		}
	}
}
