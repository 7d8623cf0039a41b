/*
 * Re-parents a given object under the hero list scene's hero root. It zeroes the local position
 * and rotation and sets the scale to one, so the object sits exactly at the parent's origin.
 */
using GameLogic;

using System.Collections.Generic;

using UnityEngine;

namespace Assets.Code.UI.Main
{
    class SCR_SceneHeroMgr : MonoBehaviour
    {
        public List<GameObject> _lstGameObject = new List<GameObject>();

        public static void CallBack(GameObject go)
        {
            go.transform.SetParent(MainHeroListScene.f_instance._goSceneHero.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }
}
