/*
 * Describes one ability: its per-rank effect lists, cooldown, kind, range, target, damage type,
 * ultimate data, animation and UI text, all fixed at construction. Each entry of
 * AbilityEffectsInfos is a rank unlocked at its RequiredLevel. GetHighestUnlockedRank maps a
 * minifig's level to a 1-based rank among those entries.
 */
using System;
using System.Linq;
using Ixtarex.Util;

namespace Game
{
    public class Ability
    {
        public string AttackTemplate { get; } = string.Empty;
        public AbilityEffectsInfo[] AbilityEffectsInfos { get; }
        /// <summary>
        /// Flattens the effects of every rank, locked or not, in array order, and is re-evaluated
        /// on each enumeration.
        /// </summary>
        public System.Collections.Generic.IEnumerable<AbilityEffect> Effects => AbilityEffectsInfos.SelectMany(a => a.AbilityEffects);

        public int Cooldown { get; }
        public ImpactType Impact { get; }
        public AttackRangeType AttackRange { get; }
        public AbilityTargetType Target { get; }
        public DamageType Damage { get; }
        public bool IsUltimate { get; }
        public int UltimateCharge { get; }
        public string AnimationName { get; }
        public UIInfo AbilityUIInfo { get; }

        public Ability(
            AbilityEffectsInfo[] abilityEffectsInfos, 
            int cooldown, 
            ImpactType impact, 
            AttackRangeType attackRange, 
            AbilityTargetType target, 
            DamageType damage, 
            bool isUltimate, 
            int ultimateCharge, 
            string animationName,
            string attackTemplate,
            UIInfo uiInfo
        )
        {
            // An empty array is rejected, so a constructed ability has at least one rank.
            if (!abilityEffectsInfos.Any())
            {
                throw new ArgumentException("'abilityEffectsInfos' are empty!");
            }
            AbilityEffectsInfos = abilityEffectsInfos ?? throw new NullReferenceException("'abilityEffectsInfos' cannot be null!");
            Cooldown = cooldown;
            Impact = impact;
            AttackRange = attackRange;
            Target = target;
            Damage = damage;
            IsUltimate = isUltimate;
            UltimateCharge = ultimateCharge;
            AnimationName = animationName;
            AttackTemplate = attackTemplate;
            AbilityUIInfo = uiInfo ?? throw new NullReferenceException("'uiInfo' cannot be null!");
        }

        /// <summary>
        /// Example: IconName "fireball" with isReady true gives
        /// "Menus/images/abilities/fireball_ready.png"; false gives the "_charging" file instead.
        /// </summary>
        public string GetIconPath(bool isReady)
        {
            return "Menus/images/abilities/" + AbilityUIInfo.IconName + (isReady ? "_ready" : "_charging") + ".png";
        }

        /// <summary>
        /// Takes the last entry in array order whose RequiredLevel the growth level meets and
        /// returns its index plus one. With levels 1, 5 and 10 and growth level 7, the entry at
        /// index 1 matches and the rank is 2. This is the highest met rank only when the array is
        /// ordered by ascending RequiredLevel.
        /// </summary>
        public int GetHighestUnlockedRank(MinifigGrowth growth)
        {
            return MoreLinq.IndexOf(AbilityEffectsInfos, AbilityEffectsInfos
                .LastOrDefault(info => info.RequiredLevel <= growth.Level)) + 1;
        }

        public enum ImpactType
        {
            Active,
            Passive
        }

        public enum AttackRangeType
        {
            Melee,
            Ranged,
            Stationary
        }

        public enum DamageType
        {
            Physical
        }

        public class UIInfo
        {
            public string Title { get; } = string.Empty;
            public string Description { get; } = string.Empty;
            public string IconName { get; } = string.Empty;

            public UIInfo(string title, string description, string iconName)
            {
                Title = title;
                Description = description;
                IconName = iconName;
            }
        }
    }
}
