/*
 * Describes one battle as editor-set data: costs, loot flags, node type, enemy set, battlefield
 * template and victory condition. It also gathers enemy waves from a child object when the
 * component is created. GetRewards and GetAllies look up sibling components on the same
 * GameObject, and GetRewards also sorts the reward list in place with OrganizeRewards before
 * returning it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Action Phase/Data/BattleDefinition", false)]
    public class BattleDefinition : GameComponent
    {
        public string BattleName { set; get; }
        public string DescriptionLoc { set; get; }
        public string StrategyLoc { set; get; }

        [FileName("Image Path", "*.*")]
        public string TitleImage { set; get; }

        public int EnemySetRank { get; set; } = 1;
        public int EnergyCost { set; get; }
        public bool CanLoot { set; get; }

        public CampaignCapKeys.NodeCapType NodeType { get; set; }
        public bool IsSharedNodeType
        {
            get
            {
                // Every challenge variant and EventShared count as shared; Normal, Hard, Mashup,
                // EventNormal and any value not listed here return false.
                switch (NodeType)
                {
                    case CampaignCapKeys.NodeCapType.Normal:
                    case CampaignCapKeys.NodeCapType.Hard:
                    case CampaignCapKeys.NodeCapType.Mashup:
                    case CampaignCapKeys.NodeCapType.EventNormal:
                        return false;
                    case CampaignCapKeys.NodeCapType.Challenge:
                    case CampaignCapKeys.NodeCapType.ChallengeScroll:
                    case CampaignCapKeys.NodeCapType.ChallengeMaterials:
                    case CampaignCapKeys.NodeCapType.ChallengeCoins:
                    case CampaignCapKeys.NodeCapType.ChallengeGear1:
                    case CampaignCapKeys.NodeCapType.ChallengeGear2:
                    case CampaignCapKeys.NodeCapType.ChallengeGear3:
                    case CampaignCapKeys.NodeCapType.EventShared:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public int LootCost { set; get; }
        public int SkipTimerCost { set; get; }
        public bool CinematicIntro { get; set; }

        [FileName("Template Path", "*.tx")]
        public string BattleFieldTemplatePath { set; get; }

        public string OnBattleEndDialogueKey { set; get; }

        [Choice("SetIds")]
        public string EnemySetId { set; get; }

        public VictoryCondition VictoryCondition { get; set; } = VictoryCondition.DefeatAllEnemies;

        public string TemplatePath
        {
            // Direct cast: if the owning object's template is not a TNode this throws
            // InvalidCastException rather than returning null.
            get { return ((Ixtarex.Templates.TNode)GameObject.Template).SourceName; }
        }

        [Browsable(false)]
        public List<EnemyWave> Waves { get; set; } = new List<EnemyWave>();

        public BattleRewards GetRewards()
        {
            BattleRewards comp = GameObject.GetComponent<BattleRewards>();

            // The assert only reports a missing component; execution continues and null is
            // returned to the caller.
            LogUtils.Assert(comp is object, "No rewards found on current battle definition");

            if (comp is object && comp.Rewards is object)
            {
                // Sorting happens on every call and reorders the component's own list, so callers
                // holding that list see the new order.
                comp.Rewards.Sort(OrganizeRewards);
            }

            return comp;
        }

        public MinifigAllyComponent GetAllies()
        {
            MinifigAllyComponent comp = GameObject.GetComponent<MinifigAllyComponent>();
            return comp;
        }

        /// <summary>
        /// Comparison for List.Sort: first-time rewards come before all others. When the types
        /// differ, the lower enum value comes first, except that a Currency entry on the lower side
        /// goes first only for the two hard-currency keys and otherwise goes after the other entry.
        /// </summary>
        public int OrganizeRewards(RewardInfo a, RewardInfo b)
        {
            if (a.FirstTimeReward && !b.FirstTimeReward)
                return -1;
            if (!a.FirstTimeReward && b.FirstTimeReward)
                return 1;
            if (a.RewardType < b.RewardType)
            {
                if (a.RewardType == InventoryItemType.Currency)
                {
                    if (a.Key == "HardCurrency" || a.Key == "PaidHardCurrency")
                        return -1;
                    return 1;
                }
                return -1;
            }
            if (a.RewardType > b.RewardType)
            {
                if (b.RewardType == InventoryItemType.Currency)
                {
                    if (b.Key == "HardCurrency" || b.Key == "PaidHardCurrency")
                        return 1;
                    return -1;
                }
                return 1;
            }

            // Within currency the intended order is hard currency, then SoftCurrency, then
            // ProfileXP; unlisted keys come last.
            if (a.RewardType == InventoryItemType.Currency && b.RewardType == InventoryItemType.Currency)
            {
                // Keys of the same rank compare as equal.
                return CurrencyRank(a.Key).CompareTo(CurrencyRank(b.Key));
            }
            // All other pairs of the same type compare as equal, and List.Sort is not stable, so
            // their relative order may change between calls.
            return 0;
        }

        private static int CurrencyRank(string key)
        {
            // Example: PaidHardCurrency ranks 0 and ProfileXP ranks 2, so the comparison above
            // returns -1 and the paid currency sorts first.
            if (key == "HardCurrency" || key == "PaidHardCurrency")
                return 0;
            if (key == "SoftCurrency")
                return 1;
            if (key == "ProfileXP")
                return 2;
            return 3;
        }

        protected override void OnCreate()
        {
            // If no Waves child exists, or it has no EnemyWave components, Waves keeps whatever
            // list it already held.
            var Children = GameObject.GetChildByName("Waves", false);
            if (Children is object)
            {
                var availables = Children.GetComponents<EnemyWave>();
                if (availables.Any())
                {
                    Waves = new List<EnemyWave>(availables);
                    // Names compare as plain strings, not numbers: Wave10 sorts before Wave2.
                    Waves.Sort((A, B) => string.Compare(A.Name, B.Name));
                }
            }
        }
    }
}
