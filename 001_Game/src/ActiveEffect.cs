/*
 * Holds the runtime form of status effects and builds it from effect definitions by reflection.
 * ActiveEffectAttribute, which can be placed on a class more than once, names the properties that
 * hold duration, value and modified attribute. CreateActiveEffect reads those properties from an
 * instance of that class and returns a filled ActiveEffect, or null when no duration can be read.
 * ActiveStatusEffect pairs a duration and its source data with a list of such effects.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public static class ActiveEffectTypeExt
    {
        public static AbilityEffectModifier? ToAbilityEffectModifier(this AbilityEffectModifier effect) =>ParseUtils.ParseEnumToEnum<AbilityEffectModifier,AbilityEffectModifier>(effect);
        public static StatusEffectType? ToStatusEffect(this AbilityEffectModifier effect) => ParseUtils.ParseEnumToEnum<StatusEffectType,AbilityEffectModifier>(effect);        
    }
    
    public class ActiveEffect
    {
        /// <summary>
        /// The effect that this active effect belongs to
        /// </summary>
        public ActiveStatusEffect Parent;
        public AbilityEffectModifier Type { get; set; }
        public double Value { get; set; }
        public MinifigAttributeId ModifiedAttribute { get; set; }
        public StatusEffectTriggerType Trigger { get; set; }
        public double arg { get; set; }

        public ActiveEffect()
        {
        }
    }

    public class ActiveStatusEffect
    {
        public StatusEffectComponent Data;
        public int Duration;
        public List<ActiveEffect> Effects = new List<ActiveEffect>();

        public ActiveStatusEffect() { }

    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ActiveEffectAttribute : Attribute
    {
        public AbilityEffectModifier EffectType { get; }

        private string mDurationVar;
        private string mValueVar;
        private string mAttributeVar;



        public ActiveEffectAttribute(AbilityEffectModifier activeEffectType, string durationVar, string valueVar = null, string attrVar = null)
        {
            EffectType = activeEffectType;
            mDurationVar = durationVar;
            mValueVar = valueVar;
            mAttributeVar = attrVar;
        }

        public ActiveEffect CreateActiveEffect(object o)
        {
            // The duration only decides whether an effect is created and is not copied onto it; a
            // missing or unconvertible duration property makes this return null.
            int? duration = GetDuration(o);
            if (duration != null)
            {
                ActiveEffect effect = new ActiveEffect { Type = EffectType };

                if (mValueVar != null)
                {
                    double? value = GetValue(o);
                    if (value != null)
                    {
                        // When the value cannot be read, Value keeps its default of 0.
                        effect.Value = (double)value;
                    }
                }

                if (mAttributeVar != null)
                {
                    string attr = GetAttribute(o);
                    // The attribute is read as a string and parsed by enum name; a failed parse
                    // leaves ModifiedAttribute at its default.
                    if (Enum.TryParse(attr, out MinifigAttributeId result))
                    {
                        effect.ModifiedAttribute = result;
                    }
                }

                return effect;
            }
            return null;
        }

        private int? GetDuration(object o)
        {
            int? duration = null;
            Type effectType = o.GetType();
            // DeclaredOnly limits the lookup to public instance properties declared on the
            // object's own runtime type, so a property inherited from a base class is not found
            // and the duration stays null.
            PropertyInfo info = effectType.GetProperty(mDurationVar, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            if (info != null)
            {
                object result = info.GetValue(o);
                try
                {
                    // Convert.ToInt32 turns a null value into 0 and the string "3" into 3; a
                    // string such as "abc" throws, is caught here, and leaves duration null.
                    duration = Convert.ToInt32(result);
                }
                catch (Exception)
                {

                }
            }

            return duration;
        }

        private double? GetValue(object o)
        {
            if (mValueVar == null)
            {
                return null;
            }
            double? value = null;

            Type effectType = o.GetType();
            PropertyInfo info = effectType.GetProperty(mValueVar, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);


            if (info != null)
            {
                object result = info.GetValue(o);
                try
                {
                    // Same pattern as GetDuration: a value that cannot be converted is caught and
                    // reported as null.
                    value = Convert.ToDouble(result);
                }
                catch (Exception)
                {

                }
            }

            return value;
        }

        private string GetAttribute(object o)
        {
            string attribute = null;

            Type effectType = o.GetType();
            PropertyInfo info = effectType.GetProperty(mAttributeVar, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            if (info != null)
            {
                object result = info.GetValue(o);
                try
                {
                    // For an enum-typed property Convert.ToString yields the member name, which
                    // Enum.TryParse in CreateActiveEffect can read back.
                    attribute = Convert.ToString(result);
                }
                catch (Exception)
                {

                }
            }


            return attribute;
        }
    }
}
