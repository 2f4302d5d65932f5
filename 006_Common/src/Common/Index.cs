/*
 * Wraps an int as an index; Zero and the default struct both hold 0.
 */
using System;

namespace Common
{
    public struct Index
    {
        public static Index Zero => new Index(0);
        public int Value { get; private set; }

        public Index(int value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

}
