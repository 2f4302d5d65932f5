/*
 * Ability ranks and the cost of ranking up. A rank holds its unlock level, localization keys,
 * cooldowns and status effects, which it parses from a bracketed string.
 * AbilityCostTierRank.CanUpgrade only checks the current player's inventory and the minifig's gear
 * level and level, and spends nothing.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Ixtarex.Util;
using Common;

namespace Game
{
    public class AbilityRank
    {
        public int UnlockLevel { get; set; } = 1;
        public string PreviousLoc { get; set; } = "";
        public string DescriptionLoc { get; set; } = "";
        public int Cooldown { get; set; } = 0;
        public int InitialCooldown { get; set; } = 0;
        /// <summary>
        /// Setting this replaces StatusEffectTypes. For "[X][Y]", removing "[" gives "X]Y]", and
        /// splitting on "]" gives "X", "Y" and a trailing empty entry. Any entry that parses to
        /// None is skipped.
        /// </summary>
        public string StatusEffects
        {
            set
            {
                List<string> effectStringList = value.Replace("[", "").Split(']').ToList();
                StatusEffectTypes = new List<StatusEffectType>();
                foreach(string effect in effectStringList)
                {
                    StatusEffectType parsedEnum;
                    Enum.TryParse(effect, out parsedEnum);
                    if(parsedEnum != StatusEffectType.None)
                        StatusEffectTypes.Add(parsedEnum);
                }
            }
        }
        public List<StatusEffectType> StatusEffectTypes { get; private set;} = new List<StatusEffectType>();
    }

    public class AbilityCostTierRank
    {
        public int Rank = 0;
        public Dictionary<string, long> Cost = new Dictionary<string, long>();

        /// <summary>
        /// Every Cost entry must be held in the inventory. The minifig's gear level must reach
        /// RequiredGearLevel. The rank at index currentRank must exist, and its UnlockLevel must
        /// not exceed the minifig's level.
        /// </summary>
        public bool CanUpgrade(MinifigGrowth minifig, MinifigAbilityItem ability, int currentRank)
        {

            PlayerInventory inv = PlayerProfile.Instance.InventoryData;
            foreach (var kvp in Cost)
            {
                if (inv.ItemCount(kvp.Key) < kvp.Value) return false;
            }

            if (minifig.Gear.Level < ability.RequiredGearLevel) return false;
            if (currentRank >= ability.Ranks.Count || ability.Ranks[currentRank].UnlockLevel > minifig.Level) return false;
            return true;
        }

    }
}
