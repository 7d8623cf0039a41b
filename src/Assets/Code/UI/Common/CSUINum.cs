/*
 * Places a pooled floating number or label over a world object on the battle canvas.
 * ShowUIDamageNum picks an upward offset, a prefab key and a lifetime from the damage type, then
 * takes an instance from the UI damage pool. It writes the text and color into the instance's Text
 * child and converts the world point into canvas-local coordinates, using the scene camera and
 * then the battle UI camera. Finally it hands the object back to the pool with that lifetime,
 * unless the lifetime is the 999 marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Load;


namespace Assets.Code.UI.Common
{
    class CSUINum
    {
        private CSUINum()
        {
        }

        private static CSUINum ms_instance;
        public static CSUINum f_instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new CSUINum();
                }
                return ms_instance;
            }
        }


        public GameObject ShowUIDamageNum(DamageNumType eDamageNumType, Color labelColor, string sShowStr, Transform tf)
        {
            Vector3 worldPos = Vector3.zero;
            string sType = "PRE_NormalNum";
            // Unlisted types keep these defaults: worldPos stays zero instead of following tf, and
            // the lifetime stays 0.
            float fLiveTime = 0.0f;

            switch (eDamageNumType)
            {
                case DamageNumType.eDNT_Normal:
                    // Each case adds random horizontal jitter of up to 2 units either way, e.g. tf
                    // at the origin gives x between -2 and 2 and y of 3.
                    worldPos = tf.position + Vector3.up * 3f + Vector3.right * Random.Range(-2f, 2f);
                    sType = "PRE_NormalNum";
                    fLiveTime = 0.7f;
                    break;
                case DamageNumType.eDNT_SkillBuff:
                    worldPos = tf.position + Vector3.up * 4f + Vector3.right * Random.Range(-2f, 2f);
                    sType = "PRE_SkillBuffNum";
                    fLiveTime = 1.3f;
                    break;
                case DamageNumType.eDNT_SkillName:
                    worldPos = tf.position + Vector3.up * 4f + Vector3.right * Random.Range(-2f, 2f);
                    sType = "PRE_SkillBuffNum";
                    fLiveTime = 3f;
                    break;
                case DamageNumType.eDNT_CriticalStrike:
                    worldPos = tf.position + Vector3.up * 5f + Vector3.right * Random.Range(-2f, 2f);
                    // Critical hits ignore the color passed in.
                    labelColor = Color.red;
                    sType = "PRE_CriticalStrikeDamageNum";
                    fLiveTime = 0.7f;
                    break;
                case DamageNumType.eDNT_SkillBuffDaDuan:
                    worldPos = tf.position + Vector3.up * 4f + Vector3.right * Random.Range(-2f, 2f);
                    sType = "PRE_SkillBuffDaDuan";
                    fLiveTime = 999f;
                    break;
                default:
                    break;
            }

            // Falls back to Camera.current when no camera is tagged main.
            Camera cam = Camera.main != null ? Camera.main : Camera.current;

            string objPath = CSObjectPathData.GetObjectPath(sType);
            // An inactive pool root means no number is shown and null is returned.
            if (SCR_GameObjectPool.f_pUIDamageNumPool.gameObject.activeSelf == false)
            {
                return null;
            }
            GameObject obj = SCR_GameObjectPool.f_pUIDamageNumPool.Get(sType, objPath) as GameObject;
            obj.GetComponentInChildren<Text>().text = sShowStr;
            obj.GetComponentInChildren<Text>().color = labelColor;
            // Converts world to screen through the chosen camera, then screen to canvas-local space
            // at the canvas plane distance.
            Vector3 UICenterPos = cam.WorldToScreenPoint(worldPos);
            UICenterPos = new Vector3(UICenterPos.x, UICenterPos.y, BattleUIManger.GetInst()._Canves.planeDistance);
            Vector3 pos0 = BattleUIManger.GetInst()._Camera.ScreenToWorldPoint(UICenterPos);
            Vector3 localPos = BattleUIManger.GetInst()._Canves.transform.worldToLocalMatrix.MultiplyPoint(pos0);


            // Only the x and y of localPos reach anchoredPosition.
            obj.GetComponent<RectTransform>().anchoredPosition = localPos;
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            // A 999 lifetime skips the timed return, so the caller keeps the object.
            if (fLiveTime < 999f)
            {
                SCR_GameObjectPool.f_pUIDamageNumPool.ReturnGo(obj, fLiveTime);
            }
            return obj;
        }

    }
}
