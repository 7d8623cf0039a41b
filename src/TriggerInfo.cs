/// <summary>
/// Plain record of a skill trigger: its SkillEnum.Trigger kind, parameter, counts and probability.
/// </summary>
public class TriggerInfo
{
    public int id;

    public SkillEnum.Trigger eTrigger;

    public int iParam;

    public int uTriggerCount;

    public int uTriggerAllCount;

    public int uTriggerProbability;

    public string m_ArmyType ; //兵种型判定，高位为当前兵种，低位为目标类型,010示当前活动着是肉盾，目标为突击，0示为肉盾
}
