/*
 * Shows or removes a guide highlight effect on a UI object. ShowGuide adds this component if
 * needed and stores the on/off flag, which IsEffectMove then reads. When the flag is on,
 * IsEffectMove creates a prefab chosen by GuideType under the object, optionally re-parents it,
 * and activates it. When the flag is off, it destroys the effect. While an effect exists, turning
 * it on again keeps the first one.
 */
using UnityEngine;

using Assets.Code.Framework;

internal class SCR_GuideUIEffect : MonoBehaviour
{
    private GameObject _objEffect;
    private GameObject m_objFinger;
    private GameObject _objBg;
    private float fWidth;
    private float fHight;

    public float _fSpeed = 15.0f;

    /// <summary>
    /// Only the first entry is read, as the creation position for the eGT_Box effect.
    /// </summary>
    Vector2[] m_vecMovePos = new Vector2[4];
    float[] m_arrSpeed = new float[4];

    private bool m_bIsMove = false;
    float m_fTime = 0;
    int m_iNum = 0;
    private bool m_bflag = false;

    /// <summary>
    /// 引导ui的效果
    /// </summary>
    /// <param name="obj">调用该界面的该gameobject</param>
    /// <param name="bflag">效果是开还是关</param>
    /// <param name="bIsShowShouzhi">是否有手指</param>
    public static void ShowGuide(GameObject obj, bool bflag = false, bool bIsShowShouzhi = true,GuideType eGuideType = GuideType.eGT_Normal,GameObject parent=null , GameObject endParent=null)
    {
        if (obj == null)
            return;
        SCR_GuideUIEffect tempobj = obj.GetComponent<SCR_GuideUIEffect>();
        if (tempobj == null)
        {
            tempobj = obj.AddComponent<SCR_GuideUIEffect>();
        }
        // Must be set before IsEffectMove, which decides on the stored flag rather than on a
        // parameter.
        tempobj.m_bflag = bflag;
        tempobj.IsEffectMove(bIsShowShouzhi, eGuideType, parent, endParent);
    }

    private void IsEffectMove(bool bIsShowShouzhi,GuideType eGuideType, GameObject parent, GameObject endParent)
    {
		if (m_bflag == true)
        {
			// A second call with the flag on does nothing while an effect exists, even if the
			// guide type or parent differ.
			if (_objEffect == null) {
				switch (eGuideType) {
				case GuideType.eGT_Normal:
				    _objEffect = Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject("PRE_zhiyin", Vector2.zero, gameObject.transform);
					_objEffect.transform.localPosition = new Vector3 (0, 0, -20);
					break;
				case GuideType.eGT_Circle:
				    _objEffect = Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject ("PRE_Zhiyin_Baoxiang", Vector3.zero, gameObject.transform);
					_objEffect.transform.localPosition = Vector3.zero;
					break;
				case GuideType.eGT_Rectangle:
				    _objEffect = Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject ("PRE_Zhiyin_zhengshou", Vector3.zero, gameObject.transform);
					_objEffect.transform.localPosition = Vector3.zero;
					break;
				case GuideType.eGT_Box:
				    // Picks the prefab name by language; the position passed at creation is then
				    // overridden by the local position (0, 2.5, 0).
				    _objEffect = Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject ((SCR_GameMain.f_eLanguage == Language.EN) ? "FX_En" : "FX", new Vector3(m_vecMovePos[0].x, m_vecMovePos[0].y), gameObject.transform);
				    _objEffect.transform.localPosition = new Vector3(0, 2.5f, 0);
					break;
				}
				// SetParent without a second argument keeps the effect's world position while
				// moving it under the given parent.
				if (parent != null) {
					_objEffect.transform.SetParent (parent.transform);
				}
				_objEffect.SetActive(true);
            }
        }
        else
        {
            // Clearing the reference lets a later call with the flag on create a fresh effect.
            if (_objEffect != null)
            {
                _objEffect.SetActive(false);
                Destroy(_objEffect);
                _objEffect = null;
            }
        }
    }
}
