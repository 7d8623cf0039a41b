/*
 * Hides the arrow in Awake until ShowInfo activates it at a local position.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ArrowItem : MonoBehaviour
{
    private int m_AddValue;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void ShowInfo(Vector3 nPos1, float fSize, float fAngel, bool bMove = false)
    {
        gameObject.SetActive(true);
        gameObject.transform.localPosition = nPos1;
        fSize -= 10;
    }

    int GetCurAdd(int nSecnod, float nTotalExp)
    {
        int nNumAdd = 1;
        // The cast truncates nTotalExp before integer division, so 25.9 over 4 gives 6; a zero
        // nSecnod throws DivideByZeroException.
        nNumAdd = (int)nTotalExp / nSecnod;
        return nNumAdd;
    }
}
