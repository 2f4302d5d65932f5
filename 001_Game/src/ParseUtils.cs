/*
 * Converts a value to enum T by parsing its ToString text, returning null when Enum.TryParse
 * fails.
 */
using System;

namespace Game
{
    public static class ParseUtils
    {
        public static T? ParseEnumToEnum<T, U>(U value) where T : struct where U : struct
        {
            if (Enum.TryParse<T>(value.ToString(), out T returnValue))
                return returnValue;
            else
                return null;
        }
    }
}
