using System;
using System.Runtime.InteropServices;

namespace LorsaRa;

/// <summary>
/// Managed handle over a native automatch configuration. It owns its pointer and destroys it on
/// dispose or finalization, including when it came from OnlineConfig.AutomatchConfig.
/// </summary>
public class AutomatchConfig : IDisposable, INativeReference
{
	[DoNotSerialize]
	private IntPtr self;
	/// <summary>
	/// Prevents the destructor and the Disposing event from running more than once.
	/// </summary>
	private bool disposed;

    /// <summary>
    ///  Destructor from C++ that is called when the object is destroyed in C#.
    ///  Use this method to perform any cleanup of the unmanaged memory.
    /// </summary>
    /// <param name="self">Reference to this object (C# will provide this)</param>

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_Destruct(IntPtr self);
	/// <summary>
	/// Sets the matcher config name (as per web UI)
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetMatcherName(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string matcher_name);
	/// <summary>
	/// Gets the matcher config name (as per web UI)
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr AutomatchConfigAdapter_GetMatcherName(IntPtr self);
	/// <summary>
	/// Sets the filter to use when queuing up with automatch. This gets set automatically when clients select options from a menu if you have set up FilterProperties and GetFilterNames.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetFilter(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string filter);
	/// <summary>
	/// Gets the filter to use when queuing up with automatch.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr AutomatchConfigAdapter_GetFilter(IntPtr self);
	/// <summary>
	/// Sets the matchmaking timeout in seconds while looking for a game(how long user(s) in the matchmaking state should wait for other user(s) to find a match).
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetTimeout(IntPtr self, int timeout);
	/// <summary>
	/// Gets the matchmaking timeout in seconds while looking for a game.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern int AutomatchConfigAdapter_GetTimeout(IntPtr self);
	/// <summary>
	/// Sets the skill score to use when matching with other players. Leave at 0 to disable Score based matching.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetScore(IntPtr self, int score);
	/// <summary>
	/// Gets the skill score to use when matching with other players.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern int AutomatchConfigAdapter_GetScore(IntPtr self);
	/// <summary>
	/// Sets the Score minimal range(score - range) parameter for matching via score.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetScoreMinRange(IntPtr self, int min_range);
	/// <summary>
	/// Gets the Score minimal range(score - range) parameter for matching via score.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern int AutomatchConfigAdapter_GetScoreMinRange(IntPtr self);
	/// <summary>
	/// Sets the Score maximum range(score + range) parameter for matching via score.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetScoreMaxRange(IntPtr self, int max_range);
	/// <summary>
	/// Gets the Score maximum range(score + range) parameter for matching via score.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern int AutomatchConfigAdapter_GetScoreMaxRange(IntPtr self);
	/// <summary>
	/// Devlopment mode parameter. Sets isolated mode so that only users with the same devkey(for example, team members participating in the testing of the current game) can match together.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetDevIsolated(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool isolated);
	/// <summary>
	/// Devlopment mode parameter. Gets whether isolated mode is set.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	static extern bool AutomatchConfigAdapter_GetDevIsolated(IntPtr self);
	/// <summary>
	/// Development mode parameter. Sets the dev_fill property which fills out a matchmaking player lobby by adding additional players until desired size is reached (if a number is specified).
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetDevFill(IntPtr self, int dev_fill);
	/// <summary>
	/// Development mode parameter. Gets the dev_fill property.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern int AutomatchConfigAdapter_GetDevFill(IntPtr self);
	/// <summary>
	/// Development mode testing parameter. If true, creates a midgame lobby for the matching client.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void AutomatchConfigAdapter_SetDevMidgameJoin(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool dev_midgame_join);
	/// <summary>
	/// Development mode testing parameter. If true, creates a midgame lobby for the matching client.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	static extern bool AutomatchConfigAdapter_GetDevMidgameJoin(IntPtr self);

	private const string ReleasedMessage = "Attempted to call Exposed C# function, but C++ memory has been released!";

	[DoNotSerialize]
	IntPtr INativeReference.Self
	{
		get { return self; }
	}

	protected event Action Disposing;

	/// <summary>
	/// The wrapper takes ownership, so the pointer is destroyed whenever this instance is disposed
	/// or finalized.
	/// </summary>
	internal AutomatchConfig(IntPtr _self)
	{
		InitSelf(_self);
	}

	/// <summary>
	/// Overwrites the pointer without releasing the previous native object.
	/// </summary>
	internal void InitSelf(IntPtr _self)
	{
		self = _self;
	}

	internal IntPtr GetCPlusPlusInstance()
	{
		return self;
	}

	private void CloseHandle()
	{
		if (self != IntPtr.Zero)
		{
			// The pointer is cleared right after destruction so later calls throw through
			// CheckedSelf instead of reaching freed memory.
			AutomatchConfigAdapter_Destruct(self);
			self = IntPtr.Zero;
		}
	}

	/// <summary>
	/// Suppressing finalization after disposal stops the finalizer from calling the destructor
	/// again.
	/// </summary>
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
	/// Subscribers run only on an explicit Dispose and never from the finalizer.
	/// </summary>
	protected virtual void Dispose2(bool disposing)
	{
		if (disposed)
			return;
		if (disposing)
			Disposing?.Invoke();
		CloseHandle();
		disposed = true;
	}

	/// <summary>
	/// Runs only if Dispose was never called; the native memory is still released, but later and on
	/// the finalizer thread.
	/// </summary>
	~AutomatchConfig()
	{
		Dispose2(false);
	}

	/// <summary>
	/// Throws NullReferenceException with ReleasedMessage once the handle is zero, so no native
	/// call ever receives a released pointer.
	/// </summary>
	private IntPtr CheckedSelf()
	{
		IntPtr handle = ((INativeReference)this).Self;
		if (handle == IntPtr.Zero)
			throw new NullReferenceException(ReleasedMessage);
		return handle;
	}

	public string MatcherName
	{
		get { return Marshal.PtrToStringAnsi(AutomatchConfigAdapter_GetMatcherName(CheckedSelf())); }
		set { AutomatchConfigAdapter_SetMatcherName(CheckedSelf(), value); }
	}

	public string Filter
	{
		get { return Marshal.PtrToStringAnsi(AutomatchConfigAdapter_GetFilter(CheckedSelf())); }
		set { AutomatchConfigAdapter_SetFilter(CheckedSelf(), value); }
	}

	/// <summary>
	/// Value in seconds, passed through without range checks.
	/// </summary>
	public int Timeout
	{
		get { return AutomatchConfigAdapter_GetTimeout(CheckedSelf()); }
		set { AutomatchConfigAdapter_SetTimeout(CheckedSelf(), value); }
	}

	/// <summary>
	/// Zero turns off score-based matching; the range properties below only matter when this is
	/// nonzero.
	/// </summary>
	public int Score
	{
		get { return AutomatchConfigAdapter_GetScore(CheckedSelf()); }
		set { AutomatchConfigAdapter_SetScore(CheckedSelf(), value); }
	}

	/// <summary>
	/// Offset below Score. For example, Score 1000 with min range 100 and max range 200 accepts
	/// scores from 900 to 1200.
	/// </summary>
	public int ScoreMinRange
	{
		get { return AutomatchConfigAdapter_GetScoreMinRange(CheckedSelf()); }
		set { AutomatchConfigAdapter_SetScoreMinRange(CheckedSelf(), value); }
	}

	public int ScoreMaxRange
	{
		get { return AutomatchConfigAdapter_GetScoreMaxRange(CheckedSelf()); }
		set { AutomatchConfigAdapter_SetScoreMaxRange(CheckedSelf(), value); }
	}

	/// <summary>
	/// U1 marshalling sends bool as a single byte in both directions, so the native side must use a
	/// one-byte bool.
	/// </summary>
	public bool DevIsolated
	{
		get { return AutomatchConfigAdapter_GetDevIsolated(CheckedSelf()); }
		set { AutomatchConfigAdapter_SetDevIsolated(CheckedSelf(), value); }
	}

	/// <summary>
	/// Target lobby size for development fill; passed through without checks.
	/// </summary>
	public int DevFill
	{
		get { return AutomatchConfigAdapter_GetDevFill(CheckedSelf()); }
		set { AutomatchConfigAdapter_SetDevFill(CheckedSelf(), value); }
	}

	public bool DevMidgameJoin
	{
		get { return AutomatchConfigAdapter_GetDevMidgameJoin(CheckedSelf()); }
		set { AutomatchConfigAdapter_SetDevMidgameJoin(CheckedSelf(), value); }
	}
}
