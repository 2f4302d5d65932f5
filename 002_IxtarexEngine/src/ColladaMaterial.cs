/*
 * Wraps a native material pointer found by ColladaDatabase.GetMaterial, along with the name of the
 * file it came from. Each property calls into native code on every read, so values reflect the
 * native material at that moment and strings are copied afresh. The wrapper never owns the
 * pointer: InitSelf gets zero with autoDestroy off, so disposing destroys nothing and finalization
 * is suppressed at construction.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Logs;
using Ixtarex.Engine.Math;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{

[NativeWrapper]
public class ColladaMaterial : IDisposable, INativeReference
{
	/// <summary>
	/// sourceName may be null when the database was built from raw handles.
	/// </summary>
	internal ColladaMaterial(string sourceName, IntPtr handle)
	{
		this.sourceName = sourceName;
		this.handle = handle;

		InitSelf(IntPtr.Zero, false);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ColladaMaterial_Destruct(IntPtr self);

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaMaterial_GetName_private(IntPtr handle);

	protected static string GetName_private(IntPtr handle)
	{
		return Marshal.PtrToStringAnsi(ColladaMaterial_GetName_private(handle));
	}

	/// <summary>
	/// The return is marshaled as a one-byte value, which matches a one-byte native bool rather
	/// than the default four-byte Win32 BOOL.
	/// </summary>
	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	private static extern bool ColladaMaterial_IsDefault_private(IntPtr handle);

	protected static bool IsDefault_private(IntPtr handle)
	{
		return ColladaMaterial_IsDefault_private(handle);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	private static extern bool ColladaMaterial_GetAlpha_private(IntPtr handle);

	protected static bool GetAlpha_private(IntPtr handle)
	{
		return ColladaMaterial_GetAlpha_private(handle);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaMaterial_GetBaseColor_private(IntPtr handle);

	/// <summary>
	/// Returns the native color as text, or null for a zero pointer; it is not parsed here.
	/// </summary>
	protected static string GetBaseColor_private(IntPtr handle)
	{
		return Marshal.PtrToStringAnsi(ColladaMaterial_GetBaseColor_private(handle));
	}

	[TemplateIgnore(true)]
	private IntPtr self;

	private bool autoDestroy = true;

	[TemplateIgnore(true)]
	IntPtr INativeReference.Self
	{
		get
		{
			// The constructor passes a zero pointer, so this getter throws for wrappers that this
			// class creates; native calls use handle instead.
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException(string.Format("Object {0} is disposed.", GetType().Name));
			}
			return self;
		}
	}

	private bool disposed = false;
	protected event Action Disposing;

	/// <summary>
	/// Call this from children's constructors. The pointer is saved into 'self'. If autoDestroy is false, finalization is suppressed (for objects that are not owned by managed code).
	/// </summary>
	protected void InitSelf(IntPtr _self, bool autoDestroy = true)
	{

		self = _self;
		this.autoDestroy = autoDestroy;
		if (!autoDestroy)
		{
			GC.SuppressFinalize(this);
		}
	}

	private void CloseHandle()
	{
		if (self != IntPtr.Zero && autoDestroy)
		{
			ColladaMaterial_Destruct(self);
			self = IntPtr.Zero;
		}
	}

	void IDisposable.Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	public void Dispose()
	{
		((IDisposable)this).Dispose();
	}

	protected virtual void Dispose2(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				if (Disposing != null)
					Disposing();
			}

			CloseHandle();

			disposed = true;
		}
	}

	~ColladaMaterial()
	{
		Console.WriteLine("WARNING: Object of type ColladaMaterial was not disposed");

	}

	/// <summary>
	/// Set once in the constructor and never cleared, so it keeps working after Dispose.
	/// </summary>
	private IntPtr handle;
	private string sourceName;

	public string Name
	{
		get { return GetName_private(handle); }
	}

	public bool IsDefault
	{
		get { return IsDefault_private(handle); }
	}

	public bool Alpha
	{
		get { return GetAlpha_private(handle); }
	}

	public string BaseColor
	{
		get { return GetBaseColor_private(handle); }
	}

	public IntPtr Handle
	{
		get { return handle; }
	}

	public string SourceName
	{
		get { return sourceName; }
	}
}

}
