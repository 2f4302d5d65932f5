/*
 * Names the image files used by the action phase UI as string constants, so callers refer to a
 * constant rather than repeating a path literal. Every value is a relative path under
 * Menus/images/actionphase/ ending in .png, and nothing here loads or checks the files. Most
 * entries are buff icons, and most stat icons come in four forms: StatDown, StatUp, and a second
 * "_2" file for each. Because these are const fields, C# copies each value into every assembly
 * that uses it, so a changed path needs those assemblies rebuilt before it takes effect.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// A static holder of constants only, with no state and no methods, so it cannot be
    /// instantiated or changed at run time.
    /// </summary>
    public static class Actionphase
    {
		/// <summary>
		/// The arrow has a separate file for its pressed look; code that swaps between them picks
		/// which constant to use.
		/// </summary>
		public const string kAllyArrowNormal = "Menus/images/actionphase/ally_arrow_normal.png";
		public const string kAllyArrowNormalPressed = "Menus/images/actionphase/ally_arrow_normal_pressed.png";
		/// <summary>
		/// Two versions of the ability description backer exist, one plain and one whose file name
		/// ends in "passive".
		/// </summary>
		public const string kApAbilityDescriptionBacker = "Menus/images/actionphase/ap_ability_description_backer.png";
		public const string kApAbilityDescriptionBackerPassive = "Menus/images/actionphase/ap_ability_description_backer_passive.png";
		/// <summary>
		/// Base images for the active "mf", one for an enemy and two for the player side: a single
		/// variant and a taunt variant.
		/// </summary>
		public const string kApActiveEnemyMfBaseSingle = "Menus/images/actionphase/ap_active_enemy_mf_base_single.png";
		public const string kApActiveMfBaseSingle = "Menus/images/actionphase/ap_active_mf_base_single.png";
		public const string kApActiveMfBaseTaunt = "Menus/images/actionphase/ap_active_mf_base_taunt.png";
		/// <summary>
		/// Only the string value names the file, and its casing can differ from the constant's
		/// name: kAPIconsAuto points at "AP_icons_auto.png", so a case-sensitive lookup needs the
		/// value kept exactly as written.
		/// </summary>
		public const string kAPIconsAuto = "Menus/images/actionphase/AP_icons_auto.png";
		public const string kAPIconsAutoBlack = "Menus/images/actionphase/AP_icons_auto_black.png";
		/// <summary>
		/// The info card and the two health colours below share the "ap_mf" prefix with the base
		/// images above.
		/// </summary>
		public const string kApMfInfoCard = "Menus/images/actionphase/ap_mf_info_card.png";
		/// <summary>
		/// Orange and red are separate health images rather than one image tinted in code.
		/// </summary>
		public const string kApMfUiHealthOrange = "Menus/images/actionphase/ap_mf_ui_health_orange.png";
		public const string kApMfUiHealthRed = "Menus/images/actionphase/ap_mf_ui_health_red.png";
		/// <summary>
		/// The win condition backer has a single and a double form, in separate files.
		/// </summary>
		public const string kApWinConditionBackerDouble = "Menus/images/actionphase/ap_win_condition_backer_double.png";
		public const string kApWinConditionBackerSingle = "Menus/images/actionphase/ap_win_condition_backer_single.png";
		/// <summary>
		/// From here down to the end of the class, every path except the last few helpers names a
		/// file starting "icon_buff_". Order among these constants has no effect, since each is an
		/// independent field.
		/// </summary>
		public const string kIconBuffAbilityBlock = "Menus/images/actionphase/icon_buff_AbilityBlock.png";
		/// <summary>
		/// Accuracy is the first of ten stats with four icons each: StatDown, StatDown_2, StatUp
		/// and StatUp_2. The "_2" value is a different file, so the two forms can be chosen
		/// independently.
		/// </summary>
		public const string kIconBuffAccuracyStatDown = "Menus/images/actionphase/icon_buff_Accuracy_StatDown.png";
		public const string kIconBuffAccuracyStatDown2 = "Menus/images/actionphase/icon_buff_Accuracy_StatDown_2.png";
		public const string kIconBuffAccuracyStatUp = "Menus/images/actionphase/icon_buff_Accuracy_StatUp.png";
		public const string kIconBuffAccuracyStatUp2 = "Menus/images/actionphase/icon_buff_Accuracy_StatUp_2.png";
		/// <summary>
		/// Attack follows the same four-icon StatDown/StatUp pattern.
		/// </summary>
		public const string kIconBuffAttackStatDown = "Menus/images/actionphase/icon_buff_Attack_StatDown.png";
		public const string kIconBuffAttackStatDown2 = "Menus/images/actionphase/icon_buff_Attack_StatDown_2.png";
		public const string kIconBuffAttackStatUp = "Menus/images/actionphase/icon_buff_Attack_StatUp.png";
		public const string kIconBuffAttackStatUp2 = "Menus/images/actionphase/icon_buff_Attack_StatUp_2.png";
		/// <summary>
		/// Bodyguard also has a "_2" file, without any StatUp or StatDown form.
		/// </summary>
		public const string kIconBuffBodyguard = "Menus/images/actionphase/icon_buff_Bodyguard.png";
		public const string kIconBuffBodyguard2 = "Menus/images/actionphase/icon_buff_Bodyguard_2.png";
		/// <summary>
		/// Immunity has two separate icons: this Buff_Immunity one and a Debuff_Immunity one
		/// further down.
		/// </summary>
		public const string kIconBuffBuffImmunity = "Menus/images/actionphase/icon_buff_Buff_Immunity.png";
		public const string kIconBuffClumsy = "Menus/images/actionphase/icon_buff_Clumsy.png";
		public const string kIconBuffConfused = "Menus/images/actionphase/icon_buff_Confused.png";
		/// <summary>
		/// Counter has a second "_2" file, like Bodyguard.
		/// </summary>
		public const string kIconBuffCounter = "Menus/images/actionphase/icon_buff_Counter.png";
		public const string kIconBuffCounter2 = "Menus/images/actionphase/icon_buff_Counter_2.png";
		public const string kIconBuffCourage = "Menus/images/actionphase/icon_buff_Courage.png";
		/// <summary>
		/// CriticalDamage follows the four-icon StatDown/StatUp pattern.
		/// </summary>
		public const string kIconBuffCriticalDamageStatDown = "Menus/images/actionphase/icon_buff_CriticalDamage_StatDown.png";
		public const string kIconBuffCriticalDamageStatDown2 = "Menus/images/actionphase/icon_buff_CriticalDamage_StatDown_2.png";
		public const string kIconBuffCriticalDamageStatUp = "Menus/images/actionphase/icon_buff_CriticalDamage_StatUp.png";
		public const string kIconBuffCriticalDamageStatUp2 = "Menus/images/actionphase/icon_buff_CriticalDamage_StatUp_2.png";
		/// <summary>
		/// DamageOverTime has a "_2" file; the HealOverTime icon further down has none.
		/// </summary>
		public const string kIconBuffDamageOverTime = "Menus/images/actionphase/icon_buff_DamageOverTime.png";
		public const string kIconBuffDamageOverTime2 = "Menus/images/actionphase/icon_buff_DamageOverTime_2.png";
		public const string kIconBuffDaze = "Menus/images/actionphase/icon_buff_Daze.png";
		public const string kIconBuffDeathproof = "Menus/images/actionphase/icon_buff_Deathproof.png";
		public const string kIconBuffDebilitate = "Menus/images/actionphase/icon_buff_Debilitate.png";
		public const string kIconBuffDebuffImmunity = "Menus/images/actionphase/icon_buff_Debuff_Immunity.png";
		/// <summary>
		/// Defence, spelled as in the file name, follows the four-icon pattern.
		/// </summary>
		public const string kIconBuffDefenceStatDown = "Menus/images/actionphase/icon_buff_Defence_StatDown.png";
		public const string kIconBuffDefenceStatDown2 = "Menus/images/actionphase/icon_buff_Defence_StatDown_2.png";
		public const string kIconBuffDefenceStatUp = "Menus/images/actionphase/icon_buff_Defence_StatUp.png";
		public const string kIconBuffDefenceStatUp2 = "Menus/images/actionphase/icon_buff_Defence_StatUp_2.png";
		public const string kIconBuffDodgy = "Menus/images/actionphase/icon_buff_Dodgy.png";
		/// <summary>
		/// Evasion follows the four-icon pattern.
		/// </summary>
		public const string kIconBuffEvasionStatDown = "Menus/images/actionphase/icon_buff_Evasion_StatDown.png";
		public const string kIconBuffEvasionStatDown2 = "Menus/images/actionphase/icon_buff_Evasion_StatDown_2.png";
		public const string kIconBuffEvasionStatUp = "Menus/images/actionphase/icon_buff_Evasion_StatUp.png";
		public const string kIconBuffEvasionStatUp2 = "Menus/images/actionphase/icon_buff_Evasion_StatUp_2.png";
		/// <summary>
		/// Grit follows the four-icon pattern.
		/// </summary>
		public const string kIconBuffGritStatDown = "Menus/images/actionphase/icon_buff_Grit_StatDown.png";
		public const string kIconBuffGritStatDown2 = "Menus/images/actionphase/icon_buff_Grit_StatDown_2.png";
		public const string kIconBuffGritStatUp = "Menus/images/actionphase/icon_buff_Grit_StatUp.png";
		public const string kIconBuffGritStatUp2 = "Menus/images/actionphase/icon_buff_Grit_StatUp_2.png";
		public const string kIconBuffHealOverTime = "Menus/images/actionphase/icon_buff_HealOverTime.png";
		public const string kIconBuffInfestation = "Menus/images/actionphase/icon_buff_Infestation.png";
		/// <summary>
		/// MaxHP follows the four-icon pattern; the "HP" casing in the value must stay as written.
		/// </summary>
		public const string kIconBuffMaxHPStatDown = "Menus/images/actionphase/icon_buff_MaxHP_StatDown.png";
		public const string kIconBuffMaxHPStatDown2 = "Menus/images/actionphase/icon_buff_MaxHP_StatDown_2.png";
		public const string kIconBuffMaxHPStatUp = "Menus/images/actionphase/icon_buff_MaxHP_StatUp.png";
		public const string kIconBuffMaxHPStatUp2 = "Menus/images/actionphase/icon_buff_MaxHP_StatUp_2.png";
		public const string kIconBuffOverworked = "Menus/images/actionphase/icon_buff_Overworked.png";
		/// <summary>
		/// PhysicalCriticalChance follows the four-icon pattern.
		/// </summary>
		public const string kIconBuffPhysicalCriticalChanceStatDown = "Menus/images/actionphase/icon_buff_PhysicalCriticalChance_StatDown.png";
		public const string kIconBuffPhysicalCriticalChanceStatDown2 = "Menus/images/actionphase/icon_buff_PhysicalCriticalChance_StatDown_2.png";
		public const string kIconBuffPhysicalCriticalChanceStatUp = "Menus/images/actionphase/icon_buff_PhysicalCriticalChance_StatUp.png";
		public const string kIconBuffPhysicalCriticalChanceStatUp2 = "Menus/images/actionphase/icon_buff_PhysicalCriticalChance_StatUp_2.png";
		public const string kIconBuffPrepared = "Menus/images/actionphase/icon_buff_Prepared.png";
		public const string kIconBuffRetribution = "Menus/images/actionphase/icon_buff_Retribution.png";
		public const string kIconBuffRevive = "Menus/images/actionphase/icon_buff_Revive.png";
		/// <summary>
		/// Skill follows the four-icon pattern.
		/// </summary>
		public const string kIconBuffSkillStatDown = "Menus/images/actionphase/icon_buff_Skill_StatDown.png";
		public const string kIconBuffSkillStatDown2 = "Menus/images/actionphase/icon_buff_Skill_StatDown_2.png";
		public const string kIconBuffSkillStatUp = "Menus/images/actionphase/icon_buff_Skill_StatUp.png";
		public const string kIconBuffSkillStatUp2 = "Menus/images/actionphase/icon_buff_Skill_StatUp_2.png";
		/// <summary>
		/// Speed, the last of the ten stats, follows the four-icon pattern.
		/// </summary>
		public const string kIconBuffSpeedStatDown = "Menus/images/actionphase/icon_buff_Speed_StatDown.png";
		public const string kIconBuffSpeedStatDown2 = "Menus/images/actionphase/icon_buff_Speed_StatDown_2.png";
		public const string kIconBuffSpeedStatUp = "Menus/images/actionphase/icon_buff_Speed_StatUp.png";
		public const string kIconBuffSpeedStatUp2 = "Menus/images/actionphase/icon_buff_Speed_StatUp_2.png";
		/// <summary>
		/// These three are helper images rather than named effects: a plus mark for stacking and
		/// green and red stack images, written in lower case unlike the named icons.
		/// </summary>
		public const string kIconBuffStackingPlus = "Menus/images/actionphase/icon_buff_stacking_plus.png";
		public const string kIconBuffStackGreen = "Menus/images/actionphase/icon_buff_stack_green.png";
		public const string kIconBuffStackRed = "Menus/images/actionphase/icon_buff_stack_red.png";
		/// <summary>
		/// Generic StatDown and StatUp icons that name no particular stat, separate from the
		/// per-stat files above.
		/// </summary>
		public const string kIconBuffStatDown = "Menus/images/actionphase/icon_buff_StatDown.png";
		public const string kIconBuffStatUp = "Menus/images/actionphase/icon_buff_StatUp.png";
		public const string kIconBuffStealth = "Menus/images/actionphase/icon_buff_Stealth.png";
		public const string kIconBuffStun = "Menus/images/actionphase/icon_buff_Stun.png";
		public const string kIconBuffTaunt = "Menus/images/actionphase/icon_buff_Taunt.png";
		public const string kIconBuffTermination = "Menus/images/actionphase/icon_buff_Termination.png";
		public const string kIconBuffTimeBomb = "Menus/images/actionphase/icon_buff_TimeBomb.png";
		public const string kIconBuffVulnerable = "Menus/images/actionphase/icon_buff_Vulnerable.png";
		/// <summary>
		/// WindUp is the last buff icon; new paths can be added anywhere in the class.
		/// </summary>
		public const string kIconBuffWindUp = "Menus/images/actionphase/icon_buff_WindUp.png";
	}
}
