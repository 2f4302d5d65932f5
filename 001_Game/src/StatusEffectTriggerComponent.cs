/*
 * Describes one effect a status effect fires on a trigger, and converts it into an ActiveEffect
 * when needed.
 */
using Common;

namespace Game
{
	public class StatusEffectTriggerComponent : GameComponent
	{
		public StatusEffectTriggerType Trigger { get; set; } = StatusEffectTriggerType.OnEffectApplied;
		public AbilityEffectModifier Effect { get; set; } = AbilityEffectModifier.None;
		public int Value { get; set; } = 0;
		public MinifigAttributeId Stat { get; set; } = MinifigAttributeId.NONE;

		public ActiveEffect ToActiveEffect(AbilityEffectReport report)
		{
			var result = new ActiveEffect()
			{
				Value = Value,
				ModifiedAttribute = Stat,
				Type = Effect,
				Trigger = Trigger
			};

			// Only TimeBomb captures the assailant's Attack value into arg at conversion time;
			// other effects leave arg unset.
			if (Effect == AbilityEffectModifier.TimeBomb)
				result.arg = report.Assailant.Attributes[MinifigAttributeId.Attack];

			return result;
		}
	}
}
