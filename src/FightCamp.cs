/*
 * A FightBase that represents a camp. Each hit records summary data, lowers HP and refreshes the
 * health bar. The first time HP reaches 0 or below, it plays the destruction sounds and notifies
 * its Camp, and the IsDead flag keeps this from happening again. SetCampHandler must be called
 * before a lethal hit or a call to OnDead, since both dereference _camp.
 */
using Assets.Code.Character;
using UnityEngine;


public class FightCamp : FightBase
{

    private bool IsDead;
    private Camp _camp;//对应所属阵营

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void AwakeInit()
    {
        m_BloodProgress = gameObject.AddComponent<BloodProgress>();//添加血条属性
    }

    /// <summary>
    /// 受击函数
    /// </summary>
    /// <param name="value">受击值</param>
    /// <param name="fight">攻击者脚本信息</param>
    public override void BeHit(float value, FightBase fight = null, Enum_BeHitType behit = Enum_BeHitType.beNormalHit, bool bPlayBeHitAni = false, bool bSmiteHit = false, Vector3 vecBombPos = default(Vector3), bool bSkill = false, string sBeHitEffect = "", bool bBeHitEffectBinding = false)
    {
        // Summary data is recorded before HP is reduced.
        CharacterInMap.SetSummaryData(fight, value, this);
        m_BaseData.m_fCurHp -= value;//当前血量减去受击值
        m_BloodProgress.ChangeBlood(m_BaseData.m_fCurHp, m_BaseData.m_fMaxHp, m_BaseData.m_fCurHp, m_BaseData.m_fMaxHp, false);//血条修改
        // Later hits still lower HP and the bar, but the death handling runs only once.
        if (m_BaseData.m_fCurHp <= 0 && !IsDead)//判断是否死亡
        {
            //播放水晶爆炸音效
            AudioHelper.GetInst().PlayEffect(32, 0);
            //播放爆炸音效
            AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, false, false, false, new int[] { 56 });
            //播放重物撞击地面的音效
            AudioHelper.GetInst().PlayEffect(54, 0, () =>
            {
                // The game-over flag is checked when the callback fires, not when the sound
                // starts.
                if (!MainController.bGameOver)
                {
                    AudioHelper.GetInst().PlayEffect(57, 0, null, -1, 1, 0, 1, true);
                }
            });

            IsDead = true; //是否死亡
            _camp.OnDead();
        }
    }

    public void SetCampHandler(Camp camp)
    {
        _camp = camp;
    }

    /// <summary>
    /// Unlike BeHit, this notifies the camp without checking or setting IsDead.
    /// </summary>
    public void OnDead()
    {
        _camp.OnDead();
    }

    //设置UI跟随对象
    public override Transform SetUIFollowTarget()
    {
        return m_Transform.Find("blood");
    }

    //创建被击特效
    public override void CreateBeHitEffect(FightBase attacker)
    {
        Transform trans = null;

        string sEffectName = SufferEffectNameAndTrans(attacker, ref trans);

        // An empty effect name falls back to "Explode01". The effect spawns at the child's
        // position with the attacker's local rotation and is returned to the pool after 1 second.
        Transform effect = PoolHandler.GetInst( ).spawnPool.Spawn(sEffectName == string.Empty ? "Explode01" : sEffectName, m_Transform.Find("Props08_Stand").position, attacker.m_Transform.localRotation);
        PoolHandler.GetInst( ).spawnPool.Despawn(effect, 1f);
    }
}
