/*
 * Holds one ability's per-battle cooldown state and its usability check for a minifig. Initialize
 * must run first. It stores the owning minifig, derives the ability's rank from the minifig's
 * growth table or from the owning set's rank, and pushes that rank into AbilityScript. For non-set
 * abilities it also builds UISettings from the database and seeds MaxCooldown and CurrentCooldown
 * from that rank's row. IsAvailable then combines a zero CurrentCooldown with CheckRequirement,
 * while ReduceCooldown and ReduceMaxCooldown let other code shorten waits and keep CurrentCooldown
 * within 0 to MaxCooldown.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime;

    using Ixtarex.Engine;
    using Ixtarex.Util;
    using System.ComponentModel;
    using Common;

    /// <summary>
    /// Base ability component class.
    /// </summary>
    [Component("Minifig/Ability/AbilityComponent", false)]
    public class AbilityComponent : GameComponent
    {
        /// <summary>
        /// Extra battle condition an ability can demand on top of being off cooldown; it is
        /// evaluated by CheckRequirement.
        /// </summary>
        public enum AbilityRequirement
        {
            None,
            HasDeadAlly
        }

        /// <summary>
        /// MaxCooldown - Cooldown dictates how many turns this ability is unusable after being used.
        /// </summary>
        [Description("Deprecated, please set this in the minifig excel")]
        public int MaxCooldown { get; set; }

        public bool HasTag(AbilityTags tag)
        {
            return Tags.Contains(tag);
        }

        [Description("For future mode when Cooldown persists through battles")]
        public int CurrentCooldown { get; set; }

        public bool CheckRequirement()
        {
            // Only HasDeadAlly adds a condition: the minifig's own side is chosen from
            // BattleManager, and the ability is blocked while that side has no dead minifigs. Any
            // other requirement passes, and Minifig must already be set by Initialize.
            if (Requirement == AbilityRequirement.HasDeadAlly)
            {
                BattleTeam team = Minifig.IsPlayerTeam == true ?
                    BattleManager.Instance.PlayerTeam : BattleManager.Instance.EnemyTeam;

                if (team.DeadMinifigs.Count == 0)
                    return false;
            }
            return true;
        }

        public bool ReduceCooldown(int amount = 1)
        {
            // Clamping keeps the value between 0 and MaxCooldown. With CurrentCooldown 1 and
            // amount 2, the result -1 becomes 0 and the method returns true. With 3, amount 1 and
            // MaxCooldown 4, it becomes 2 and returns false. A negative amount raises the cooldown
            // but never past MaxCooldown.
            CurrentCooldown = (int)MathUtils.Clamp(CurrentCooldown - amount, 0, MaxCooldown);

            if (CurrentCooldown == 0)
                return true;

            return false;
        }

        public bool ReduceMaxCooldown(int amount = 1)
        {
            // MaxCooldown stops at 0, then CurrentCooldown is clamped to the new maximum so it
            // never exceeds it: MaxCooldown 3, CurrentCooldown 3 and amount 1 give 2 and 2. The
            // return value reports whether the maximum reached 0, not the current cooldown.
            MaxCooldown = Math.Max(MaxCooldown - amount, 0);
            CurrentCooldown = Convert.ToInt32(MathUtils.Clamp(CurrentCooldown, 0, MaxCooldown));

            if (MaxCooldown == 0)
                return true;

            return false;
        }

        public bool IsUltimate { get; set; }

        public virtual bool IsAvailable { get { return CurrentCooldown == 0 && CheckRequirement(); } }

        public MinifigAPController Minifig { get; protected set; }

        public AbilityScriptComponent AbilityScript { get; set; }

        public ActionPhaseAbilityController Controller { get; set; }

        public AbilityUISettings UISettings { get; set; }

        public AbilityRequirement Requirement { get; set; } = AbilityRequirement.None;
        public List<AbilityTags> Tags { get; set; } = new List<AbilityTags>();
        public string AbilityId { get; set; } = "Basic";

        /// <summary>
        /// Key of the owning set, used by GetSetAbilityRank for the database and profile lookups.
        /// </summary>
        public string SetId = string.Empty;
        /// <summary>
        /// Makes GetSetAbilityRank read the enemy-side rank source instead of the player's.
        /// </summary>
        public bool IsEnemy = false;
        /// <summary>
        /// Defaults to 1 and is replaced by Initialize with the derived rank.
        /// </summary>
        public int Rank = 1;

        public bool Passive { get; set; } = false;

        /// <summary>
        /// Initialize CurrentCooldown and MaxCooldown according to the ability rank.
        /// </summary>
        public virtual void Initialize(MinifigAPController minifig, bool isSetAbility = false)
        {
            // Stored first because the rank and UI lookups below read Minifig. AbilityScript must
            // already be assigned, since both branches write its rank.
            Minifig = minifig;
            if (isSetAbility)
            {
                // Set abilities only receive a rank; they get no UISettings here and keep their
                // existing cooldown values.
                Rank = GetSetAbilityRank();
                AbilityScript.AbilityRank = Rank;
            }
            else
            {
                Rank = GetAbilityRank();
                AbilityScript.AbilityRank = Rank;

                CreateUISettings();

                // AbilityRank is 1-based while the rank rows are 0-based, so rank 1 reads row 0,
                // and the Max keeps a rank of 0 at row 0.
                int rank = Math.Max(0, AbilityScript.AbilityRank - 1);
                LogUtils.Assert(UISettings.Item.Ranks.Count >= AbilityScript.AbilityRank, "Ability Rank shouldn't be greater than the actual ability's max rank.");
                // With sandbox cooldowns disabled, every ability gets a one-turn maximum. The
                // starting cooldown is then clamped to the maximum, so an InitialCooldown of 5
                // with MaxCooldown 3 starts at 3.
                MaxCooldown = SandboxBootstrapper.CooldownsDisabled ? 1 : UISettings.Item.Ranks[rank].Cooldown;
                CurrentCooldown = (int)MathUtils.Clamp(UISettings.Item.Ranks[rank].InitialCooldown, 0, MaxCooldown);
            }
        }

        private int GetAbilityRank()
        {
            // The ability's slot is the number of abilities already in the minifig's list, so the
            // result depends on abilities being initialized in the order they are added: with two
            // already present, AbilityRanks[2] is used. Slots past the end of the growth table get
            // rank 1.
            int index = Minifig.AbilitiesComponent.Abilities.Count;

            if (index < Minifig.Data.Growth.AbilityRanks.Length)
            {
                return Minifig.Data.Growth.AbilityRanks[index];
            }
            else
                return 1;
        }

        private int GetSetAbilityRank()
        {
            // A missing database instance, an unknown set, a set without abilities, or a first
            // ability without ranks all fall through to rank 1.
            SetItem set = GameDatabase.Instance?.TryGetSetItem(SetId);
            // Use rank of first ability as all ability need same rank
            if (set != null && set.Abilities.Count > 0)
            {
                AbilityItem item = set.Abilities[0];
                if (item.Ranks.Count > 0)
                {

                    // The profile data is fetched on every path below, but it is only used for a
                    // player set outside sandbox and simulation.
                    LegoSetData data = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(SetId);
                    LogUtils.Assert(data != null, "Unable to get LegoSetData for " + SetId + "."); // we shouldn't have sets that don't exist

                    // Rank source by mode: sandbox uses the current battle's enemy rank or the
                    // sandbox player rank. Combat simulation uses team two for enemies and team
                    // one otherwise. Normal play uses the battle's enemy rank or the profile's set
                    // rank, or 1 when there is no profile data.
                    if (SandboxBootstrapper.InSandboxMode)
                    {
                        if (IsEnemy)
                        {
                            return ActionPhaseDataManager.Instance.CurrentBattle.EnemySetRank;
                        }
                        else
                        {
                            return SandboxBootstrapper.Instance.PlayerSetRank;
                        }
                    }
                    else if (CombatSimulationManager.Instance != null)
                    {
                        CombatSimulationManager team_manager = CombatSimulationManager.Instance;

                        if (IsEnemy) return team_manager.CurrentTeamTwoSetRank;
                        return team_manager.CurrentTeamOneSetRank;
                    }
                    else
                    {
                        if (IsEnemy)
                        {
                            return ActionPhaseDataManager.Instance.CurrentBattle.EnemySetRank;
                        }
                        else
                        {
                            return data?.Rank ?? 1;
                        }
                    }
                }
            }

            return 1;
        }

        private void CreateUISettings()
        {
            // Guards against building the settings twice; a second call logs an error and keeps
            // the first instance.
            if (UISettings != null)
            {
                LogUtils.Error("UISettings already exists for " + Minifig.StoreId + ":" + AbilityId);
                return;
            }

            // item stays null when the minifig or its ability entry is absent; the settings are
            // still created and Init receives that null.
            MinifigAbilityItem item = null;
            MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(Minifig.StoreId);

            if (minifigItem != null)
            {
                if (minifigItem.Abilities.ContainsKey(AbilityId))
                {
                    item = minifigItem.Abilities[AbilityId];
                }
            }

            LogUtils.Assert(item != null, "Could not find ability " + AbilityId + " for " + Minifig.StoreId + ", please check ability template and .xlsx file");
            UISettings = new AbilityUISettings();
            UISettings.Init(item);
        }
    }
}
