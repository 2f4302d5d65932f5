/*
 * Holds a status effect's definition: its type, stacking behavior, opposite type, alignment, UI
 * settings, duration tick mode, and the triggers, immunities and dispels attached to it.
 */
using System.Collections.Generic;
using Common;

namespace Game
{
	public class StatusEffectComponent : GameComponent
	{
		public StatusEffectType Type { get; set; } = StatusEffectType.None;

		public StatusEffectSubType SubType { get; set; } = StatusEffectSubType.Additive;

		public StatusEffectType Opposite { get; set; } = StatusEffectType.None;

		public int MaxStacks { get; set; } = 1;

		public StatusEffectAlignmentType Alignment { get; set; } = StatusEffectAlignmentType.Neutral;

		public StatusEffectUIComponent UISettings { get; set; }

		/// <summary>
		/// These lists start empty rather than null, so they can be enumerated without null checks.
		/// </summary>
		public List<StatusEffectTriggerComponent> Triggers { get; set; } = new List<StatusEffectTriggerComponent>();
		public List<StatusEffectType> StatusEffectImmunities { get; set; } = new List<StatusEffectType>();
		public List<AbilityEffectModifier> EffectImmunities { get; set; } = new List<AbilityEffectModifier>();
		public List<StatusEffectType> Dispels { get; set; } = new List<StatusEffectType>();

		public StatusEffectDurationTickType DurationTickType { get; set; }
	}
}
