/*
 * One category button in the activity panel's type list. ActivityPanel assigns m_iActivyTypes and
 * onClick, ShowInfo draws the red dot and title from ActivityData for that category, and
 * OnPointerUp calls onClick with this GameObject.
 */
using System.Net.NetworkInformation;
using Assets.Code.UI.Common;
using UnityEngine;
using UnityEngine.UI;

public class ActivityTypeItem : MonoBehaviour
{
    public Image m_Bg;
	public GameObject m_RedSign;
	public Text m_NameTxt;
	public int m_iActivyTypes;

    public VoidDelegate onClick;
    public delegate void VoidDelegate(GameObject go);

	public void ShowInfo()
	{
		m_RedSign.SetActive(false);
        m_RedSign.SetActive(ActivityData.bRed(m_iActivyTypes));
		ShowSign(m_iActivyTypes);
    }

	void ShowSign(int nTypeID)
	{
        // The category id must be a key of m_ActivityTypeData, because the dictionary indexer
        // throws for a missing key.
        var activityTypeInfo = ActivityData.m_ActivityTypeData[nTypeID];

        int Sign = activityTypeInfo.iSign;

		if(Sign > 0)
		{
            double showStartTime = (activityTypeInfo.sShowStartTime - TimeManager.GetInst().ServerNowTime).TotalSeconds;
			double showEndTime = (activityTypeInfo.sShowEndTime - TimeManager.GetInst().ServerNowTime).TotalSeconds;
			double startTime = (activityTypeInfo.sStartTime - TimeManager.GetInst().ServerNowTime).TotalSeconds;
			double endTime = (activityTypeInfo.sEndTime - TimeManager.GetInst().ServerNowTime).TotalSeconds;
		}
		m_NameTxt.text = activityTypeInfo.sTitle;
	}

    public void OnPointerUp()
    {
        // onClick must be assigned before a pointer-up, or invoking the null delegate throws.
        onClick(gameObject);
    }
}
