/// <summary>
/// Groups the enums that skill, buff, property and trigger data are typed by; SkillInfo, SkillParam
/// and TriggerInfo hold fields of these types. Apart from the aliases in Buff and Debuff and the
/// numbered EBuffEffectType, no member sets an explicit value. Members therefore take sequential
/// values from 0 in declaration order, and inserting, removing or reordering one shifts the value
/// of every member after it.
/// </summary>
public class SkillEnum
{

    /// <summary>
    /// SkillInfo uses AIM for AimType, Param1 and Param2. Self is 0 and None is 6, so an unassigned
    /// AIM field reads as Self.
    /// </summary>
    public enum AIM
    {
        Self,
        Aim,
        All,
        Friend,
        Hero,
        Soldier,
        None,
        Target,
        Office,//职位
        Presence,//在场武将 
        UnOffice,//非职位武将
        General,
        FetterHero,
		主战坦克部队,
		反坦克部队,
		突击部队,
    }

	public enum Buff
	{
		Property,
		Deliver,
		/// <summary>
		/// This is an alias: none equals Property (0), and Debuff.none works the same way.
		/// Enum.Parse of "none" yields Property, and ToString of 0 may return either name, so it
		/// cannot be relied on to give "none".
		/// </summary>
		none = Property,//改变属性
	}

	/// <summary>
	/// SkillInfo types both CalcType and SaveType with this enum.
	/// </summary>
	public enum CalcType
	{
		Update,
		Add,
		Max,
		Min,
		Save,
		Del,
		CastBeDel,
	}

	/// <summary>
	/// None sits at 5, not 0, so an unassigned CatchType reads as Nearest. ID is the last member,
	/// at 21.
	/// </summary>
	public enum CatchType
	{
		Nearest,
		Randoms,
		Target,
		Revive,
		扇面,
		None,
		Furthest,
		Distance,
		HPLeast,
		HPPercentLeast,
		ForceMax,//武力最大的
		WisdomMax,//智力最大的
		ControlMax,//统帅最大的
		PolityMax,//政治最大的
		CharmMax,//魅力最大的
		HPLess,//生命低于多少，
		HPMax,//生命最大的，
		HPPercentMax,//生命百分比最大,
		圆形,
		矩形,
		目标范围,
		ID,
	}

	/// <summary>
	/// The numbering does not line up with Property: AddHP is 0 while Property.HP is 3. An integer
	/// cast between the two enums therefore does not pair matching names. None sits mid-list here,
	/// so the zero value is AddHP.
	/// </summary>
	public enum ChangeProperty
	{
		AddHP,
		AddMorale,
		AddDefence,
		AddAttack,
		AddForce,
		AddWisdom,
		AddControl,
		AddPolity,
		AddCharm,
		AddMaxHP,
		AddMaxHPRatio,
		AddDamageVal,
		AddDamageRatio,
		AddAttackRatio,
		AddDefenceRatio,
		AddHPRatio,
		AddForceRatio,
		AddWisdomRatio,
		AddControlRatio,
		AddPolityRatio,
		AddCharmRatio,
		AddSoldierPower,
		AddBearDamageRatio,
		AddSoldierNum,
		AddSkillBearDamageRatio,
		AddMoveSpeedValue,//移动速度 增加绝对值
		AddAttackRangeValue,//攻击范围 增加绝对值
		AddHitRateValue,//攻击速度 增加绝对值
		AddMoveSpeedRatio,//移动速度 增加百分比
		AddAttackRangeRatio,//攻击范围 增加百分比
		AddHitRateRatio,//攻击速度 增加百分比
		AddAttackCDValue, //攻击CD 增加绝对值
		AddAttackCDRatio, //攻击CD 增加百分比
		AddNewControlValue,//带兵数增加绝对值
		AddNewControlRatio,//带兵数增加百分比
		AddResumeHpValue,//回血增加绝对值
		AddResumeHpRatio,//回血增加百分比
		AddFinalDamageValue,//最终伤害加成
		AddFinalDamageRatio,
		AddCurAttackCDValue,//当前CD改变值

		ReduceAttackRatio,
		ReduceDefenceRatio,
		ReduceHPRatio,
		ReduceForceRatio,
		ReduceWisdomRatio,
		ReduceControlRatio,
		ReducePolityRatio,
		ReduceCharmRatio,
		ReduceHP,
		ReduceMorale,
		ReduceDefence,
		ReduceAttack,
		ReduceForce,
		ReduceWisdom,
		ReduceControl,
		ReducePolity,
		ReduceCharm,
		ReduceDamageVal,
		ReduceDamageRatio,
		ReduceSoldierPower,
		ReduceBearDamageRatio,
		ReduceSoldierNum,
		ReduceSkillBearDamageRatio,
		ReduceMoveSpeedValue,//移动速度 减少绝对值
		ReduceAttackRangeValue,//攻击范围 减少绝对值
		ReduceHitRateValue,//攻击速度 减少绝对值
		ReduceMoveSpeedRatio,//移动速度 减少百分比
		ReduceAttackRangeRatio,//攻击范围 减少百分比
		ReduceHitRateRatio,//攻击速度 减少百分比
		ReduceCurAttackCDValue,
		ReduceAttackCDValue,//CD减少绝对值
		ReduceAttackCDRatio,//CD减少百分比
		ReduceNewControlValue,//带兵数减少绝对值
		ReduceNewControlRatio,//带兵数减少百分比
		ReduceResumeHpValue,//回血减少绝对值
		ReduceResumeHpRatio,//回血减少百分比
		ReduceFinalDamageValue,
		ReduceFinalDamageRatio,

		BeAttackFirst,
		HurtForbid,
		SkillEffectForbid,
		CastSkillForbid,
		MoveForbid,
		DebuffEffectForbid,
		CastSkillFail,
		SkillMultiple,
		DebuffLong,
		BuffLong,
		MainSkillMultiple,
		AbsorbAndAddHurtHP,//吸血并增加伤害
		Absorb,
		Rebound,
		None,
		AbsorbHP,
		CriticalRatio,
		BlockRatio,
		ReboundHurt,
		AddMoraleForbid,
		Steal,
		AddMoraleByKillS,
		MainSkillCritical,
		TriggerSkillCritical,
		CureMultiple,
		Dot,
		SkillExtraHurt,
		SkillExtraTime,

	}

    public enum CreateSoldier { Soldier };

    public enum Debuff
    {
        Property,
        Deliver,
        none = Property,//改变属性
    }

    /// <summary>
    /// This is the only enum here with explicit numbers; SkillInfo.m_eBuffEffectType starts at
    /// eNone.
    /// </summary>
    public enum EBuffEffectType
    {
        eNone = 0,
        加血 = 1,
    }

    public enum Hurt
    {
        DirectHurt,
        NormalHurt,
        Deliver,
		Kill,
        Ignore,//无视防御
    }

    /// <summary>
    /// Here None is 0, so default(Property) is None, unlike ChangeProperty and CatchType.
    /// SkillParam.ContainsProperty compares PropertyInfo.eName against this type.
    /// </summary>
    public enum Property
    {
        None,
        Attack,
        Defence,
        HP,
        Force,
        Wisdom,
        Control,
        Polity,
        Charm,
        MaxHP,
        MaxHPRatio,
        BlockRatio,
        Morale,
        Absorb,
        Rebound,
        SoldierPower,
        AttackRatio,
        DefenceRatio,
        HPRatio,
        ForceRatio,
        WisdomRatio,
        ControlRatio,
        PolityRatio,
        CharmRatio,
        ReboundHurt,
        SoldierNum,
        MoveSpeedValue,//移动速度 增加绝对值
        AttackRangeValue,//攻击范围 增加绝对值
        HitRateValue,//攻击速度 增加绝对值
        AttackCDValue, //攻击CD 增加绝对值
        AttackCDRatio,//攻击CD 增加百分比
        NewControlValue,//带兵数增加绝对值
        NewControlRatio,//带兵数增加百分比
        ResumeHpValue,//回血增加绝对值
        ResumeHpRatio,//回血增加百分比
        FinalDamageValue,//最终伤害加成
        FinalDamageRatio,//最终伤害加成Ratio
        SkillExtraHurt,//技能额外伤害值
        SkillExtraTime,//技能额外持续时间
        CurAttackCDValue,//当前CD值

        MoveSpeedRatio,//移动速度 增加百分比
        AttackRangeRatio,//攻击范围 增加百分比
        HitRateRatio,//攻击速度 增加百分比

        DamageVal,
        DamageRatio,
		BeAttackFirst,
		HurtForbid,
		SkillEffectForbid,
		CastSkillForbid,
		MoveForbid,
		DebuffEffectForbid,
		CastSkillFail,
		SkillMultiple,
		MainSkillMultiple,
		DebuffLong,
		BuffLong,
		AbsorbHP,
		AbsorbAndAddHurtHP,//吸血并增加伤害
		CriticalRatio,
		BearDamageRatio,//减伤
		AddMoraleForbid,
		AddMoraleByKillS,
		MainSkillCritical,
		TriggerSkillCritical,
		CureMultiple,
		Dot,
		SkillBearDamageRatio,
    }

    public enum Scene
    {
        Property,
        None,
        Connect,
        MainSkillMultiple,
    }

    /// <summary>
    /// SkillInfo pairs a SkillType with one field for each category enum: Buff, Debuff, Hurt,
    /// Special, ChangeProperty, Scene and CreateSoldier.
    /// </summary>
    public enum SkillType
    {
        ChangeProperty,
        Buff,
        Debuff,
        Hurt,
        Special,
        Scene,
        Bullet,
        Position,
        CreateSoldier,
        DeliverHurt,
    }

    public enum Special
    {
        CastSkill,
        CastTriggerSkill,
        CleanDebuff,
        ReboundDebuff,
        CleanBuff,
        JueDou,
        Betray,
        Property,
        Disappear,
        Connect,
        ReviveHero,
        Deliver,
    }

    /// <summary>
    /// TriggerInfo.eTrigger holds this. Counting from BattleStart = 0, Attack is 25, which matches
    /// the number in its comment, and FriendDie is 28.
    /// </summary>
    public enum Trigger
    {
        BattleStart,
        BattleEnd,
        HPPercent,// param1作用目标 param2 AIM 判断血量范围（百分比） param3判断类型，0小于，1大于，2小于或等于，3大于或等于，4等于
        MyHeroDie,// param1 作用的目标 param2 判定死亡的目标，param3 判定死亡的方式 0自己，1自己同方所有兵团，2敌方武将，3敌方所有兵团
        EnemyHeroDie,// param1 作用的目标 param2 判定死亡的目标，param3 判定死亡的方式 0自己，1自己同方所有兵团，2己方武将，3己方所有兵团
        EnemyHeroBorn,// param1 作用的目标 param2 判定句敌方的兵团型 
        EnemyHeroBornDelay,
        AimHPPercent,
        DoActivitySkill,
        MyDebuff,//param1 作用的目标 param2 判定是否有何指定Debuffid的值
        AimBuff,
        HeroAttend,
        CardHeroAttend,
        AimCardHeroAttend,

        CardSelfPreDie,//自己同方卡片肉盾受到伤害前瞬间触发
        CardHPPercent,
        AimCardHPPercent,
        AllCardHPPercent,
        AllAimCardHPPercent,
        TankCardHPPercent,
        AimTankCardHPPercent,
        AntitankCardHPPercent,
        AimAntitankCardHPPercent,
        AssaultCardHPPercent,
        AimAssaultCardHPPercent,
        //trigger 25 攻击触发，主要为“夺刀”服务
        Attack,
        BeHit,
        KillTarget,
		FriendDie,
    }
}
