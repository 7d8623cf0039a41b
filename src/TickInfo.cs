/*
 * Tick state for a timed skill run: HandleData resets the counter and derives iTotalTimes from
 * fLong and fUnit.
 */
using System.Collections.Generic;

public class TickInfo
{
    public string sDisplayName = string.Empty;

    public int iTotalTimes;

    public int iCurTimes;

    public float fLong;

    public float fUnit;

    public float fRunTimes;

    public List<SkillInfo> skillInfos;

    public FightBase objActivity;

    public FightBase objAim;

    public SkillInfo mainSkill;

    public int iCount;

    public float fDeliverVal;

    public int iTotalRunTimes;

    public bool bMain;

    public void HandleData()
    {
        this.iCurTimes = 0;
        this.iTotalTimes = 0;

        // The division is truncated: fLong 5 with fUnit 2 gives 2 ticks. With fUnit at 0 or below,
        // the run happens once and fUnit becomes fLong; fLong at 0 or below gives 0 ticks.
        if ((this.fLong > 0f) && (this.fUnit > 0f))
        {
            
            this.iTotalTimes = (int)(this.fLong / this.fUnit);
        }
        else if (this.fLong > 0f)
        {
            this.iTotalTimes = 1;
            this.fUnit = this.fLong;
        }
    }
}
