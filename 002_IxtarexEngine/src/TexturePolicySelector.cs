/*
 * Exposes process-wide native texture settings through static members: the number of mipmap levels
 * to skip and an optional callback that chooses mip levels per texture name. Instances hold no
 * native object. self is never set by this class, so disposal frees nothing and only suppresses
 * the finalizer's warning.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
[NativeWrapper]
public class TexturePolicySelector : IDisposable, INativeReference
{
	/// <summary>
	/// Native code calls this with the texture name as an ANSI string and uses the int it returns.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int MipmapSelectionFn([MarshalAs(UnmanagedType.LPStr)] string texName);

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void TexturePolicySelector_Destruct(IntPtr self);


	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern int TexturePolicySelector_GetSkipMipmapLevelCount();

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void TexturePolicySelector_SetSkipMipmapLevelCount(int count);

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void TexturePolicySelector_SetCustomMipmapSelector(MipmapSelectionFn fn);

	/// <summary>
	/// Native code keeps only a function pointer, so the caller must hold a reference to fn for as
	/// long as native code may call it. Once the delegate is collected, that pointer is no longer
	/// valid.
	/// </summary>
	public static void SetCustomMipmapSelector(MipmapSelectionFn fn)
	{
		TexturePolicySelector_SetCustomMipmapSelector(fn);
	}

	/// <summary>
	/// Reads and writes the native setting directly; nothing is cached on the managed side.
	/// </summary>
	public static int SkipMipmapLevelCount
	{
		get { return TexturePolicySelector_GetSkipMipmapLevelCount(); }
		set { TexturePolicySelector_SetSkipMipmapLevelCount(value); }
	}

	#region IDisposable implementation

	[TemplateIgnore(true)]
	private IntPtr self;

	private bool autoDestroy = true;

	[TemplateIgnore(true)]
	IntPtr INativeReference.Self
	{
		get
		{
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
			TexturePolicySelector_Destruct(self);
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

	/// <summary>
	/// Runs for any instance that was not disposed, since nothing else here suppresses
	/// finalization. It only writes a warning.
	/// </summary>
	~TexturePolicySelector()
	{
		Console.WriteLine("WARNING: Object of type TexturePolicySelector was not disposed");

	}

	#endregion
}
}
