/*
 * Shows a radial fill timer above a fighter. The fill starts at 0 and grows on a repeating
 * 0.01-second invoke until it is full, and then the object hides itself and stops the invoke. Each
 * frame while active, Update projects the fighter's UI anchor from world space to screen space and
 * then into canvas-local coordinates, and clamps the result to a fixed box.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;
using Assets.Code.Character;

namespace Assets.Code.Character
{
    public class SCR_InvokeSkillTime : MonoBehaviour
    {
        public Image timeSp;
        public Text time;
        private FightBase fightBase;
        private float fSpeed;


        public void SetInvokeSkillTime(FightBase fightBase, float fTime)
        {
            timeSp.fillAmount = 0;
            // Each tick adds 0.01 times this value. For example, fTime 2 gives 0.005 per tick, so
            // 200 ticks of 0.01 s take about 2 s. An fTime of 0 makes the value infinite, which
            // fills the timer on the first tick.
            fSpeed = (1 / fTime);
            ShowTime();
            InvokeRepeating("ShowTime", 0.01f, 0.01f);
            gameObject.SetActive(true);
            this.fightBase = fightBase;
            // Side value 0 picks one sprite and every other side picks the other.
            timeSp.sprite = CSLoadAtlas.f_instance.LoadSprite((int)fightBase.m_CharData.m_enumSide == 0 ? "MainLineUI/dise  lv" : "MainLineUI/disehong");
        }

        private void ShowTime()
        {
            timeSp.fillAmount += 0.01f * fSpeed;
            if (timeSp.fillAmount >= 1)
            {
                gameObject.SetActive(false);
                CancelInvoke();
            }
        }

        void Update()
        {
            if (gameObject.activeSelf)
            {
                // Subtracting Vector3.down moves the anchor 2 units up before projecting it to the
                // screen.
                Vector3 vecUIUpDown = Camera.main.WorldToScreenPoint(fightBase.SetUIFollowTarget().transform.position - Vector3.down * 2f);
                Vector3 pos = BattleUIManger.GetInst()._Camera.ScreenToWorldPoint(new Vector3(vecUIUpDown.x, vecUIUpDown.y, BattleUIManger.GetInst()._Canves.planeDistance));
                Vector3 vecRes = BattleUIManger.GetInst()._Canves.transform.worldToLocalMatrix.MultiplyPoint(pos);
                // The position is clamped to x from -600 to 270 and y from -330 to 200 in
                // canvas-local units.
                if (vecRes.x < -600)
                    vecRes.x = -600;
                if (vecRes.x > 270)
                    vecRes.x = 270;
                if (vecRes.y < -330)
                    vecRes.y = -330;
                if (vecRes.y > 200)
                    vecRes.y = 200;
                transform.GetComponent<RectTransform>().anchoredPosition = vecRes;
                // z is forced to 0 after anchoring.
                transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
            }
        }

        void OnDestroy()
        {
            CancelInvoke();
        }
    }
}
