/*
 * Exposes the native animation binder to managed code. Each extern entry point in the
 * "nativeengine" library takes as its first argument the handle that ConstructNative stores
 * through InitSelf. The wrappers and properties pass that handle, read as
 * ((INativeReference)this).Self, on every call. Clip queries, playback time, looping,
 * interpolation, time scale and blending are read from and written to the native object directly,
 * with no managed cache, so each read crosses into native code. The fast-access half gives each
 * member a numeric token. GetFastAccessToken turns a (type name, member name) key into that token,
 * and SetFastValue and GetFastValue read or write a member by token. Any request for a member that
 * is not declared here is passed up the class chain by level.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Sequences;
using glitch.collada;

namespace Ixtarex.Engine
{
	public partial class RuntimeAnimationBinderComponent
	{
		/// <summary>
		/// This enum is passed to native code by value as its underlying int, so these explicit
		/// numbers are what the native side receives. Renumbering or reordering the members changes
		/// what it sees.
		/// </summary>
		public enum InterpolationModeType
		{
			Default = 0,
			Step = 1,
			Linear = 2,
			KeySnap = 3,
		}

		/// <summary>
		/// Creates the native object and returns its handle. ConstructNative hands this handle to
		/// InitSelf, and every other entry point here takes it back as self.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_Construct")]
		private static extern IntPtr RuntimeAnimationBinderComponent_Construct();

		/// <summary>
		/// Under the default ANSI string marshalling, fileNames goes out as a bare array of char
		/// pointers with no length attached. That is why numFiles travels separately, and it has to
		/// match the array's element count.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_BindAnimationToNode_private")]
		private static extern void RuntimeAnimationBinderComponent_BindAnimationToNode_private(IntPtr self, IntPtr gameObject, string[] fileNames, uint numFiles);

		/// <summary>
		/// Returns a pointer to a native ANSI string. GetClipName copies it into a managed string
		/// before returning.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetClipName")]
		private static extern IntPtr RuntimeAnimationBinderComponent_GetClipName(IntPtr self, int idx);

		/// <summary>
		/// The name is marshalled as an ANSI string. CurrentClipName treats any result outside
		/// 0..ClipCount-1 as not found.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetClipIndex")]
		private static extern int RuntimeAnimationBinderComponent_GetClipIndex(IntPtr self, string name);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetClipCount")]
		private static extern int RuntimeAnimationBinderComponent_GetClipCount(IntPtr self);

		/// <summary>
		/// The raw index is written without a managed range check. CurrentClip and CurrentClipName
		/// decide when this is called.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetCurrentClip_private")]
		private static extern void RuntimeAnimationBinderComponent_SetCurrentClip_private(IntPtr self, int idx);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetCurrentClip_private")]
		private static extern int RuntimeAnimationBinderComponent_GetCurrentClip_private(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetCurrentClipLength")]
		private static extern float RuntimeAnimationBinderComponent_GetCurrentClipLength(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetInterpolationMode")]
		private static extern void RuntimeAnimationBinderComponent_SetInterpolationMode(IntPtr self, RuntimeAnimationBinderComponent.InterpolationModeType value);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetInterpolationMode")]
		private static extern RuntimeAnimationBinderComponent.InterpolationModeType RuntimeAnimationBinderComponent_GetInterpolationMode(IntPtr self);

		/// <summary>
		/// U1 marshals the return as a one-byte boolean instead of the default four-byte BOOL.
		/// Every bool that crosses into native code in this file, as a return or a parameter, uses
		/// the same U1 marshalling.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_HasMaterialAnimationTrack")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool RuntimeAnimationBinderComponent_HasMaterialAnimationTrack(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetClipStartTime")]
		private static extern float RuntimeAnimationBinderComponent_GetClipStartTime(IntPtr self, int idx);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetClipEndTime")]
		private static extern float RuntimeAnimationBinderComponent_GetClipEndTime(IntPtr self, int idx);

		/// <summary>
		/// TimeMS and Time each have their own native getter and setter pair. Both are exposed as
		/// separate properties.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetTimeMS")]
		private static extern void RuntimeAnimationBinderComponent_SetTimeMS(IntPtr self, float value);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetTimeMS")]
		private static extern float RuntimeAnimationBinderComponent_GetTimeMS(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetTimeMSMin")]
		private static extern float RuntimeAnimationBinderComponent_GetTimeMSMin(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetTime")]
		private static extern void RuntimeAnimationBinderComponent_SetTime(IntPtr self, float value);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetTime")]
		private static extern float RuntimeAnimationBinderComponent_GetTime(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetLoop_private")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool RuntimeAnimationBinderComponent_GetLoop_private(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetLoop_private")]
		private static extern void RuntimeAnimationBinderComponent_SetLoop_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool loop);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetTimeScale")]
		private static extern float RuntimeAnimationBinderComponent_GetTimeScale(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetTimeScale")]
		private static extern void RuntimeAnimationBinderComponent_SetTimeScale(IntPtr self, float timeScale);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetBindAnimationToChildBDAEs")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool RuntimeAnimationBinderComponent_GetBindAnimationToChildBDAEs(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetBindAnimationToChildBDAEs")]
		private static extern void RuntimeAnimationBinderComponent_SetBindAnimationToChildBDAEs(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool bind);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetClipLength")]
		private static extern float RuntimeAnimationBinderComponent_GetClipLength(IntPtr self, int idx);

		/// <summary>
		/// Activate_private and Deactivate_private are reached from OnActivate and OnDeactivate.
		/// OnStart also reaches Deactivate_private when the component starts inactive.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_Activate_private")]
		private static extern void RuntimeAnimationBinderComponent_Activate_private(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_Deactivate_private")]
		private static extern void RuntimeAnimationBinderComponent_Deactivate_private(IntPtr self);

		/// <summary>
		/// SChannel.Type, from the collada namespace, crosses by value as its underlying integer.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_HasAnimationTrackOfType")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool RuntimeAnimationBinderComponent_HasAnimationTrackOfType(IntPtr self, SChannel.Type type);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_SetTransitionLength")]
		private static extern void RuntimeAnimationBinderComponent_SetTransitionLength(IntPtr self, float length);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_GetTransitionLength")]
		private static extern float RuntimeAnimationBinderComponent_GetTransitionLength(IntPtr self);

		/// <summary>
		/// OnUpdate calls this once per update, passing the frame delta in milliseconds.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RuntimeAnimationBinderComponent_UpdateBlending")]
		private static extern void RuntimeAnimationBinderComponent_UpdateBlending(IntPtr self, float deltaTimeMs);

		protected override void ConstructNative()
		{
			// Every wrapper below reads the handle stored here as Self, so they act on whatever
			// object this call created.
			InitSelf(RuntimeAnimationBinderComponent_Construct(), true);
		}

		protected void BindAnimationToNode_private(IntPtr gameObject, string[] fileNames, uint numFiles)
		{
			// gameObject is the native handle of the owning game object. BindAnimationToNode
			// supplies it from GameObject's Self and passes a count taken from the file list.
			RuntimeAnimationBinderComponent_BindAnimationToNode_private(((INativeReference)this).Self, gameObject, fileNames, numFiles);
		}

		public string GetClipName(int idx)
		{
			// PtrToStringAnsi copies the native characters into a new managed string, so the
			// result does not depend on the native buffer afterwards. A null pointer yields null.
			return Marshal.PtrToStringAnsi(RuntimeAnimationBinderComponent_GetClipName(((INativeReference)this).Self, idx));
		}

		public int GetClipIndex(string name)
		{
			// The native result is returned unchanged. Callers check it against ClipCount
			// themselves, as CurrentClipName does.
			return RuntimeAnimationBinderComponent_GetClipIndex(((INativeReference)this).Self, name);
		}

		public bool HasMaterialAnimationTrack()
		{
			return RuntimeAnimationBinderComponent_HasMaterialAnimationTrack(((INativeReference)this).Self);
		}

		public float GetClipStartTime(int idx)
		{
			// Like the other idx wrappers, this passes idx straight to native with no check
			// against ClipCount.
			return RuntimeAnimationBinderComponent_GetClipStartTime(((INativeReference)this).Self, idx);
		}

		public float GetClipEndTime(int idx)
		{
			return RuntimeAnimationBinderComponent_GetClipEndTime(((INativeReference)this).Self, idx);
		}

		public float GetClipLength(int idx)
		{
			return RuntimeAnimationBinderComponent_GetClipLength(((INativeReference)this).Self, idx);
		}

		protected void Activate_private()
		{
			RuntimeAnimationBinderComponent_Activate_private(((INativeReference)this).Self);
		}

		protected void Deactivate_private()
		{
			RuntimeAnimationBinderComponent_Deactivate_private(((INativeReference)this).Self);
		}

		public bool HasAnimationTrackOfType(SChannel.Type type)
		{
			return RuntimeAnimationBinderComponent_HasAnimationTrackOfType(((INativeReference)this).Self, type);
		}

		public void UpdateBlending(float deltaTimeMs)
		{
			RuntimeAnimationBinderComponent_UpdateBlending(((INativeReference)this).Self, deltaTimeMs);
		}

		public int ClipCount {
			get {
				// This is read from native on each access. The loop in CurrentClip_Values
				// therefore makes one native call per iteration test.
				return RuntimeAnimationBinderComponent_GetClipCount(((INativeReference)this).Self);
			}
		}

		/// <summary>
		/// This is the raw native clip index. CurrentClip wraps it so that a write made before
		/// creation is queued until Initialize runs.
		/// </summary>
		protected int CurrentClip_private {
			get {
				return RuntimeAnimationBinderComponent_GetCurrentClip_private(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetCurrentClip_private(((INativeReference)this).Self, value);
			}
		}

		/// <summary>
		/// This value is the upper bound named by the Range attribute on TimeMS, and
		/// RandomizeTimeOffset scales it in OnStart.
		/// </summary>
		[Scriptable]
		public float CurrentClipLength {
			get {
				return RuntimeAnimationBinderComponent_GetCurrentClipLength(((INativeReference)this).Self);
			}
		}

		/// <summary>
		/// A value outside the enum can still be produced with a cast. It is then passed to native
		/// unchanged.
		/// </summary>
		public RuntimeAnimationBinderComponent.InterpolationModeType InterpolationMode {
			get {
				return RuntimeAnimationBinderComponent_GetInterpolationMode(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetInterpolationMode(((INativeReference)this).Self, value);
			}
		}

		/// <summary>
		/// The Range bounds are property names written as strings, TimeMSMin and CurrentClipLength.
		/// Renaming either property means these strings must be changed to match.
		/// </summary>
		[Range("TimeMSMin", "CurrentClipLength")]
		public float TimeMS {
			get {
				return RuntimeAnimationBinderComponent_GetTimeMS(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetTimeMS(((INativeReference)this).Self, value);
			}
		}

		/// <summary>
		/// This is the lower bound named by TimeMS's Range attribute. It is read-only, so
		/// SetFastValue ignores writes to its token.
		/// </summary>
		public float TimeMSMin {
			get {
				return RuntimeAnimationBinderComponent_GetTimeMSMin(((INativeReference)this).Self);
			}
		}

		[Description("Time to start at in MS")]
		public float Time {
			get {
				return RuntimeAnimationBinderComponent_GetTime(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetTime(((INativeReference)this).Self, value);
			}
		}

		/// <summary>
		/// This is the raw native loop flag. Loop in the other half keeps a managed copy in loop
		/// and writes both, so writing this property alone leaves that copy unchanged.
		/// </summary>
		protected bool Loop_private {
			get {
				return RuntimeAnimationBinderComponent_GetLoop_private(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetLoop_private(((INativeReference)this).Self, value);
			}
		}

		/// <summary>
		/// BeginPlay sets this to 0, and Play then drives the position by writing TimeMS.
		/// </summary>
		public float TimeScale {
			get {
				return RuntimeAnimationBinderComponent_GetTimeScale(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetTimeScale(((INativeReference)this).Self, value);
			}
		}

		[Description("Set to true if you want animation to bind to nested BDAEs in the heirarchy.")]
		public bool BindAnimationToChildBDAEs {
			get {
				return RuntimeAnimationBinderComponent_GetBindAnimationToChildBDAEs(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetBindAnimationToChildBDAEs(((INativeReference)this).Self, value);
			}
		}

		[Description("Time to transition between Clip changes in MS")]
		public float TransitionLength {
			get {
				return RuntimeAnimationBinderComponent_GetTransitionLength(((INativeReference)this).Self);
			}
			set {
				RuntimeAnimationBinderComponent_SetTransitionLength(((INativeReference)this).Self, value);
			}
		}

		/// <summary>
		/// Cinematic Play adds this culler to the owning object and EndPlay removes it. It stays
		/// null while no culler is attached through this component.
		/// </summary>
		public AnimationCullerComponent animCullerComp;
		/// <summary>
		/// This map is built lazily by GetFastAccessToken and, being static, is shared by every
		/// instance.
		/// </summary>
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// These are token numbers for members reachable by name through fast access. Each number
		/// serves as the case label in both switches and as the value stored in __FastAccessMap, so
		/// a name, its cases and its map entry must all agree.
		/// </summary>
		private enum FastAccessTokens
		{
			isCreated = 1,
			filenames = 2,
			currentClip_Values = 3,
			loop = 4,
			OnInitialize = 5,
			useBaseFileName = 6,
			animCullerComp = 7,
			Filename = 8,
			Filenames = 9,
			RandomizeTimeOffset = 10,
			CurrentClip = 11,
			CurrentClip_Values = 12,
			CurrentClipName = 13,
			Loop = 14,
			UseBaseFileName = 15,
			IsDirty = 16,
			ClipCount = 17,
			CurrentClip_private = 18,
			CurrentClipLength = 19,
			InterpolationMode = 20,
			TimeMS = 21,
			TimeMSMin = 22,
			Time = 23,
			Loop_private = 24,
			TimeScale = 25,
			BindAnimationToChildBDAEs = 26,
			TransitionLength = 27,
		}
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// level counts steps up the class chain. At 0 the token belongs to this class, and
			// anything higher goes to the base with one step removed, so level 1 reaches the
			// base's own level 0.
			if(level != 0) { base.SetFastValueBase(token, level - 1, value); return; }
			switch((FastAccessTokens)token)
			{
				// These tokens name computed or read-only members. A write to any of them is
				// ignored silently rather than rejected.
				case FastAccessTokens.Filename:
				case FastAccessTokens.CurrentClip_Values:
				case FastAccessTokens.IsDirty:
				case FastAccessTokens.ClipCount:
				case FastAccessTokens.CurrentClipLength:
				case FastAccessTokens.TimeMSMin: break;
				// Each cast is checked only at run time, so a value of the wrong type throws
				// InvalidCastException. An unboxing cast also needs the exact boxed type: a boxed
				// int sent for a float token such as TimeMS fails.
				case FastAccessTokens.isCreated: isCreated = (bool)value; break;
				case FastAccessTokens.filenames: filenames = (System.Collections.Generic.List<string>)value; break;
				case FastAccessTokens.currentClip_Values: currentClip_Values = (System.Collections.Generic.Dictionary<string, int>)value; break;
				case FastAccessTokens.loop: loop = (bool)value; break;
				case FastAccessTokens.OnInitialize: OnInitialize = (System.EventHandler<System.EventArgs>)value; break;
				case FastAccessTokens.useBaseFileName: useBaseFileName = (bool)value; break;
				case FastAccessTokens.animCullerComp: animCullerComp = (AnimationCullerComponent)value; break;
				case FastAccessTokens.Filenames: Filenames = (System.Collections.Generic.List<string>)value; break;
				case FastAccessTokens.RandomizeTimeOffset: RandomizeTimeOffset = (bool)value; break;
				case FastAccessTokens.CurrentClip: CurrentClip = (int)value; break;
				case FastAccessTokens.CurrentClipName: CurrentClipName = (string)value; break;
				case FastAccessTokens.Loop: Loop = (bool)value; break;
				case FastAccessTokens.UseBaseFileName: UseBaseFileName = (bool)value; break;
				case FastAccessTokens.CurrentClip_private: CurrentClip_private = (int)value; break;
				case FastAccessTokens.InterpolationMode: InterpolationMode = (RuntimeAnimationBinderComponent.InterpolationModeType)value; break;
				case FastAccessTokens.TimeMS: TimeMS = (float)value; break;
				case FastAccessTokens.Time: Time = (float)value; break;
				case FastAccessTokens.Loop_private: Loop_private = (bool)value; break;
				case FastAccessTokens.TimeScale: TimeScale = (float)value; break;
				case FastAccessTokens.BindAnimationToChildBDAEs: BindAnimationToChildBDAEs = (bool)value; break;
				case FastAccessTokens.TransitionLength: TransitionLength = (float)value; break;
				// Any token not listed here, including 0 or any number above 27, throws
				// FastAccessException.
				default: throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			// Unlike SetFastValue, this accepts every token, including the computed ones. Those
			// call into native or, for CurrentClip_Values, rebuild the dictionary.
			if(level != 0) { return base.GetFastValueBase(token, level - 1); }
			switch((FastAccessTokens)token)
			{
				case FastAccessTokens.isCreated: return isCreated;
				case FastAccessTokens.filenames: return filenames;
				case FastAccessTokens.currentClip_Values: return currentClip_Values;
				case FastAccessTokens.loop: return loop;
				case FastAccessTokens.OnInitialize: return OnInitialize;
				case FastAccessTokens.useBaseFileName: return useBaseFileName;
				case FastAccessTokens.animCullerComp: return animCullerComp;
				case FastAccessTokens.Filename: return Filename;
				case FastAccessTokens.Filenames: return Filenames;
				case FastAccessTokens.RandomizeTimeOffset: return RandomizeTimeOffset;
				case FastAccessTokens.CurrentClip: return CurrentClip;
				case FastAccessTokens.CurrentClip_Values: return CurrentClip_Values;
				case FastAccessTokens.CurrentClipName: return CurrentClipName;
				case FastAccessTokens.Loop: return Loop;
				case FastAccessTokens.UseBaseFileName: return UseBaseFileName;
				case FastAccessTokens.IsDirty: return IsDirty;
				case FastAccessTokens.ClipCount: return ClipCount;
				case FastAccessTokens.CurrentClip_private: return CurrentClip_private;
				case FastAccessTokens.CurrentClipLength: return CurrentClipLength;
				case FastAccessTokens.InterpolationMode: return InterpolationMode;
				case FastAccessTokens.TimeMS: return TimeMS;
				case FastAccessTokens.TimeMSMin: return TimeMSMin;
				case FastAccessTokens.Time: return Time;
				case FastAccessTokens.Loop_private: return Loop_private;
				case FastAccessTokens.TimeScale: return TimeScale;
				case FastAccessTokens.BindAnimationToChildBDAEs: return BindAnimationToChildBDAEs;
				case FastAccessTokens.TransitionLength: return TransitionLength;
				default: throw new FastAccessException(token);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static new int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			// Each key pairs the assembly-qualified type string with a member name. The map is
			// filled once here and not changed afterwards.
			if(__FastAccessMap == null) __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>()
			{
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "isCreated")] = (int)FastAccessTokens.isCreated,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "filenames")] = (int)FastAccessTokens.filenames,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "currentClip_Values")] = (int)FastAccessTokens.currentClip_Values,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "loop")] = (int)FastAccessTokens.loop,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "OnInitialize")] = (int)FastAccessTokens.OnInitialize,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "useBaseFileName")] = (int)FastAccessTokens.useBaseFileName,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "animCullerComp")] = (int)FastAccessTokens.animCullerComp,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "Filename")] = (int)FastAccessTokens.Filename,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "Filenames")] = (int)FastAccessTokens.Filenames,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "RandomizeTimeOffset")] = (int)FastAccessTokens.RandomizeTimeOffset,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "CurrentClip")] = (int)FastAccessTokens.CurrentClip,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "CurrentClip_Values")] = (int)FastAccessTokens.CurrentClip_Values,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "CurrentClipName")] = (int)FastAccessTokens.CurrentClipName,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "Loop")] = (int)FastAccessTokens.Loop,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "UseBaseFileName")] = (int)FastAccessTokens.UseBaseFileName,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "IsDirty")] = (int)FastAccessTokens.IsDirty,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "ClipCount")] = (int)FastAccessTokens.ClipCount,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "CurrentClip_private")] = (int)FastAccessTokens.CurrentClip_private,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "CurrentClipLength")] = (int)FastAccessTokens.CurrentClipLength,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "InterpolationMode")] = (int)FastAccessTokens.InterpolationMode,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "TimeMS")] = (int)FastAccessTokens.TimeMS,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "TimeMSMin")] = (int)FastAccessTokens.TimeMSMin,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "Time")] = (int)FastAccessTokens.Time,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "Loop_private")] = (int)FastAccessTokens.Loop_private,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "TimeScale")] = (int)FastAccessTokens.TimeScale,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "BindAnimationToChildBDAEs")] = (int)FastAccessTokens.BindAnimationToChildBDAEs,
				[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RuntimeAnimationBinderComponent", "TransitionLength")] = (int)FastAccessTokens.TransitionLength,
			};
			int v;
			// A name not declared here is looked up in BaseAnimatorComponent with level one
			// higher. The level that finally comes back therefore records how many classes up the
			// member was found.
			if(!__FastAccessMap.TryGetValue(fastTokenKey, out v)) return BaseAnimatorComponent.GetFastAccessToken(fastTokenKey, level + 1);
			// The level is packed into bit 24 and above, with the token in the low bits, so tokens
			// must stay below 1<<24. For example, a subclass that misses calls this with level 1,
			// and TimeMS then returns 21 | 1<<24 = 16777237.
			v |= level << 24;
			return v;
		}
	}
}
