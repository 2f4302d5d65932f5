namespace Game
{
    using System.ComponentModel;
    using System.Collections.Generic;

    using Ixtarex.Engine;

    /// <summary>
    /// Component class for all general ability settings used throughout the lifespan of the game.
    /// </summary>
    public class GeneralAbilitySettings : GameComponent
    {
        /// <summary>
        /// The target of this ability.
        /// </summary>
        public Ability.ImpactType ImpactType { get; set; } = Ability.ImpactType.Active;

        /// <summary>
        /// The targeting type of this ability. Melee, Ranged, Throw, etc.
        /// </summary>
        public Ability.AttackRangeType AttackRange { get; set; } = Ability.AttackRangeType.Melee;

        /// <summary>
        /// Which side this ability is aimed at. It defaults to Enemy, so an ability meant for
        /// allies must set it explicitly.
        /// </summary>
        public AbilityTargetType TargetType { get; set; } = AbilityTargetType.Enemy;

        /// <summary>
        /// Damage category dealt by the ability. It is independent of AttackRange, so a ranged
        /// ability can still deal physical damage unless configured otherwise.
        /// </summary>
        public Ability.DamageType DamageType { get; set; } = Ability.DamageType.Physical;

        /// <summary>
        /// Whether or not this is an ultimate ability that builds ultimate charges for a minifig.
        /// </summary>
        public bool IsUltimate { get; set; } = false;

        /// <summary>
        /// Amount of ultimate charges this ability grants to the user on procs.
        /// </summary>
        public int UltimateCharge { get; set; } = 1;

        /// <summary>
        /// Cooldown in turns before this ability is usable again after use.
        /// </summary>
        public int Cooldown { get; set; } = 0;

        /// <summary>
        /// List of the ability effects attached to this ability.
        /// </summary>
        [Browsable(false)]
        public List<AbilityEffectDescription> AbilityEffectDescriptions { get; set; } = new List<AbilityEffectDescription>();
    }
}
