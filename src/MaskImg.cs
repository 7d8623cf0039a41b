/*
 * Creates the common mask prefab as a child of a given object, cancels the parent's offset and
 * optionally wires a click handler, through a lazily created singleton.
 */
using Assets.Code.UI.Common;
using UnityEngine;
using UnityEngine.UI;

public class MaskImg
{
    public static MaskImg ms_instance;
    public static MaskImg f_instance { get { if (ms_instance == null) ms_instance = new MaskImg(); return ms_instance; } }

    public GameObject AddMask(GameObject obj, EventTriggerListener.VoidDelegate func = null)
    {
        GameObject goTmp = Assets.Code.Load.CSPrefabMgr.f_instance.CreateGameObject("PRE_CommonVagueMask");
        goTmp.transform.SetParent(obj.transform);
        // Negating the parent's local offset puts the mask at the origin of the parent's own
        // space; a parent at (100, 50) gives (-100, -50).
        goTmp.transform.localPosition = new Vector3(-obj.transform.localPosition.x, -obj.transform.localPosition.y, 0);
        goTmp.transform.localScale = Vector3.one;
        if (func != null)
        {
            EventTriggerListener.Get(goTmp).onClick = func;
        }
        return goTmp;
    }

}
