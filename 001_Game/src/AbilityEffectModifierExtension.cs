/*
 * Turns an AbilityEffectModifier, optionally paired with a MinifigAttributeId, into localisation
 * keys, a buff icon path and a nullable enum value. Only StatUp and StatDown fold the attribute
 * into the localisation keys, while the icon path uses the attribute for any modifier whenever it
 * is not NONE.
 */
using System;
using Common;
using Ixtarex.Engine;

namespace Game
{
    public static class AbilityEffectModifierExtension
    {
        public static string Label(this AbilityEffectModifier type)
        {
            return type.ToString();
        }

        public static string LocName(this AbilityEffectModifier type, MinifigAttributeId attribute = MinifigAttributeId.NONE)
        {
            string s = type.Label();

            // Example: StatUp with an attribute labelled X gives ABILITIES.MOD_STATUP_X, while any
            // other modifier ignores the attribute and gives ABILITIES.MOD_ plus its upper-cased
            // name.
            if (type == AbilityEffectModifier.StatUp || type == AbilityEffectModifier.StatDown)
                return string.IsNullOrEmpty(s) ? string.Empty : "ABILITIES.MOD_" + s.ToUpper() + "_" + attribute.Label().ToUpper();
            else
                return string.IsNullOrEmpty(s) ? string.Empty : "ABILITIES.MOD_" + s.ToUpper();
        }

        public static string FullImagePath(this AbilityEffectModifier type, MinifigAttributeId attribute = MinifigAttributeId.NONE)
        {
            // Example: attribute X with StatUp gives
            // Menus/images/actionphase/icon_buff_X_StatUp.png, and with NONE it gives
            // icon_buff_StatUp.png; names keep their enum casing here, unlike the upper-cased
            // localisation keys.
            string fullName =  attribute != MinifigAttributeId.NONE ? attribute.ToString() + "_" + type.ToString() : type.ToString();

            string bufIconName = "icon_buff_" + fullName + ".png";
            string bufIconPath = "Menus/images/actionphase/" + bufIconName;

            if (GlfStream.Exists(bufIconPath))
            {
                return bufIconPath;
            }
            else
            {
                // A missing file is logged and yields an empty string instead of a path, so
                // callers must handle the empty result.
                LogUtils.Error("Unable to find buff icon for " + bufIconName);
                return string.Empty;
            }
        }

        public static string LocDescription(this AbilityEffectModifier type, MinifigAttributeId attribute = MinifigAttributeId.NONE)
        {
            string s = type.Label();
            // Same key that LocName builds, with _DESC appended.
            if (type == AbilityEffectModifier.StatUp || type == AbilityEffectModifier.StatDown)
                return string.IsNullOrEmpty(s) ? string.Empty : "ABILITIES.MOD_" + s.ToUpper() + "_" + attribute.Label().ToUpper() + "_DESC";
            else
                return string.IsNullOrEmpty(s) ? string.Empty : "ABILITIES.MOD_" + s.ToUpper() + "_DESC";
        }

        public static AbilityEffectModifier? ToActiveEffectType(this AbilityEffectModifier effect)
        {
            return ParseUtils.ParseEnumToEnum<AbilityEffectModifier, AbilityEffectModifier>(effect);
        }
    }
}
