/*
 * Shows and hides a first-login world map panel with timed enter and exit animations, reached
 * through a static instance. Awake registers the instance, fills a table of sixteen positions, and
 * sets the starting look: animators and the button effect hidden, the mask shown, the zone
 * containers hidden. ShowInfo starts the enter animator and reveals the map container after 0.5 s.
 * ClosePanel starts the exit animator, hides the map container at 0.52 s and deactivates the panel
 * at 1.1 s. LightWorldMap swaps the mask for the zone containers, and ShowPanel puts them back.
 * Invoke and CancelInvoke find their methods by name string, so renaming those methods breaks the
 * timing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstLoginWorldMapPanel : MonoBehaviour
{
    public GameObject m_ZoneCon;                                        //魏国版图
    public GameObject m_ZoneEffectCon;
    public GameObject[] m_ZoneItem;                                     //14个时代像素块

    public Animator m_JinRuAnimator;                                    //进入首次登陆地图动画
    public Animator m_TuiChuAnimator;                                   //退出首次登陆地图动画
    public Animator m_CloudAnimator;
    public GameObject m_EffectCamera;

    public GameObject m_BtnAnimation;                                   //按钮特效
    public GameObject m_MapCon;
    public GameObject m_Mask;

    public float m_DesRandomSec;
    public float m_DesAlphaSec;
    private Vector3[] m_DesPos;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null while no panel is alive.
    /// </summary>
    public static FirstLoginWorldMapPanel inst;
    int m_MapN = 0;

    public static FirstLoginWorldMapPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;

        // Sixteen positions indexed by zone number; entries 0, 14 and 15 hold the same
        // coordinates.
        m_DesPos = new Vector3[16];
        m_DesPos[0] = new Vector3(23f, 411f, 0);            //武都
        m_DesPos[1] = new Vector3(-203f, 363f, 0);          //永昌
        m_DesPos[2] = new Vector3(-141f, 473f, 0);          //凉州
        m_DesPos[3] = new Vector3(-11f, 473f, 0);           //京兆
        m_DesPos[4] = new Vector3(93f, 420f, 0);            //冯翊
        m_DesPos[5] = new Vector3(274f, 521f, 0);           //安定
        m_DesPos[6] = new Vector3(166f, 312f, 0);           //河东
        m_DesPos[7] = new Vector3(115f, 312f, 0);           //弘农
        m_DesPos[8] = new Vector3(221f, 131f, 0);           //宜阳
        m_DesPos[9] = new Vector3(28f, 103f, 0);            //洛阳
        m_DesPos[10] = new Vector3(38f, 130f, 0);           //河南
        m_DesPos[11] = new Vector3(-338f, 91f, 0);          //南中
        m_DesPos[12] = new Vector3(290f, 429f, 0);          //日南
        m_DesPos[13] = new Vector3(-195f, 429f, 0);         //西平
        m_DesPos[14] = new Vector3(23f, 411f, 0);         //武都
        m_DesPos[15] = new Vector3(23f, 411f, 0);         //武都

		// Hidden here so each animator only plays once ShowInfo or ClosePanel activates its
		// GameObject.
		m_JinRuAnimator.gameObject.SetActive(false);
        m_TuiChuAnimator.gameObject.SetActive(false);
        m_CloudAnimator.gameObject.SetActive(false);

        m_BtnAnimation.SetActive(false);

        m_Mask.SetActive(true);
        m_ZoneCon.gameObject.SetActive(false);
        m_ZoneEffectCon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets to the masked state before toggling, so a panel reopened after LightWorldMap starts
    /// masked again.
    /// </summary>
    public void ShowPanel(bool state)
    {
        m_Mask.SetActive(true);
        m_ZoneCon.gameObject.SetActive(false);
        m_ZoneEffectCon.gameObject.SetActive(false);
        this.gameObject.SetActive(state);
    }

    public void LightWorldMap()
    {
        m_Mask.SetActive(false);
        m_ZoneCon.gameObject.SetActive(true);
        m_ZoneEffectCon.gameObject.SetActive(true);
    }

    IEnumerator RandomLightZone()
    {
        while (true)
        {
            // The integer overload of Random.Range excludes its upper bound, giving 0 to 13.
            m_MapN = Random.Range(0, 14);

            // Stopping by name before starting keeps a single LightZone running; a string
            // StopCoroutine only stops coroutines started by string.
            StopCoroutine("LightZone");
            StartCoroutine("LightZone");

            yield return new WaitForSeconds(m_DesRandomSec);
        }
    }

    IEnumerator LightZone()
    {
        while (true)
        {
            // Waits a tenth of m_DesAlphaSec per loop, e.g. 1.0 gives 0.1 s.
            yield return new WaitForSeconds(m_DesAlphaSec / 10);
        }
    }

    private void OnClickFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(20, 0, null, -1, 1, 0, 1, false);
    }

    private void ShowMapCon()
    {
        m_MapCon.SetActive(true);
        // Also cancels any other pending ShowMapCon call, so two quick ShowInfo calls reveal the
        // map only once.
        CancelInvoke("ShowMapCon");
    }

    public void ShowInfo(int nType)
    {
        m_JinRuAnimator.gameObject.SetActive(true);
        // The map starts hidden and appears 0.5 s later, partway through the enter animation.
        m_MapCon.SetActive(false);
        Invoke("OnShowMapFun",1.1f);
        Invoke("ShowMapCon", 0.5f);

        this.gameObject.SetActive(true);
    }

    public void ClosePanel()
    {
        m_TuiChuAnimator.gameObject.SetActive(true);
        Invoke("CloseMapCon", 0.52f);
        Invoke("CloseMapPanel", 1.1f);
        StopCoroutine("LightZone");
    }

    private void CloseMapCon()
    {
        m_MapCon.SetActive(false);
        m_CloudAnimator.gameObject.SetActive(false);
        CancelInvoke("CloseMapCon");
    }

    private void CloseMapPanel()
    {
        this.gameObject.SetActive(false);
        // The exit animator is turned off so the next ClosePanel re-enables it and it plays again.
        m_TuiChuAnimator.gameObject.SetActive(false);
        CancelInvoke("CloseMapPanel");
    }
}
