/*
 * Counts an enum type's declared names, so aliased names count separately; a non-enum T logs an
 * error and yields 0.
 */
using System;

namespace Common
{
    public class Enum<T> where T : struct, IConvertible
    {
        public static int Count
        {
            get
            {
                if (!typeof(T).IsEnum)
                {
                    LogUtils.Error($"{typeof(T)} must be an enumerated type.");
                    return 0;
                }
                return global::System.Enum.GetNames(typeof(T)).Length;
            }
        }
    }
}
