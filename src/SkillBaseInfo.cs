/*
 * Plain data record for one skill's base definition: ID, display texts, morale cost, picture,
 * upgrade expression with its cap, argument map, trigger ID and a bFetter flag.
 */
using System.Collections.Generic;

public class SkillBaseInfo
{
    public int ID;
    public string DisplayName;
    public string Explain;
    public string Explain2;
    public string Note;
    public int ConsumeMorale;
    public string Picture;
    public string UpExpress = string.Empty;
    public float UpExpressMax = 0f;
    public Dictionary<string, string> _lstCalcSkillArg = new Dictionary<string, string>();
    public int TriggerID;
    public bool bFetter = false;

    public SkillBaseInfo() { }
}
