/*
 * Lists status effect kinds as an implicitly numbered enum: ten tier-one stat raises, the same ten
 * at tier two, named effects, the matching twenty stat lowerings, more named effects and tokens,
 * then test entries.
 */
namespace Game
{
    /// <summary>
    /// The ten stats keep one order in every tier block, so a stat's tier-two value is its tier-one
    /// value plus ten, for example AttackUpOne 2 and AttackUpTwo 12, or AttackDownOne 29 and
    /// AttackDownTwo 39.
    /// </summary>
    public enum StatusEffectType
    {
          /// <summary>
          /// None is 0; inserting a member shifts the value of every later one.
          /// </summary>
          None
        , MaxHPUpOne
        , AttackUpOne
        , DefenceUpOne
        , SpeedUpOne
        , SkillUpOne
        , GritUpOne
        , DodgeChanceUpOne
        , AccuracyUpOne
        , CriticalDamageUpOne
        , CriticalChanceUpOne
        , MaxHPUpTwo
        , AttackUpTwo
        , DefenceUpTwo
        , SpeedUpTwo
        , SkillUpTwo
        , GritUpTwo
        , DodgeChanceUpTwo
        , AccuracyUpTwo
        , CriticalDamageUpTwo
        , CriticalChanceUpTwo
        , Bodyguard
        , Deathproof
        , HealOverTime
        , Retribution
        , Stealth
        , Taunt
        , DebuffImmunity
        , MaxHPDownOne
        , AttackDownOne
        , DefenceDownOne
        , SpeedDownOne
        , SkillDownOne
        , GritDownOne
        , DodgeChanceDownOne
        , AccuracyDownOne
        , CriticalDamageDownOne
        , CriticalChanceDownOne
        , MaxHPDownTwo
        , AttackDownTwo
        , DefenceDownTwo
        , SpeedDownTwo
        , SkillDownTwo
        , GritDownTwo
        , DodgeChanceDownTwo
        , AccuracyDownTwo
        , CriticalDamageDownTwo
        , CriticalChanceDownTwo
        , AbilityBlock
        , DamageOverTime
        , Daze
        , Debilitate
        , Stun
        , TimeBomb
        , BuffImmunity
        , Overworked
        , Vulnerability
        , SpaceMadness
        , Clumsy
        , Prepared
        , Dodgy
        , TerminationToken
        , CourageToken
        , ReviveToken
        , InfestationToken
        , WindUpToken
        , TestOne
        , TestTwo
        , TestThree
        , TestFour
        , TestFive
        , TestSix
        , TestSeven
        , TestEight
        , TestNine
        , TestTen
    }
}
