/*
 * Wraps a native animation set. The constructor creates it, AddAnimationLibrary feeds it the
 * primary handle of a ColladaDatabase, Compile compiles it, and CreateAnimator returns raw
 * animator pointers built from it. The same native pointer is kept in both handle and self: handle
 * is passed to every native call, while self drives destruction, so Dispose frees the native set
 * at most once.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Logs;
using Ixtarex.Engine.Math;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
[NativeWrapper]
public class AnimationSet : IDisposable, INativeReference
{
	public AnimationSet()
	{
		// The native set is also saved into 'self', so CloseHandle destroys it on disposal.
		handle = Create_private();
		InitSelf(handle);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void AnimationSet_Destruct(IntPtr self);

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr AnimationSet_Create_private();

	protected static IntPtr Create_private()
	{
		return AnimationSet_Create_private();
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void AnimationSet_AddAnimationLibrary_private(IntPtr animationSet, IntPtr animationDatabase);

	protected static void AddAnimationLibrary_private(IntPtr animationSet, IntPtr animationDatabase)
	{
		AnimationSet_AddAnimationLibrary_private(animationSet, animationDatabase);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void AnimationSet_Compile_private(IntPtr animationSet);

	protected static void Compile_private(IntPtr animationSet)
	{
		AnimationSet_Compile_private(animationSet);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr AnimationSet_CreateAnimator_private(IntPtr animationSet);

	protected static IntPtr CreateAnimator_private(IntPtr animationSet)
	{
		return AnimationSet_CreateAnimator_private(animationSet);
	}

	/// <summary>
	/// Only database.Handle, the primary handle, is passed; the auxiliary handles of a multi-file
	/// database are not added to the set.
	/// </summary>
	public void AddAnimationLibrary(ColladaDatabase database)
	{
		AddAnimationLibrary_private(handle, database.Handle);
	}

	public void Compile()
	{
		Compile_private(handle);
	}

	/// <summary>
	/// Returns the raw native pointer; no managed wrapper takes ownership of it here.
	/// </summary>
	public IntPtr CreateAnimator()
	{
		return CreateAnimator_private(handle);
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

	/// <summary>
	/// The autoDestroy check and the zeroing of self keep a second call from destroying the native
	/// set again.
	/// </summary>
	private void CloseHandle()
	{
		if (self != IntPtr.Zero && autoDestroy)
		{
			AnimationSet_Destruct(self);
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

	/// <summary>
	/// The disposed flag turns repeated calls into no-ops. Disposing subscribers run only on the
	/// explicit path, and they run before CloseHandle, so the native set still exists while they
	/// run.
	/// </summary>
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
	/// Reached only if Dispose was never called. It writes a warning and does not call Dispose2.
	/// </summary>
	~AnimationSet()
	{
		Console.WriteLine("WARNING: Object of type AnimationSet was not disposed");

	}

	#endregion

	/// <summary>
	/// Holds the same pointer as self but is never cleared, so Handle keeps returning it after
	/// disposal.
	/// </summary>
	private IntPtr handle;
	public IntPtr Handle { get { return handle; } }
}

}
