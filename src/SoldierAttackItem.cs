/*
 * Shows an attack value and animates a bar from empty to current attack over maximum attack.
 * DrawInfo stores both values so that ShowInfo can redraw the last ones.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SoldierAttackItem : MonoBehaviour
{
    public Image m_ProcessBar;
    public Text m_AttackValue;
    protected int iCurAttackValue = 0;
    protected int iMaxAttackValue = 0;
    public void ShowInfo()
    {
        DrawInfo(iCurAttackValue, iMaxAttackValue);
    }

    public void DrawInfo(int nCurAttack, int nMaxAttack)
    {
        iCurAttackValue = nCurAttack;
        iMaxAttackValue = nMaxAttack;

        m_AttackValue.text = nCurAttack.ToString();
        // Zero or negative attack hides the bar instead of animating it.
        if (nCurAttack <= 0)
        {
            m_ProcessBar.gameObject.SetActive(false);
        }
        else
        {
            m_ProcessBar.gameObject.SetActive(true);
            m_ProcessBar.fillAmount = 0;
            StartCoroutine(ChangeExp(nCurAttack, nMaxAttack));
        }
    }

    private IEnumerator ChangeExp(int TCurAttack, float ToMaxAttack)
    {
        while (true)
        {
            // For example, 50 of 200 gives 0.25, reached in 13 steps of 0.02, one every 0.01
            // seconds.
            float maxVal = (float)TCurAttack / ToMaxAttack;
            if (m_ProcessBar.fillAmount < maxVal)
            {
                m_ProcessBar.fillAmount += 0.02f;
                yield return new WaitForSeconds(0.01f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                // After a 0.1 second pause, this coroutine stops at its next yield.
                StopAllCoroutines();
            }
        }
    }
}
