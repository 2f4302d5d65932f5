using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game
{
    // BattleRestrictions:  Which team compositions are allowed/recommended in this battle?
    [Component("Action Phase/BattleRestrictions", false)]
    public class BattleRestrictions : GameComponent
    {
        // Description referencing localized text, displayed in battle info UI
        public string Description { get; set; }

        // Required minifigs + sets for team entry, with their min ranks
        public int RequiredMinifigRank { get; set; } = 1;
        /// <summary>
        /// These are checked against RequiredMinifigRank. An empty list means no minifig is
        /// required.
        /// </summary>
        public List<string> RequiredMinifigs { get; set; } = new List<string>();
        public int RequiredSetRank { get; set; } = 1;
        /// <summary>
        /// An empty string means no particular set is required.
        /// </summary>
        public string RequiredSet { get; set; } = string.Empty;

        // The minifigs/sets that are allowed to be selected by the player for a team
        public List<BattleFilter> MinifigFilters { get; set; } = new List<BattleFilter>() { new BattleFilter() };
        /// <summary>
        /// Each list starts with one default filter of type Available.
        /// </summary>
        public List<BattleFilter> SetFilters { get; set; } = new List<BattleFilter>() { new BattleFilter() };

        // Recommended level and GearTier for a team that wants to complete the battle on 3 stars
        public int RecommendedLevel { get; set; } = 1;
        public int RecommendedGearTier { get; set; } = 1;

        // Requirements for battle participants
        [Range(1, 5)] public int NumMinifigsRequired { get; set; } = 1;
        public bool IsSetRequired { get; set; } = true;
    }

    public class BattleFilter
    {
        public BattleFilterType FilterType { get; set; } = BattleFilterType.Available;
        public string TagID { get; set; } = string.Empty;
    }
}
