/*
 * Fades the AudioSource on its own object. FromChangeAudio waits, lowers the volume to zero, then
 * starts a new background track at volume zero and asks CSAudioMgr.ChangeBgAudioTo to fade it up.
 * Each fade step starts a fresh coroutine for the next frame.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Code.Sound
{
    class SCR_ChangeAudioByTime : MonoBehaviour
    {
        /// <summary>
        /// Set when a fade starts and cleared after the first delay, so only the first step of a
        /// chain waits.
        /// </summary>
        private bool m_bIsBeginChange = false;

        #region 背景音过渡
        public void FromChangeAudio(int iNewId, float delayed, float fFromTime, float fToTime)
        {
            m_bIsBeginChange = true;
            AudioSource AS;
            AS = gameObject.GetComponent<AudioSource>();
            StartCoroutine(ChangeAudioVolume(AS, iNewId, delayed, fFromTime, fToTime));
        }

        public void ChangeAudioTo(float fToTime)
        {
            m_bIsBeginChange = true;
            AudioSource AS;
            AS = gameObject.GetComponent<AudioSource>();
            StartCoroutine(ChangeToAudio(AS, fToTime));
        }

        IEnumerator ChangeAudioVolume(AudioSource AS, int iNewId, float delayed, float fFromTime, float fToTime)//From
        {
            if (m_bIsBeginChange == true)
            {
                // The first step waits delayed seconds before the fade begins.
                yield return new WaitForSeconds(delayed);
                m_bIsBeginChange = false;
            }
            yield return new WaitForEndOfFrame();
            // Volume falls by frame time over fFromTime: with fFromTime 2 at 60 fps it drops about
            // 0.0083 per frame, reaching 0 from full in about two seconds.
            AS.volume -= Time.deltaTime / fFromTime;
            if (AS.volume > 0) StartCoroutine(ChangeAudioVolume(AS, iNewId, delayed, fFromTime, fToTime));
            //原音变小
            else
            {
                CSAudioMgr.PlayBGAudio(iNewId, 0.0f);
                CSAudioMgr.ChangeBgAudioTo(fToTime);
                // Ends the remaining coroutines on this component once the switch to the new track
                // has been requested.
                StopAllCoroutines();
            }
        }

        IEnumerator ChangeToAudio(AudioSource AS, float fToTime)
        {

            yield return new WaitForEndOfFrame();
            // Rises by frame time over fToTime until the volume reaches 1, the same pacing as the
            // fade-out.
            AS.volume += Time.deltaTime / fToTime;
            if (AS.volume < 1) StartCoroutine(ChangeToAudio(AS, fToTime));//新音变大
            else StopAllCoroutines();

        }
        #endregion
    }
}
