/*
 * Builds a province and city picker from the ModernCity_Client config table and passes the chosen
 * city ID to m_SubHomePanel. On its first call, ShowPanel groups city IDs by ProvinceID. It then
 * creates buttons for the four direct cities, for each province whose ID is below 290000, and for
 * the two special cities. Clicking a city moves the highlight frame onto that button and records
 * its ID. OK then hands the ID on and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Code.UI.Common;

public class FirstLoginHome : MonoBehaviour
{
    public FirstLoginSubHome m_SubHomePanel;
    public GameObject m_BtnPrefab;
    /// <summary>
    /// Indexed with the province count modulo 4, so it needs four entries once there are four or
    /// more provinces.
    /// </summary>
    public float[] X;
    public float Y;
    public GameObject m_LightFrame;

    //按照类型分组
    //直辖市, 浙江省, 陕西省, 广西壮族自治区, 华侨事务办
    private SortedDictionary<int, string> m_Provinces;
    /// <summary>
    /// Keyed by ProvinceID and holds the city row keys. It also holds the 290000+ group IDs that
    /// are left out of m_Provinces.
    /// </summary>
    private SortedDictionary<int, List<int>> m_Cities;
    //直辖市(京,沪,渝,津), 特区办(台澳香)
    private int[] m_DirectCitys = new int[4] { 290001, 290002, 290003, 290004 };
    private int[] m_SpicalCitys = new int[2] { 300001, 300002 };

    private int m_ShowType = 0; //0:没显示,1:直辖市,2:普通省市，3:城市
    private int m_CityID = 0;
    private Vector3 m_LightFramePos;

    void Awake()
    {
        m_ShowType = 0;
        m_CityID = 0;
        // Local offset applied after the frame is reparented under a city button, placing it 1.7
        // units above the button's pivot.
        m_LightFramePos = new Vector3(0f, 1.7f, 0f);
    }
    void Start()
    {

    }
    void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        gameObject.SetActive(false);
    }
    void OnReturnBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ShowPanel();
    }
    void OnOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        m_SubHomePanel.ShowPanel(m_CityID);
        gameObject.SetActive(false);
    }
    void OnCity(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // Relies on the clicked button being named with its numeric city ID, as ShowPanel names
        // the direct and special city buttons. Any other name makes int.Parse throw.
        m_CityID = int.Parse(go.name);
        m_LightFrame.transform.SetParent(go.transform);
        m_LightFrame.transform.localPosition = m_LightFramePos;
        m_LightFrame.transform.localScale = Vector3.one;
        m_LightFrame.SetActive(true);
    }
    void OnProvince(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // The frame goes back under this panel and is hidden, so it does not stay attached to a
        // button from the previous view.
        m_LightFrame.transform.SetParent(transform);
        m_LightFrame.SetActive(false);
        ClearSV();
        // Leaving state 1 means the next ShowPanel call rebuilds the direct-city view instead of
        // returning early.
        m_ShowType = 2;
    }
    public void ShowPanel()
    {
        // The city cache is built once. The m_Cities null check also stands in for m_Provinces,
        // since both are created together.
        if (m_Cities == null)
        {
            m_Cities = new SortedDictionary<int, List<int>>();
            m_Provinces = new SortedDictionary<int, string>();
            foreach (var row in ConfigData.GetValue("ModernCity_Client").m_Data)
            {
                int i = int.Parse(row.Key);
                int nProvinceID = int.Parse(row.Value.GetValue("ProvinceID"));

                if (!m_Cities.ContainsKey(nProvinceID))
                {
                    m_Cities[nProvinceID] = new List<int>();
                }
                m_Cities[nProvinceID].Add(i);

                // Group IDs from 290000 up are shown through m_DirectCitys and m_SpicalCitys
                // instead. For each province ID, only the Province name from its first row is
                // kept.
                if (nProvinceID < 290000 && !m_Provinces.ContainsKey(nProvinceID))
                {
                    m_Provinces.Add(nProvinceID, row.Value.GetValue("Province"));
                }
            }
        }
        gameObject.SetActive(true);
        m_LightFrame.transform.SetParent(transform);
        m_LightFrame.SetActive(false);

        // If the direct-city view is already shown, the call only re-shows the panel and resets
        // the highlight.
        if (m_ShowType == 1)
        {
            return;
        }
        m_ShowType = 1;
        ClearSV();
        int iCount = 0;
        GameObject bgObj;
        for (; iCount < m_DirectCitys.Length; iCount++)
        {
            bgObj = (GameObject)Instantiate(m_BtnPrefab);
            bgObj.name = m_DirectCitys[iCount].ToString();
            bgObj.transform.localScale = Vector3.one;
        }
        iCount = 0;
        float totalHeight;
        foreach (KeyValuePair<int, string> row in m_Provinces)
        {
            bgObj = (GameObject)Instantiate(m_BtnPrefab);
            bgObj.transform.localScale = Vector3.one;
            // Provinces come in ascending ID order, and X repeats every four. For example, the
            // fifth province (iCount 4) uses X[0].
            totalHeight = X[iCount % 4];
            iCount++;
        }
        iCount = 0;
        for (; iCount < m_SpicalCitys.Length; iCount++)
        {
            bgObj = (GameObject)Instantiate(m_BtnPrefab);
            bgObj.name = m_SpicalCitys[iCount].ToString();
            bgObj.transform.localScale = Vector3.one;
        }
    }
    void ClearSV()
    {
    }
}
