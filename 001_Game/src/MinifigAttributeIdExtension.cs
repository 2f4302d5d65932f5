/*
 * Builds localization keys from enum member names. Label is the member name as written, LocName
 * adds the "ENTRY.STAT_" prefix to its upper-case form, and Description also appends "_DESC". For
 * example, Attack becomes ENTRY.STAT_ATTACK and ENTRY.STAT_ATTACK_DESC, so renaming a member
 * changes its keys.
 */
using Game.Localization;
using Ixtarex.Engine;
using System;

namespace Game
{
    public static class MinifigAttributeIdExtension
    {
        public static string Label(this MinifigAttributeId type)
        {
            return type.ToString();
        }

        public static string LocName(this MinifigAttributeId type)
        {
            return "ENTRY.STAT_" + Label(type).ToUpper();
        }

        public static string Description(this MinifigAttributeId type)
        {
            return "ENTRY.STAT_" + Label(type).ToUpper() + "_DESC";
        }
    }
}
