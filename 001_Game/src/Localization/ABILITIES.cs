/*
 * Declares one public static string per entry, each holding the text "ABILITIES." followed by the
 * field's own name, so ABILITIES.MOD_STUN reads back as "ABILITIES.MOD_STUN". Nothing is computed:
 * the static initializers assign the values when the class is first touched, and callers only read
 * them. The fields fall into several runs. Each run is in alphabetical order, with an underscore
 * and any digit sorting ahead of letters, and most MOD_ names have a twin ending in _DESC. Every
 * entry keeps its string equal to its field's qualified name.
 */
namespace Game.Localization
{
    /// <summary>
    /// The class is not static and declares no constructor, so new ABILITIES() compiles and yields
    /// an object with no data; every member is static and is reached through the type name.
    /// </summary>
    public class ABILITIES
    {

        /// <summary>
        /// The fields are static but neither const nor readonly, so they cannot appear as switch
        /// case labels, attribute arguments or default parameter values, and an assignment anywhere
        /// in the program replaces the value every later reader sees. The four ABILITY_TYPE_
        /// entries, unlike most MOD_ ones, have no _DESC twin.
        /// </summary>
        public static string ABILITY_TYPE_BASIC = "ABILITIES.ABILITY_TYPE_BASIC";
        public static string ABILITY_TYPE_PASSIVE = "ABILITIES.ABILITY_TYPE_PASSIVE";
        public static string ABILITY_TYPE_SPECIAL = "ABILITIES.ABILITY_TYPE_SPECIAL";
        public static string ABILITY_TYPE_ULTIMATE = "ABILITIES.ABILITY_TYPE_ULTIMATE";
        /// <summary>
        /// Each MOD_ name in this run is followed by its _DESC twin with the same stem, the pair
        /// holding "ABILITIES.MOD_ABILITYBLOCK" and "ABILITIES.MOD_ABILITYBLOCK_DESC"; adding an
        /// entry here usually means adding both lines, each string copied from its field name.
        /// </summary>
        public static string MOD_ABILITYBLOCK = "ABILITIES.MOD_ABILITYBLOCK";
        public static string MOD_ABILITYBLOCK_DESC = "ABILITIES.MOD_ABILITYBLOCK_DESC";
        public static string MOD_BUFF_IMMUNITY = "ABILITIES.MOD_BUFF_IMMUNITY";
        public static string MOD_BUFF_IMMUNITY_DESC = "ABILITIES.MOD_BUFF_IMMUNITY_DESC";
        public static string MOD_CLUMSY = "ABILITIES.MOD_CLUMSY";
        public static string MOD_CLUMSY_DESC = "ABILITIES.MOD_CLUMSY_DESC";
        public static string MOD_CONFUSED = "ABILITIES.MOD_CONFUSED";
        public static string MOD_CONFUSED_DESC = "ABILITIES.MOD_CONFUSED_DESC";
        public static string MOD_DAMAGEOVERTIME = "ABILITIES.MOD_DAMAGEOVERTIME";
        public static string MOD_DAMAGEOVERTIME_DESC = "ABILITIES.MOD_DAMAGEOVERTIME_DESC";
        public static string MOD_DAZE = "ABILITIES.MOD_DAZE";
        public static string MOD_DAZE_DESC = "ABILITIES.MOD_DAZE_DESC";
        public static string MOD_DEBILITATE = "ABILITIES.MOD_DEBILITATE";
        public static string MOD_DEBILITATE_DESC = "ABILITIES.MOD_DEBILITATE_DESC";
        public static string MOD_OVERWORKED = "ABILITIES.MOD_OVERWORKED";
        public static string MOD_OVERWORKED_DESC = "ABILITIES.MOD_OVERWORKED_DESC";
        public static string MOD_STUN = "ABILITIES.MOD_STUN";
        public static string MOD_STUN_DESC = "ABILITIES.MOD_STUN_DESC";
        public static string MOD_TIMEBOMB = "ABILITIES.MOD_TIMEBOMB";
        public static string MOD_TIMEBOMB_DESC = "ABILITIES.MOD_TIMEBOMB_DESC";
        public static string MOD_VULNERABLE = "ABILITIES.MOD_VULNERABLE";
        public static string MOD_VULNERABLE_DESC = "ABILITIES.MOD_VULNERABLE_DESC";
        /// <summary>
        /// A new alphabetical run starts here instead of continuing the one above, which is why
        /// MOD_ACCURACY_DOWN_2 follows MOD_VULNERABLE_DESC; a new field goes at its alphabetical
        /// place within one run, not at the end of the class.
        /// </summary>
        public static string MOD_ACCURACY_DOWN_2 = "ABILITIES.MOD_ACCURACY_DOWN_2";
        public static string MOD_ACCURACY_DOWN_2_DESC = "ABILITIES.MOD_ACCURACY_DOWN_2_DESC";
        public static string MOD_ATTACK_DOWN_2 = "ABILITIES.MOD_ATTACK_DOWN_2";
        public static string MOD_ATTACK_DOWN_2_DESC = "ABILITIES.MOD_ATTACK_DOWN_2_DESC";
        public static string MOD_CRITICAL_DAMAGE_DOWN_2 = "ABILITIES.MOD_CRITICAL_DAMAGE_DOWN_2";
        public static string MOD_CRITICAL_DAMAGE_DOWN_2_DESC = "ABILITIES.MOD_CRITICAL_DAMAGE_DOWN_2_DESC";
        public static string MOD_CRITICAL_DOWN_2 = "ABILITIES.MOD_CRITICAL_DOWN_2";
        public static string MOD_CRITICAL_DOWN_2_DESC = "ABILITIES.MOD_CRITICAL_DOWN_2_DESC";
        /// <summary>
        /// Because an underscore sorts ahead of letters, MOD_CRITICAL_DAMAGE_DOWN_2 and
        /// MOD_CRITICAL_DOWN_2 come before MOD_CRITICALDAMAGEDOWN. Names with and without the _2
        /// suffix are distinct fields with distinct strings, so reading one never gives the other's
        /// value.
        /// </summary>
        public static string MOD_CRITICALDAMAGEDOWN = "ABILITIES.MOD_CRITICALDAMAGEDOWN";
        public static string MOD_CRITICALDAMAGEDOWN_DESC = "ABILITIES.MOD_CRITICALDAMAGEDOWN_DESC";
        public static string MOD_CRITICALDOWN = "ABILITIES.MOD_CRITICALDOWN";
        public static string MOD_CRITICALDOWN_DESC = "ABILITIES.MOD_CRITICALDOWN_DESC";
        public static string MOD_DEFENSE_DOWN_2 = "ABILITIES.MOD_DEFENSE_DOWN_2";
        public static string MOD_DEFENSE_DOWN_2_DESC = "ABILITIES.MOD_DEFENSE_DOWN_2_DESC";
        public static string MOD_DEFENSEDOWN_DESC = "ABILITIES.MOD_DEFENSEDOWN_DESC";
        public static string MOD_DODGE_DOWN_2 = "ABILITIES.MOD_DODGE_DOWN_2";
        public static string MOD_DODGE_DOWN_2_DESC = "ABILITIES.MOD_DODGE_DOWN_2_DESC";
        public static string MOD_GRIT_DOWN_2 = "ABILITIES.MOD_GRIT_DOWN_2";
        public static string MOD_GRIT_DOWN_2_DESC = "ABILITIES.MOD_GRIT_DOWN_2_DESC";
        public static string MOD_HEALTH_DOWN_2 = "ABILITIES.MOD_HEALTH_DOWN_2";
        public static string MOD_HEALTH_DOWN_2_DESC = "ABILITIES.MOD_HEALTH_DOWN_2_DESC";
        public static string MOD_HEALTHDOWN = "ABILITIES.MOD_HEALTHDOWN";
        public static string MOD_HEALTHDOWN_DESC = "ABILITIES.MOD_HEALTHDOWN_DESC";
        public static string MOD_SKILL_DOWN_2 = "ABILITIES.MOD_SKILL_DOWN_2";
        public static string MOD_SKILL_DOWN_2_DESC = "ABILITIES.MOD_SKILL_DOWN_2_DESC";
        public static string MOD_SPEED_DOWN_2 = "ABILITIES.MOD_SPEED_DOWN_2";
        public static string MOD_SPEED_DOWN_2_DESC = "ABILITIES.MOD_SPEED_DOWN_2_DESC";
        /// <summary>
        /// The seven MOD_STATDOWN_ names close this run, each with its _DESC twin on the next line,
        /// and their strings follow the same pattern, for example
        /// "ABILITIES.MOD_STATDOWN_ACCURACY".
        /// </summary>
        public static string MOD_STATDOWN_ACCURACY = "ABILITIES.MOD_STATDOWN_ACCURACY";
        public static string MOD_STATDOWN_ACCURACY_DESC = "ABILITIES.MOD_STATDOWN_ACCURACY_DESC";
        public static string MOD_STATDOWN_ATTACK = "ABILITIES.MOD_STATDOWN_ATTACK";
        public static string MOD_STATDOWN_ATTACK_DESC = "ABILITIES.MOD_STATDOWN_ATTACK_DESC";
        /// <summary>
        /// This name and its string spell DEFENCE, while MOD_STATUP_DEFENSE further down spells
        /// DEFENSE; since every value repeats its own field name, text built or matched elsewhere
        /// has to use the exact spelling of the field concerned.
        /// </summary>
        public static string MOD_STATDOWN_DEFENCE = "ABILITIES.MOD_STATDOWN_DEFENCE";
        public static string MOD_STATDOWN_DEFENCE_DESC = "ABILITIES.MOD_STATDOWN_DEFENCE_DESC";
        public static string MOD_STATDOWN_EVASION = "ABILITIES.MOD_STATDOWN_EVASION";
        public static string MOD_STATDOWN_EVASION_DESC = "ABILITIES.MOD_STATDOWN_EVASION_DESC";
        public static string MOD_STATDOWN_GRIT = "ABILITIES.MOD_STATDOWN_GRIT";
        public static string MOD_STATDOWN_GRIT_DESC = "ABILITIES.MOD_STATDOWN_GRIT_DESC";
        public static string MOD_STATDOWN_SKILL = "ABILITIES.MOD_STATDOWN_SKILL";
        public static string MOD_STATDOWN_SKILL_DESC = "ABILITIES.MOD_STATDOWN_SKILL_DESC";
        public static string MOD_STATDOWN_SPEED = "ABILITIES.MOD_STATDOWN_SPEED";
        public static string MOD_STATDOWN_SPEED_DESC = "ABILITIES.MOD_STATDOWN_SPEED_DESC";
        /// <summary>
        /// A further run begins here, again sorted on its own; MOD_INFESTATION sits between the
        /// _TOKEN names only because of alphabetical order.
        /// </summary>
        public static string MOD_COURAGE_TOKEN = "ABILITIES.MOD_COURAGE_TOKEN";
        public static string MOD_COURAGE_TOKEN_DESC = "ABILITIES.MOD_COURAGE_TOKEN_DESC";
        public static string MOD_INFESTATION = "ABILITIES.MOD_INFESTATION";
        public static string MOD_INFESTATION_DESC = "ABILITIES.MOD_INFESTATION_DESC";
        public static string MOD_REVIVE_TOKEN = "ABILITIES.MOD_REVIVE_TOKEN";
        public static string MOD_REVIVE_TOKEN_DESC = "ABILITIES.MOD_REVIVE_TOKEN_DESC";
        public static string MOD_TERMINATION_TOKEN = "ABILITIES.MOD_TERMINATION_TOKEN";
        public static string MOD_TERMINATION_TOKEN_DESC = "ABILITIES.MOD_TERMINATION_TOKEN_DESC";
        public static string MOD_WINDUP_TOKEN = "ABILITIES.MOD_WINDUP_TOKEN";
        public static string MOD_WINDUP_TOKEN_DESC = "ABILITIES.MOD_WINDUP_TOKEN_DESC";
        /// <summary>
        /// Another separately sorted run starts with MOD_ASSIST and ends with MOD_TAUNT, every name
        /// again paired with its _DESC twin.
        /// </summary>
        public static string MOD_ASSIST = "ABILITIES.MOD_ASSIST";
        public static string MOD_ASSIST_DESC = "ABILITIES.MOD_ASSIST_DESC";
        public static string MOD_COUNTER = "ABILITIES.MOD_COUNTER";
        public static string MOD_COUNTER_DESC = "ABILITIES.MOD_COUNTER_DESC";
        public static string MOD_DEATHPROOF = "ABILITIES.MOD_DEATHPROOF";
        public static string MOD_DEATHPROOF_DESC = "ABILITIES.MOD_DEATHPROOF_DESC";
        public static string MOD_DEBUFF_IMMUNITY = "ABILITIES.MOD_DEBUFF_IMMUNITY";
        public static string MOD_DEBUFF_IMMUNITY_DESC = "ABILITIES.MOD_DEBUFF_IMMUNITY_DESC";
        public static string MOD_DODGY = "ABILITIES.MOD_DODGY";
        public static string MOD_DODGY_DESC = "ABILITIES.MOD_DODGY_DESC";
        public static string MOD_HEALOVERTIME = "ABILITIES.MOD_HEALOVERTIME";
        public static string MOD_HEALOVERTIME_DESC = "ABILITIES.MOD_HEALOVERTIME_DESC";
        public static string MOD_PREPARED = "ABILITIES.MOD_PREPARED";
        public static string MOD_PREPARED_DESC = "ABILITIES.MOD_PREPARED_DESC";
        public static string MOD_STEALTH = "ABILITIES.MOD_STEALTH";
        public static string MOD_STEALTH_DESC = "ABILITIES.MOD_STEALTH_DESC";
        public static string MOD_TAUNT = "ABILITIES.MOD_TAUNT";
        public static string MOD_TAUNT_DESC = "ABILITIES.MOD_TAUNT_DESC";
        /// <summary>
        /// The last run starts here. The _UP_2 names and the unsuffixed ones such as
        /// MOD_CRITICALDAMAGEUP and MOD_DEFENSEUP are interleaved by alphabetical order, and the
        /// MOD_STATUP_ names follow them.
        /// </summary>
        public static string MOD_ACCURACY_UP_2 = "ABILITIES.MOD_ACCURACY_UP_2";
        public static string MOD_ACCURACY_UP_2_DESC = "ABILITIES.MOD_ACCURACY_UP_2_DESC";
        public static string MOD_ATTACK_UP_2 = "ABILITIES.MOD_ATTACK_UP_2";
        public static string MOD_ATTACK_UP_2_DESC = "ABILITIES.MOD_ATTACK_UP_2_DESC";
        public static string MOD_CRITICAL_CHANCE_UP_2 = "ABILITIES.MOD_CRITICAL_CHANCE_UP_2";
        public static string MOD_CRITICAL_CHANCE_UP_2_DESC = "ABILITIES.MOD_CRITICAL_CHANCE_UP_2_DESC";
        public static string MOD_CRITICAL_DAMAGE_UP_2 = "ABILITIES.MOD_CRITICAL_DAMAGE_UP_2";
        public static string MOD_CRITICAL_DAMAGE_UP_2_DESC = "ABILITIES.MOD_CRITICAL_DAMAGE_UP_2_DESC";
        public static string MOD_CRITICALDAMAGEUP = "ABILITIES.MOD_CRITICALDAMAGEUP";
        public static string MOD_CRITICALDAMAGEUP_DESC = "ABILITIES.MOD_CRITICALDAMAGEUP_DESC";
        public static string MOD_DEFENSE_UP_2 = "ABILITIES.MOD_DEFENSE_UP_2";
        public static string MOD_DEFENSE_UP_2_DESC = "ABILITIES.MOD_DEFENSE_UP_2_DESC";
        public static string MOD_DEFENSEUP = "ABILITIES.MOD_DEFENSEUP";
        public static string MOD_DEFENSEUP_DESC = "ABILITIES.MOD_DEFENSEUP_DESC";
        public static string MOD_GRIT_UP_2 = "ABILITIES.MOD_GRIT_UP_2";
        public static string MOD_GRIT_UP_2_DESC = "ABILITIES.MOD_GRIT_UP_2_DESC";
        public static string MOD_HEALTH_UP_2 = "ABILITIES.MOD_HEALTH_UP_2";
        public static string MOD_HEALTH_UP_2_DESC = "ABILITIES.MOD_HEALTH_UP_2_DESC";
        public static string MOD_HEALTHUP = "ABILITIES.MOD_HEALTHUP";
        public static string MOD_HEALTHUP_DESC = "ABILITIES.MOD_HEALTHUP_DESC";
        public static string MOD_SKILL_UP_2 = "ABILITIES.MOD_SKILL_UP_2";
        public static string MOD_SKILL_UP_2_DESC = "ABILITIES.MOD_SKILL_UP_2_DESC";
        public static string MOD_SPEED_UP_2 = "ABILITIES.MOD_SPEED_UP_2";
        public static string MOD_SPEED_UP_2_DESC = "ABILITIES.MOD_SPEED_UP_2_DESC";
        public static string MOD_STATUP_ACCURACY = "ABILITIES.MOD_STATUP_ACCURACY";
        public static string MOD_STATUP_ACCURACY_DESC = "ABILITIES.MOD_STATUP_ACCURACY_DESC";
        public static string MOD_STATUP_ATTACK = "ABILITIES.MOD_STATUP_ATTACK";
        public static string MOD_STATUP_ATTACK_DESC = "ABILITIES.MOD_STATUP_ATTACK_DESC";
        public static string MOD_STATUP_DEFENSE = "ABILITIES.MOD_STATUP_DEFENSE";
        public static string MOD_STATUP_DEFENSE_DESC = "ABILITIES.MOD_STATUP_DEFENSE_DESC";
        public static string MOD_STATUP_DODGECHANCE = "ABILITIES.MOD_STATUP_DODGECHANCE";
        /// <summary>
        /// Alphabetical order splits a pair here: MOD_STATUP_DODGECHANCE_2 and its _DESC come
        /// before MOD_STATUP_DODGECHANCE_DESC because the digit 2 sorts ahead of D, so a _DESC twin
        /// is not always on the line right after its name.
        /// </summary>
        public static string MOD_STATUP_DODGECHANCE_2 = "ABILITIES.MOD_STATUP_DODGECHANCE_2";
        public static string MOD_STATUP_DODGECHANCE_2_DESC = "ABILITIES.MOD_STATUP_DODGECHANCE_2_DESC";
        public static string MOD_STATUP_DODGECHANCE_DESC = "ABILITIES.MOD_STATUP_DODGECHANCE_DESC";
        public static string MOD_STATUP_GRIT = "ABILITIES.MOD_STATUP_GRIT";
        public static string MOD_STATUP_GRIT_DESC = "ABILITIES.MOD_STATUP_GRIT_DESC";
        /// <summary>
        /// The string keeps the long field name whole,
        /// "ABILITIES.MOD_STATUP_PHYSICALCRITICALCHANCE", with no underscores added between its
        /// words.
        /// </summary>
        public static string MOD_STATUP_PHYSICALCRITICALCHANCE = "ABILITIES.MOD_STATUP_PHYSICALCRITICALCHANCE";
        public static string MOD_STATUP_PHYSICALCRITICALCHANCE_DESC = "ABILITIES.MOD_STATUP_PHYSICALCRITICALCHANCE_DESC";
        public static string MOD_STATUP_SKILL = "ABILITIES.MOD_STATUP_SKILL";
        public static string MOD_STATUP_SKILL_DESC = "ABILITIES.MOD_STATUP_SKILL_DESC";
        public static string MOD_STATUP_SPEED = "ABILITIES.MOD_STATUP_SPEED";
        /// <summary>
        /// As the last entry it closes this run; a field added after it keeps the alphabetical
        /// order only if its name sorts after MOD_STATUP_SPEED_DESC.
        /// </summary>
        public static string MOD_STATUP_SPEED_DESC = "ABILITIES.MOD_STATUP_SPEED_DESC";
    }
}
