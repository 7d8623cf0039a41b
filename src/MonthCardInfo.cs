/*
 * One month card's configuration values plus its server-set end time and claim flag.
 */
using UnityEngine;

public class MonthCardInfo  
{
    public string sEndTime = string.Empty;
    public float iPrice;
    public string sAwardId;
    public string sName;
    public string sDisplayName;
    public bool bIsTodayCanGet;
    public string sIcon;
}
