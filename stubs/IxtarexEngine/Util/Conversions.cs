// Stand-in for the engine's conversion helpers of Ixtarex.Util: native strings (made and freed with the C heap, as the
// native side does), and invariant text forms of values.
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
	public static class MoreMarshal
	{
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr ne_strdup([MarshalAs(UnmanagedType.LPStr)] string s);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		static extern void ne_free(IntPtr p);

		public static string NativeStringToString(this IntPtr p) => p == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(p);

		/// <summary>A native copy of the string (zero for null); freed with DestroyNativeString.</summary>
		public static IntPtr CreateNativeString(string s) => s == null ? IntPtr.Zero : ne_strdup(s);

		public static void DestroyNativeString(IntPtr p)
		{
			if (p != IntPtr.Zero) ne_free(p);
		}
	}

	public static class StringConvert
	{
		public static string ToString(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

		/// <summary>Reads the text as a value of T's type into value; false (value kept) when it can't.</summary>
		public static bool TryParseString<T>(string text, ref T value)
		{
			try
			{
				value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text) : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
			{
				return false;
			}
		}
	}

	/// <summary>A property an editor shows as a texture file.</summary>
	public class TextureAttribute : Attribute { }

	/// <summary>A property an editor shows as a list.</summary>
	public class ListAttribute : Attribute
	{
		public ListAttribute(bool canAdd, bool canRemove, bool canReorder) { CanAdd = canAdd; CanRemove = canRemove; CanReorder = canReorder; }
		public bool CanAdd { get; }
		public bool CanRemove { get; }
		public bool CanReorder { get; }
	}
}

namespace Ixtarex
{
	public class AssertException : Exception
	{
		public AssertException(string message) : base(message) { }
	}
}
