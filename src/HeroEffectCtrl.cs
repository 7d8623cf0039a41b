/*
 * Registers a singleton in Start and sizes its effect camera. EffectController turns an effect
 * off, then sets it to the requested state; when showing, it also turns on the effect camera and
 * moves the effect to the given local position.
 */
using UnityEngine;

public class HeroEffectCtrl :  MonoBehaviour
{
    public Camera EffectCamera;
    public GameObject Sjmb;
    public GameObject RenmingEf;
    public GameObject Jndfk;

    private static HeroEffectCtrl _inst;

    public static HeroEffectCtrl GetInst()
    {
        return _inst;
    }

    void Start()
    {
        _inst = this;
        BaseData.SetCamSize(EffectCamera);
    }

    public void EffectController(GameObject Effect, Vector3 vect, bool IsShow = true)
    {
        // Turning the effect off first means a show request always disables and re-enables it,
        // even when it was already active.
        Effect.gameObject.SetActive(false);
        Effect.gameObject.SetActive(IsShow);
        if (IsShow)
        {
            EffectCamera.gameObject.SetActive(true);
            Effect.gameObject.transform.localPosition = vect;
        }
    }
}
