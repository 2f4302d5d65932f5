/*
 * Performs an assist. When the target is alive, it shows an animated label above the helper, runs
 * the shared sub-turn logic, scales the damage dealt to the target, and plays the sequence,
 * finishing on the animator's completion event. A missing or dead target completes the sub-turn at
 * once. Either way, the manager is told of the assist.
 */
using Game.Components.UI;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using UserInterface;
using static UserInterface.Easing;
using static UserInterface.UIUtils;

namespace Game
{
    public class AssistSubTurn : ActionPhaseSubTurn
    {
        public float DamagePercent;

        /// <summary>
        /// Assist and BonusAttack modifiers are removed from an assist's report.
        /// </summary>
        public override IReadOnlyList<AbilityEffectModifier> FilteredEffects { get; protected set; } = new List<AbilityEffectModifier> { AbilityEffectModifier.Assist, AbilityEffectModifier.BonusAttack };
        public override AbilityEffectModifier SubTurnType { get; protected set; } = AbilityEffectModifier.Assist;

        public AssistSubTurn(MinifigAPController user, MinifigAPController target, List<MinifigAPController> allies, List<MinifigAPController> enemies, AbilityComponent ability, ActionPhaseAbilityAnimator actionPhaseAttackSequencer)
            : base(user, target, allies, enemies, ability, actionPhaseAttackSequencer)
        { }

        protected override void OnRun()
        {
            if (Target != null && Target.HP > 0)
            {
                // The label is anchored a quarter unit above the helper in world space, then
                // raised a further 190 UI units by Offset.
                Vector2 poopPosition = GetScreenPosition(mAttacker.GameObject, Vector3.Up * 0.25f);

                // The label grows from 1% to full size with an elastic ease and a -10 rotation
                // over 750 ms.
                TextAnimationData data = new TextAnimationData
                {
                    Position = poopPosition,
                    Offset = new Vector2(0, -190),
                    FontSize = 48,
                    TextColor = ColorUtils.Color32FromRGB(0xffffff),
                    Font = "LuckiestGuy-Regular",
                    StrokeColor = ColorUtils.Color32FromRGB(0x0073A9),
                    DurationMS = 750,
                    Scale = new Vector2(0.01f, 0.01f),

                    AnimationArgs = new TweenLiteArgs
                    {
                        RotationZ = -10,
                        ScaleX = 1,
                        ScaleY = 1,
                        Ease = Elastic.EaseOut
                    }
                };

                GenerateFloatingText(Game.Localization.ACTIONPHASE.ASSIST, data);

                // Builds the report that the damage scaling below edits.
                base.OnRun();

                foreach (KeyValuePair<MinifigAPController, AbilityEffectReport> row in mAbilityReport.Effects.Where(e => e.Key == Target))
                {
                    // Only the target's entry is scaled, truncated to an int. For example, 101
                    // damage at 0.5 becomes 50.
                    row.Value.Damage = (int)(row.Value.Damage * DamagePercent);
                }

                PlaySequence();
            }
            else
            {
                CompleteTurn();
            }

            // Runs whether or not the assist took place.
            ActionPhaseManager.Instance.OnMinifigAssist(mAttacker, Target);
        }
    }
}
