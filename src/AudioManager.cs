/*
 * Plays sounds directly through Unity AudioSource components. PlayEffectSound loads a named clip
 * from Resources onto a given object, and PlaySound plays a clip on a temporary object.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    private static AudioManager Inistance = null;

    public static AudioManager GetInstance()
    {
        Inistance = new AudioManager();
        return Inistance;
    }

    public void PlayEffectSound(GameObject obj, string name)
    {
        AudioClip cuEffect = Resources.Load("Sound/" + name) as AudioClip;
        // An AudioSource is added on first use, so any GameObject can be passed in.
        if (!obj.GetComponent<AudioSource>())
        {
            obj.AddComponent<AudioSource>();
        }
        // A request is dropped while the object's source is still playing; it does not interrupt.
        if (obj.GetComponent<AudioSource>().isPlaying)
        {
            return;
        }
        obj.GetComponent<AudioSource>().clip = cuEffect;
        obj.GetComponent<AudioSource>().volume = 1;
        obj.GetComponent<AudioSource>().Play();
    }

    public void PlaySound(AudioClip clip)
    {
        GameObject obj = new GameObject();
        obj.AddComponent<AudioSource>();
        obj.GetComponent<AudioSource>().clip = clip;
        obj.GetComponent<AudioSource>().volume = 1;
        obj.GetComponent<AudioSource>().Play();
        // The temporary object lives as long as the clip; a null clip gives a zero delay.
        Destroy(obj, clip != null ? clip.length : 0f);
    }

}
