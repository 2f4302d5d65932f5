/*
 * Runs a bonus attack as a sub turn of the action phase. OnRun shows a floating label over the
 * attacker, lets the base sub turn run, then scales the damage recorded for the target by
 * DamagePercent before playing the sequence. If the target is gone or either fighter is down, the
 * sub turn completes at once. The manager is told of the bonus attack in both cases.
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

    public class BonusAttackSubTurn : ActionPhaseSubTurn
    {
        public override IReadOnlyList<AbilityEffectModifier> FilteredEffects { get; protected set; } = new List<AbilityEffectModifier>() { AbilityEffectModifier.Assist, AbilityEffectModifier.Counter, AbilityEffectModifier.BonusAttack };
        public override AbilityEffectModifier SubTurnType { get; protected set; } = AbilityEffectModifier.BonusAttack;
        public float DamagePercent;

        public BonusAttackSubTurn(MinifigAPController user, MinifigAPController target, List<MinifigAPController> allies, List<MinifigAPController> enemies, AbilityComponent ability, ActionPhaseAbilityAnimator actionPhaseAttackSequencer) : base(user, target, allies, enemies, ability, actionPhaseAttackSequencer)
        {
        }

        protected override void OnRun()
        {
            if (Target != null && Target.HP > 0 && mAttacker.HP > 0)
            {
                var screenPosition = GetScreenPosition(mAttacker.GameObject, Ixtarex.Engine.Vector3.Up * 0.25f);

                // The label starts at a hundredth of full size and grows to 1 with an elastic
                // ease, tilted by -10 on Z, over 750 ms.
                var textAnimData = new UIUtils.TextAnimationData
                {
                    Position = screenPosition,
                    Offset = new Ixtarex.Engine.Vector2(0, -190),
                    FontSize = 48,
                    TextColor = Common.ColorUtils.Color32FromRGB(0xFFFFFF),
                    Font = "LuckiestGuy-Regular",
                    StrokeColor = Common.ColorUtils.Color32FromRGB(0x0073A9),
                    DurationMS = 750,
                    Scale = new Ixtarex.Engine.Vector2(0.01f, 0.01f),
                    AnimationArgs = new TweenLiteArgs
                    {
                        RotationZ = -10,
                        ScaleX = 1,
                        ScaleY = 1,
                        Ease = Elastic.EaseOut,
                    },
                };

                UIUtils.GenerateFloatingText(ACTIONPHASE.BONUS_ATTACK, textAnimData);
                base.OnRun();

                // Only report entries keyed by Target are scaled, and only after base.OnRun; the
                // int cast truncates, so 45 damage at a DamagePercent of 0.5 gives 22.
                foreach (var effectReportkeyValue in mAbilityReport.Effects.Where(e => e.Key == Target))
                {
                    effectReportkeyValue.Value.Damage = (int) (effectReportkeyValue.Value.Damage * DamagePercent);
                }
                
                PlaySequence();
            }
            else
            {
                CompleteTurn();
            }
            
            // Reached from both branches, including right after CompleteTurn.
            ActionPhaseManager.Instance.OnMinifigBonusAttack(mAttacker, Target);
        }
    }
}
