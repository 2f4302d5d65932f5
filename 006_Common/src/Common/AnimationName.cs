/*
 * Holds the clip and animated-object names that code uses to look up minifig and UI animations by
 * string. They fall into combat clips, shelf and dialog poses, world movement clips, and
 * object-level effect names.
 */
namespace Common {
    public static class AnimationName {

        // Combat List
        // Clip Name
        public const string kEnter = "battle_enter";
        public const string kHealedUp = "battle_heal";
        public const string kBattleIdlePlayer = "battle_idle_player";
        public const string kBattleIdleEnemy = "battle_idle_enemy";
        public const string kBattleIdleDamage = "battle_idle_damaged";
        public const string kIdleWounded = "battle_idle_wounded";
        /// <summary>
        /// The attack clips differ only in their numeric suffix, with 0 for the normal attack and 1
        /// for the finishing one.
        /// </summary>
        public const string kAttack = "battle_attack_0";
        public const string kFinishingAttack = "battle_attack_1";
        public const string kAttackAway = "battle_attack_out";
        public const string kAttackToward = "battle_attack_in";
        public const string kAbility0 = "battle_ability_0";
        public const string kAbility1 = "battle_ability_1";
        public const string kVictory = "battle_victory";
        public const string kMinifigHit = "battle_hit";
        public const string kMinifigDodge = "battle_dodge";
        public const string kMinifigDie = "battle_die";
        public const string kMinifigStunned = "battle_stunned";

        // World List combat clips
        public const string kMinifigSetLoop = "shelf_loop";
        public const string kMinifigMisfitLoop = "shelf_loop_default";
        public const string kTeamLoadoutPose = "dialog";

        // World List - Clip Name
        public const string kMinifigWalk = "walk";
        public const string kMinifigRun = "run";
        public const string kMinifigDash = "dash";
        public const string kMinifigIdle = "idle";
        public const string kMinifigResult = "result_pos";
        public const string kMinifigGacha = "gacha";
        public const string kMinifigDetailsIdle = "details_idle";
        
        //Jump UI
        public const string kIdleTap = "level_up";

        // World List - Animated Object Name
        public const string kVFX = "vfx_trigger";
        /// <summary>
        /// These name animated objects rather than minifig clips, so they are looked up on a
        /// scene's objects by name.
        /// </summary>
        public const string kAssembly = "assembly";
        public const string kLevelUp = "level_up";
        public const string kAssemblyIdle = "assembly_idle";
        public const string kRankUp = "rank_up";
        public const string kRankUpIdle = "rank_up_idle";
        public const string kBodyguard = "battle_bodyguard";
    }
}
