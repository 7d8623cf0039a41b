/*
 * Mirrors this component's enabled state onto _Audio, but activates it only while CSAudioMgr's
 * effect switch is on.
 */
using UnityEngine;

namespace Assets.Code.Sound
{
    class SCR_AudioPlay : MonoBehaviour
    {

        public GameObject _Audio;

        void OnEnable()
        {
            if (CSAudioMgr.f_bAudioEffectSwitch)
            {
                _Audio.SetActive(true);
            }
        }
        void OnDisable()
        {
            _Audio.SetActive(false);
        }

    }
}
