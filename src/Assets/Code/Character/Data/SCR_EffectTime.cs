/*
 * Unity component holding one public float effect time that other code can set and read.
 */
using UnityEngine;

namespace Assets.Code.Character.Data
{
	internal class SCR_EffectTime : MonoBehaviour
	{
		public float m_fEffectTime;
	}
}
