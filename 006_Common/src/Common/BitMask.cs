using System;
using System.Linq;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// This is used to represent a mask on an enum.
    /// A Foo enum with 4 sub-states Foo.A, Foo.B, Foo.C and Foo.D
    /// can be represented by : var mask = new BitMask Foo (); 
    /// at this point all Foo's mask values are all zero. 
    /// call mask.Set(Foo.A)
    /// The enum value int value are used to set a bit.
    /// </summary>
    /// 
    ///<remarks>
    /// _A really important note about this class_ 
    /// Do not use this to serilize. 
    /// Think of this class as a private field, set it using the get set methods or using the constructor to control input.
    /// 
    /// By introducing a json constructor you open yourself up to mistakes previously impossible, ruining the reliability of this class.
    /// Consider that your making your data weaker for `convienience` at the sacrafice of `safety`.
    /// 
    /// While tempting its `WRONG`. If you really need to serilize this, make it a field and not a property, 
    /// but really think of another solution especially as its a family of methods so it goes against typical json design.
    /// </remarks>
    [JsonObject(MemberSerialization.OptIn)]
    public struct BitMask<T> where T : IFormattable, IConvertible, IComparable
    {
        /// <summary>
        /// Only the raw int is serialized, under the name "Data".
        /// </summary>
        [JsonProperty("Data")]
        private int mData;

        /// <summary>
        /// Returns true if bit is set, false otherwise. 
        /// Use state of sates enum directly.
        /// </summary>
        public bool IsSet(T state)
        {
            return (mData & BitMaskUtils.ToBit(state)) != 0;
        }

        /// <summary>
        /// Reset the bitmask to clean state, no sub states are set.
        /// </summary>
        public void Reset()
        {
            mData = 0;
        }

        /// <summary>
        /// Set a bit from state value.
        /// </summary>
        public void Set(T state)
        {
            mData |= BitMaskUtils.ToBit(state);
        }

        public void Set(T state, bool isSet)
        {
            if (isSet)
            {
                Set(state);
            }
            else
            {
                Unset(state);
            }
        }

        public void Unset(T state)
        {
            mData &= ~BitMaskUtils.ToBit(state);
        }

        /// <summary>
        /// True only when exactly every declared enum bit is set and no other bit is.
        /// </summary>
        public bool IsComplete()
        {
            var complete = 0;
            var enums = Enum.GetValues(typeof(T))?.Cast<T>();
            enums?.ForEach(e => complete += BitMaskUtils.ToBit(e));
            return mData == complete;
        }

        /// <summary>
        /// SWAR popcount: pairs, then nibbles, then byte sums gathered into the top byte. For
        /// example, 0b1011 gives 3.
        /// </summary>
        public int Count()
        {
            var v = mData;
            v = v - ((v >> 1) & 0x55555555);
            v = (v & 0x33333333) + ((v >> 2) & 0x33333333);
            return (((v + (v >> 4)) & 0x0F0F0F0F) * 0x01010101) >> 24;
        }

        public override string ToString()
        {
            return $"BitMask: {mData}";
        }

    }

    public static class BitMaskUtils
    {
        public static int ToValue<T>(T value) where T : IFormattable, IConvertible, IComparable
        {
            var result = Convert.ToInt32(value);
            // Values above 30 would shift into the sign bit or wrap, since int has 31 usable bits.
            LogUtils.Assert(result >= 0 && result <= 30, $"Invalid state value of {result}");
            return result;
        }

        public static int ToBit<T>(T value) where T : IFormattable, IConvertible, IComparable
        {
            return 1 << ToValue(value);
        }
    }

}
