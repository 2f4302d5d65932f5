/*
 * Declares the enums that describe abilities: their type, their descriptive tags, who they target,
 * what triggers them and which effect they apply. AbilityTags and AbilityTrigger give every member
 * an explicit value. AbilityEffectModifier gives explicit values only up to Token = 28 and numbers
 * the rest implicitly, so the order of its later members fixes their numbers.
 */
namespace Game
{
    /// <summary>
    /// Explicit values run 0 to 3, and a default-initialised AbilityType is Basic.
    /// </summary>
    public enum AbilityType
    {
        Basic    = 0,
        Special  = 1,
        Passive  = 2,
        Ultimate = 3,
    }

    /// <summary>
    /// Each effect family takes a run of three values in Single, AoE, Self order, e.g. Heal is 16,
    /// 17 and 18. NonDamaging at 3 sits between the damage and debuff runs, so the family starting
    /// values are not evenly spaced.
    /// </summary>
    public enum AbilityTags 
    {
        DamageSingle     = 0,
        DamageAoE        = 1,
        DamageSelf       = 2,
        NonDamaging      = 3,

        DebuffSingle     = 4,
        DebuffAoE        = 5,
        DebuffSelf       = 6,

        BuffSingle       = 7,
        BuffAoE          = 8,
        BuffSelf         = 9,

        CleanseSingle    = 10,
        CleanseAoE       = 11,
        CleanseSelf      = 12,

        DispelSingle     = 13,
        DispelAoE        = 14,
        DispelSelf       = 15,

        HealSingle       = 16,
        HealAoE          = 17,
        HealSelf         = 18,

        Revive           = 19,
        Targeting        = 20,
        AllyTargeting    = 21,

        Build            = 22,
        Awesome          = 23,
        Temp1            = 24,
        Temp2            = 25,
    }

    /// <summary>
    /// A default-initialised target type is Enemy, value 0.
    /// </summary>
    public enum AbilityTargetType
    {
        Enemy        = 0,
        EnemyTeam    = 1,
        Self         = 2,
        Ally         = 3,
        Team         = 4,
        RandomDeadAlly = 5,
    }

    /// <summary>
    /// Values run 0 to 20 with no gaps and are each written out, so reordering the lines changes no
    /// number.
    /// </summary>
    public enum AbilityTrigger
    {
        OnAbilityUsed        = 0,
        OnGameStart          = 1,
        OnTakeDamage         = 2,
        OnTakeCritical       = 3,

        OnAllyTakeDamage     = 4,

        OnTurnStart          = 5,
        OnTurnEnd            = 6,

        OnAttack             = 7,
        OnAttackTarget       = 8,

        OnNewPositiveEffect  = 9,
        OnNewNegativeEffect  = 10,
        OnNewNeutralEffect   = 11,
        OnStatusEffectRemoved = 12,

        OnAllyAbilityUsed    = 13,
        OnAllyAttack         = 14,
        OnAllyCounter        = 15,
        OnAllyAssist         = 16,
        OnAllyBonusAttack    = 17,

        OnAllyDeath          = 18,
        OnSelfDeath          = 19,

        OnHPChanged          = 20
    }

    /// <summary>
    /// Plain effects up to Token = 28 carry explicit values. ___STATUSEFFECTS___ then takes 29
    /// implicitly, and every later member counts on by one from there.
    /// </summary>
    public enum AbilityEffectModifier
    {
        None                   = 0,
        Damage                 = 1,
        DamageSelf             = 2,
        DamageLiteral          = 3,
        DamageSelfLiteral      = 4,
        DamagePercent          = 5,
        DamageNonLethal        = 6,
        DamageNonLethalPercent = 7,

        Heal                   = 8,
        HealPercent            = 9,
        HealLiteral            = 10,

        StatUp                 = 11,
        StatDown               = 12,
        StatUpLiteral          = 13,
        StatDownLiteral        = 14,

        Counter                = 15,
        AuxCounter             = 16,
        Assist                 = 17,
        BonusAttack            = 18,
        RandomTargetAssist     = 19,

        Revive                 = 20,
        Cleanse                = 21,

        TurnMeterUp            = 22,
        TurnMeterDown          = 23,
        CooldownRefresh        = 24,

        ReversePositive        = 25,
        ReverseNegative        = 26,
        Confuse                = 27,

        Token                  = 28,
         
        /// <summary>
        /// Takes 29 and splits the enum by number: any member with a greater value is one of the
        /// status effects listed below.
        /// </summary>
        ___STATUSEFFECTS___,
 
        /// <summary>
        /// The ten tier-one stat-ups take 30 to 39 in the order MaxHP, Attack, Defence, Speed,
        /// Skill, Grit, DodgeChance, Accuracy, CriticalDamage, CriticalChance. Adding or removing
        /// any member above shifts them all.
        /// </summary>
        MaxHPUpOne              ,
        AttackUpOne             ,
        DefenceUpOne            ,
        SpeedUpOne              ,
        SkillUpOne              ,


        GritUpOne               ,
        DodgeChanceUpOne        ,
        AccuracyUpOne           ,
        CriticalDamageUpOne     ,
        CriticalChanceUpOne     ,


        /// <summary>
        /// Tier two repeats the same stat order at 40 to 49, so a stat's tier-two value is its
        /// tier-one value plus 10, e.g. AttackUpOne 31 and AttackUpTwo 41.
        /// </summary>
        MaxHPUpTwo              ,
        AttackUpTwo             ,
        DefenceUpTwo            ,
        SpeedUpTwo              ,
        SkillUpTwo              ,

        GritUpTwo               ,
        DodgeChanceUpTwo        ,
        AccuracyUpTwo           ,
        CriticalDamageUpTwo     ,
        CriticalChanceUpTwo     ,


        Bodyguard               ,
        Deathproof              ,
        HealOverTime            ,
        Retribution             ,
        Stealth                 ,
        Taunt                   ,
        DebuffImmunity          ,


        /// <summary>
        /// Stat-downs keep the stat-up order, so each one is its stat-up plus 27, e.g. AttackUpOne
        /// 31 and AttackDownOne 58, or AttackUpTwo 41 and AttackDownTwo 68.
        /// </summary>
        MaxHPDownOne             ,
        AttackDownOne            ,
        DefenceDownOne           ,
        SpeedDownOne             ,
        SkillDownOne             ,

        GritDownOne              ,
        DodgeChanceDownOne       ,
        AccuracyDownOne          ,
        CriticalDamageDownOne    ,
        CriticalChanceDownOne    ,

        MaxHPDownTwo             ,
        AttackDownTwo            ,
        DefenceDownTwo           ,
        SpeedDownTwo             ,
        SkillDownTwo             ,

        GritDownTwo              ,
        DodgeChanceDownTwo       ,
        AccuracyDownTwo          ,
        CriticalDamageDownTwo    ,
        CriticalChanceDownTwo    ,

        /// <summary>
        /// Negative special effects follow the twenty stat-down members, starting at 57 + 20 = 77.
        /// Bodyguard through DebuffImmunity take 50 to 56, and MaxHPDownOne starts at 57.
        /// </summary>
        AbilityBlock            ,
        DamageOverTime          ,
        Daze                    ,
        Debilitate              ,
        Stun                    ,
        TimeBomb                ,
        BuffImmunity            ,
        Overworked              ,
        Vulnerability           ,
        SpaceMadness            ,
        Clumsy                  , 
        Prepared                ,
        Dodgy                   ,

        /// <summary>
        /// The five tokens follow Dodgy (89) and take 90 to 94, from TerminationToken to
        /// WindUpToken.
        /// </summary>
        TerminationToken        ,
        CourageToken            ,
        ReviveToken             ,
        InfestationToken        ,
        WindUpToken             ,
        
        /// <summary>
        /// TestOne to TestTen take 95 to 104, the last values in the enum.
        /// </summary>
        TestOne                ,
        TestTwo                ,
        TestThree              ,
        TestFour               ,
        TestFive               ,
        TestSix                ,
        TestSeven              ,
        TestEight              ,
        TestNine               ,
        TestTen                ,


    }
}
