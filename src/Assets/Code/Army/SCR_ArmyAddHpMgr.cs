/*
 * Calls CSArmyMgr.CheckAddHp once at start and then every RESUME_HP_CD seconds, a value read from
 * the common init config, for as long as the coroutine runs.
 */
namespace Assets.Code.Army
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    internal class SCR_ArmyAddHpMgr : MonoBehaviour
    {
        private int m_uResumeHpCD;

        private void Start()
        {
            // The config value is read once and must parse as an integer; if it does not,
            // int.Parse throws and the loop never starts.
            this.m_uResumeHpCD = int.Parse(ConfigData.GetValue("InitValues_Common", "RESUME_HP_CD", "Value"));
            base.StartCoroutine(this.AddAllHp());
        }

        private IEnumerator AddAllHp()
        {
            while (true)
            {
                CSArmyMgr.CheckAddHp();
                yield return new WaitForSeconds((float) this.m_uResumeHpCD);
            }
        }
    }
}
