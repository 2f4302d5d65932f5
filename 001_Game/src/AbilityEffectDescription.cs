/*
 * Turns a data-driven ability effect description into a live AbilityEffect. The effect name picks
 * a class by naming convention, the non-null arguments become its constructor arguments, and a
 * Target string that parses as an AbilityTargetType overrides the effect's target.
 */
using System;
using System.Linq;

namespace Game
{
    
    public class AbilityEffectDescription
    {
        public int Rank { get; set; }
        public string AbilityEffect { get; set; }
        public string Target { get; set; } = AbilityTargetType.Enemy.ToString();
        public int RequiredMinifigLevel { get; set; }

        public object Arg1 { get; set; }
        public object Arg2 { get; set; }
        public object Arg3 { get; set; }

        public AbilityEffect CreateAbilityEffect()
        {
            if (AbilityType != null)
            {
                AbilityEffect effect = Activator.CreateInstance(AbilityType, Args) as AbilityEffect;
                if (Enum.TryParse(Target, out AbilityTargetType target)) effect.Target = target;
                return effect;
            }
            return null;
        }

        private object[] Args
        {
            get
            {
                // Arguments stop at the first null, so Arg1 = 5, Arg2 = null, Arg3 = 2 passes only
                // { 5 } to the constructor.
                return new object[] { Arg1, Arg2, Arg3 }.TakeWhile(a => a != null).ToArray();
            }
        }

        private Type AbilityType
        {
            get
            {
                return Type.GetType(typeof(AbilityEffect).Assembly.GetName().Name + "." + AbilityEffect + "AbilityEffect");
            }
        }
    }
}
