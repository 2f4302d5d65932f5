/*
 * Runs a counter attack as a sub turn. Unlike the bonus attack it checks only that the attacker
 * exists and has HP left, not the target. It then shows a floating label, runs the base sub turn,
 * scales the target's recorded damage by DamagePercent and plays the sequence; otherwise it
 * completes at once. The manager is told of the counter in both cases.
 */
namespace Game
{
	using System.Collections.Generic;
	using System.Linq;
    using Common;
    using Common.Text;
    using Components.UI;
    using Localization;
    using UserInterface;
    using static UserInterface.Easing;
    
	using Math = System.Math;

	public class CounterSubTurn : ActionPhaseSubTurn
	{
		/// <summary>
		/// Unlike BonusAttackSubTurn, BonusAttack is not in this list.
		/// </summary>
		public override IReadOnlyList<AbilityEffectModifier> FilteredEffects { get; protected set; } = new List<AbilityEffectModifier>() { AbilityEffectModifier.Assist, AbilityEffectModifier.Counter };
		public override AbilityEffectModifier SubTurnType { get; protected set; } = AbilityEffectModifier.Counter;
		public float DamagePercent;

		public CounterSubTurn(MinifigAPController user, MinifigAPController target, List<MinifigAPController> allies, List<MinifigAPController> enemies, AbilityComponent ability, ActionPhaseAbilityAnimator actionPhaseAttackSequencer) : base(user, target, allies, enemies, ability, actionPhaseAttackSequencer)
		{
		}

		protected override void OnRun()
		{
			if (mAttacker != null && mAttacker.HP > 0)
			{
                var screenPosition = GetScreenPosition(mAttacker.GameObject, Ixtarex.Engine.Vector3.Up * 0.25f);

                // Same label animation as the bonus attack, shown for 900 ms instead of 750.
                var textAnimData = new UIUtils.TextAnimationData
                {
                    Position = screenPosition,
                    Offset = new Ixtarex.Engine.Vector2(0, -190),
                    FontSize = 48,
                    TextColor = Common.ColorUtils.Color32FromRGB(0xFFFFFF),
                    Font = "LuckiestGuy-Regular",
                    StrokeColor = Common.ColorUtils.Color32FromRGB(0x0073A9),
                    DurationMS = 900,
                    Scale = new Ixtarex.Engine.Vector2(0.01f, 0.01f),
                    AnimationArgs = new TweenLiteArgs
                    {
                        RotationZ = -10,
                        ScaleX = 1,
                        ScaleY = 1,
                        Ease = Elastic.EaseOut,
                    },
                };
	
                UIUtils.GenerateFloatingText(ACTIONPHASE.COUNTER, textAnimData);
				base.OnRun();

				foreach (var effectReportkeyValue in mAbilityReport.Effects.Where(e => e.Key == Target))
				{
					// The int cast truncates: 30 damage at a DamagePercent of 0.75 becomes 22.
					effectReportkeyValue.Value.Damage = (int) (effectReportkeyValue.Value.Damage * DamagePercent);
				}

				PlaySequence();
			}
			else
			{
				CompleteTurn();
			}
			ActionPhaseManager.Instance.OnMinifigCounter(mAttacker, Target);
		}
	}
}
