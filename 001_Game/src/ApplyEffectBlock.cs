/*
 * Builds one ability effect from the block's properties and applies it to the linked minifig
 * through the AbilityScriptComponent of the script owner's game object. GetValues resolves each
 * input at run time, preferring a value read from the first linked variable block over the value
 * set in the editor. GetEffect maps the resolved modifier to a concrete effect class, and Run then
 * routes stat modifiers to AddStatEffect and all others to AddEffect. Subclasses reuse the fields,
 * GetEffect and the ports the constructor registers.
 */
using Common;
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [SequenceBlock("Apply Effect", "Action/Lego")]
    public class ApplyEffectBlock : ActionBlock
    {
        /// <summary>
        /// Selects which effect to build; when a variable is linked, the linked value wins over the
        /// editor setting.
        /// </summary>
        public SequenceProperty<AbilityEffectModifier> Effect;
        /// <summary>
        /// Duration, Chance and Value follow the same link-first rule; which of them an effect uses
        /// depends on its case in GetEffect, e.g. heals read only Value.
        /// </summary>
        public SequenceProperty<int> Duration;
        public SequenceProperty<int> Chance;
        public SequenceProperty<int> Value;
        /// <summary>
        /// Stat is never read from a link, only from its editor value, and is passed by name to the
        /// four stat effects.
        /// </summary>
        public SequenceProperty<MinifigAttributeId> Stat;

        protected Connection OutConnection;
        protected Connection MinifigConnection;

        /// <summary>
        /// Modifiers that Run sends to AddStatEffect; any modifier outside this list goes to
        /// AddEffect.
        /// </summary>
        protected IReadOnlyList<AbilityEffectModifier> StatTypes = new List<AbilityEffectModifier>()
        {
            AbilityEffectModifier.StatUp,
            AbilityEffectModifier.StatDown,
            AbilityEffectModifier.StatUpLiteral,
            AbilityEffectModifier.StatDownLiteral,
        };

        public override string Text
        {
            get
            {
                string valueStr = "";
                // Only the first link is considered; when present, the label names the linked
                // block's text.
                Link valueLink = Value.Connection?.Links.FirstOrDefault();
                if (valueLink != null)
                {
                    valueStr = "From " + valueLink.Source.Block.Text;
                }
                else
                {
                    valueStr = Effect.ImmediateValue.ToString();
                }

                if (Stat.ToString() == "NONE")
                {
                    return "Apply Effect " + valueStr;
                }

                return "Apply Effect " + valueStr + " " + Stat.ToString();
            }
        }

        /// <summary>
        /// Registers the ports in order: In, the five properties, the Minifig parameter and Out.
        /// The last two are kept in fields so Run and subclasses can read the target and signal
        /// completion.
        /// </summary>
        public ApplyEffectBlock()
        {
            AddInput("In");

            Effect = AddProperty<AbilityEffectModifier>("Effect", true, false);
            Duration = AddProperty<int>("Duration", true, true);
            Chance = AddProperty<int>("Chance", true, true);
            Value = AddProperty<int>("Value", true, true);
            Stat = AddProperty<MinifigAttributeId>("Stat", false, true);
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            MinifigAPController ally = MinifigConnection.GetValue(context) as MinifigAPController;
            AbilityEffect effect = GetEffect(context);
            // When GetEffect returns null, Run ends without setting any output, so Out is not
            // signalled.
            if (effect == null)
            {
                return;
            }

            // The component is looked up on the game object owning the running script on each run.
            AbilityScriptComponent comp = (context.GetScriptOwner().GetGameObject() as Ixtarex.Engine.GameObject).GetComponent<AbilityScriptComponent>();
            // This test reads the same modifier GetEffect resolved, whether it came from a link or
            // from the editor setting.
            GetValues(context, out _, out _, out _, out _, out AbilityEffectModifier modifier);
            if (StatTypes.Contains(modifier))
            {
                comp.AddStatEffect(ally, effect);
            }
            else
            {
                comp.AddEffect(ally, effect);
            }
            
            result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
        }

        protected AbilityEffect GetEffect(IScriptContext context)
        {
            GetValues(context, out int value, out int chance, out int duration, out MinifigAttributeId stat, out AbilityEffectModifier effect);

            // Each case passes only the values its effect takes; e.g. with Effect StatUp, Value
            // 20, Chance 50 and Duration 2, the result is StatUpAbilityEffect(2, 50, 20, stat
            // name), while Heal with the same inputs uses only the 20.
            switch (effect)
            {
                case AbilityEffectModifier.Damage:
                {
                    return new DamageAbilityEffect(value);
                }
                case AbilityEffectModifier.DamageLiteral:
                {
                    return new DamageLiteralAbilityEffect(value);
                }
                case AbilityEffectModifier.DamageSelf:
                {
                    return new DamageSelfAbilityEffect(value);
                }
                case AbilityEffectModifier.DamageSelfLiteral:
                {
                    return new DamageSelfLiteralAbilityEffect(value);
                }
                case AbilityEffectModifier.DamageNonLethal:
                {
                    return new DamageNonLetalAbillityEffect(value);
                }
                case AbilityEffectModifier.Heal:
                {
                    return new HealAbilityEffect(value);
                }
                case AbilityEffectModifier.HealLiteral:
                {
                    return new HealLiteralAbilityEffect(value);
                }
                case AbilityEffectModifier.HealPercent:
                {
                    return new HealPercentageAbilityEffect(value);
                }
                case AbilityEffectModifier.StatUp:
                {
                    return new StatUpAbilityEffect(duration, chance, value, stat.ToString());
                }
                case AbilityEffectModifier.StatDown:
                {
                    return new StatDownAbilityEffect(duration, chance, value, stat.ToString());
                }
                case AbilityEffectModifier.StatUpLiteral:
                {
                    return new StatUpLiteralAbilityEffect(duration, chance, value, stat.ToString());
                }
                case AbilityEffectModifier.StatDownLiteral:
                {
                    return new StatDownLiteralAbilityEffect(duration, chance, value, stat.ToString());
                }
                case AbilityEffectModifier.Counter:
                {
                    return new CounterAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.AuxCounter:
                {
                    return new AuxCounterAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.Assist:
                {
                    return new AssistAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.RandomTargetAssist:
                {
                    return new RandomTargetAssistAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.Revive:
                {
                    return new ReviveAbilityEffect(value);
                }
                case AbilityEffectModifier.Cleanse:
                {
                    return new CleanseAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.TurnMeterDown:
                {
                    return new TurnMeterDownAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.TurnMeterUp:
                {
                    return new TurnMeterUpAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.CooldownRefresh:
                {
                    return new CooldownRefreshAbilityEffect(chance, value);
                }
                case AbilityEffectModifier.BonusAttack:
                {
                    return new BonusAttackEffect(chance, value);
                }
                // The reverse effects take only the chance.
                case AbilityEffectModifier.ReversePositive:
                {
                    return new ReversePositiveAbilityEffect(chance);
                }
                case AbilityEffectModifier.ReverseNegative:
                {
                    return new ReverseNegativeAbilityEffect(chance);
                }
                // Any other modifier is tried as a status effect: a null conversion is replaced by
                // the enum's zero value, and a result other than None becomes a StatusEffect with
                // the resolved chance and duration.
                default:
                {
                    StatusEffectType? statusEffect = effect.ToStatusEffect() ?? 0;
                    if (statusEffect != StatusEffectType.None)
                    {
                        return new StatusEffect(statusEffect.Value, chance, duration);
                    }

                    // A modifier with no case and no status mapping raises an assertion and falls
                    // through to return null.
                    LogUtils.Assert(false, string.Format("Unsupported effect - {0}. Talk to Morgan", effect));
                }
                break;
            }

            return null;
        }

        /// <summary>
        /// Called once inside GetEffect and once more directly by Run, so every linked variable is
        /// read twice per Run.
        /// </summary>
        private void GetValues(IScriptContext context, out int value, out int chance, out int duration, out MinifigAttributeId stat, out AbilityEffectModifier effect)
        {
            Link valueLink = Value.Connection?.Links.FirstOrDefault();
            if (valueLink != null)
            {
                // The linked source is treated as a VariableBlock and its current value cast to
                // int; the editor value is used only when no link exists.
                value = (int)(valueLink.Source.Block as VariableBlock).Get(context);
            }
            else
            {
                value = Value.ImmediateValue;
            }

            Link chanceLink = Chance.Connection?.Links.FirstOrDefault();
            if (chanceLink != null)
            {
                chance = (int)(chanceLink.Source.Block as VariableBlock).Get(context);
            }
            else
            {
                chance = Chance.ImmediateValue;
            }

            Link durationLink = Duration.Connection?.Links.FirstOrDefault();
            if (durationLink != null)
            {
                duration = (int)(durationLink.Source.Block as VariableBlock).Get(context);
            }
            else
            {
                duration = Duration.ImmediateValue;
            }

            Link effectLink = Effect.Connection?.Links.FirstOrDefault();
            if (effectLink != null)
            {
                // The linked value is cast to the modifier enum, so a linked effect can pick a
                // different branch of GetEffect than the editor setting shows.
                effect = (AbilityEffectModifier)(effectLink.Source.Block as VariableBlock).Get(context);
            }
            else
            {
                effect = Effect.ImmediateValue;
            }

            stat = Stat.ImmediateValue;
        }
    }
}
