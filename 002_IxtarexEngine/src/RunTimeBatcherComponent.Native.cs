/*
 * Binds RunTimeBatcherComponent to an object in the nativeengine library. Extern declarations map
 * each native entry point, and the protected wrappers pass the stored pointer through
 * INativeReference.Self, which throws once that pointer is zero. ConstructNative creates the
 * native object and InitSelf stores it. Dispose runs Dispose2 once: it raises Disposing and then
 * releases the native object through CloseHandle when this instance owns it. The fast-access
 * members map member names to integer tokens and write fields or properties by token, passing
 * tokens for other levels on to the base Component.
 */
namespace Ixtarex.Engine
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	public partial class RunTimeBatcherComponent : Component
	{
		/// <summary>
		/// Native object pointer. IntPtr.Zero means it was never set or has been released, and
		/// every wrapper call then throws through INativeReference.Self.
		/// </summary>
		[global::Ixtarex.Templates.TemplateIgnore(true)]
		private IntPtr self;
		/// <summary>
		/// Set by Dispose2 so that the Disposing event and CloseHandle run at most once, however
		/// often Dispose is called.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// When false, the native object belongs elsewhere: CloseHandle leaves it alone and
		/// InitSelf suppresses the finalizer.
		/// </summary>
		private bool autoDestroy = true;
		/// <summary>
		/// Filled lazily by ail under its lock. Keys are (type, member name) pairs and values are
		/// the tokens SetFastValue switches on.
		/// </summary>
		private static Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// renderLayers is marshalled as an int array with its length in renderLayerCount.
		/// meshComponentsHandle points to meshComponentsCount native mesh pointers that the caller
		/// has pinned.
		/// </summary>
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern void RunTimeBatcherComponent_Bake_private(IntPtr self, int renderLayerCount, int[] renderLayers, int meshComponentsCount, IntPtr meshComponentsHandle, int bufferCount, bool castShadow) ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern void RunTimeBatcherComponent_Destruct(IntPtr self) ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern IntPtr RunTimeBatcherComponent_Construct() ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern void RunTimeBatcherComponent_SetOwner_private(IntPtr self, IntPtr go) ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern int RunTimeBatcherComponent_GetStandardBatchCount_private(IntPtr self) ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern int RunTimeBatcherComponent_GetStandardVRAMUsage_private(IntPtr self) ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern int RunTimeBatcherComponent_GetShadowBatchCount_private(IntPtr self) ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern int RunTimeBatcherComponent_GetShadowVRAMUsage_private(IntPtr self) ;
		/// <summary>
		/// U1 marshals the bool as a single byte, here and in the getter below.
		/// </summary>
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern void RunTimeBatcherComponent_SetTintBatch_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value) ;
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool RunTimeBatcherComponent_GetTintBatch_private(IntPtr self) ;
		/// <summary>
		/// meshComponentHandles points to a pinned array of meshComponentCount native mesh
		/// pointers, as built in OnDeactivate and OnRender.
		/// </summary>
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		private static extern void RunTimeBatcherComponent_ResetBindings_private(IntPtr self, int meshComponentCount, IntPtr meshComponentHandles) ;
		protected void Bake_private(int renderLayerCount, int[] renderLayers, int meshComponentsCount, IntPtr meshComponentsHandle, int bufferCount, bool castShadow)
		{
			RunTimeBatcherComponent_Bake_private(((INativeReference)this).Self, renderLayerCount, renderLayers, meshComponentsCount, meshComponentsHandle, bufferCount, castShadow);
		}
		[global::Ixtarex.Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			get
			{
				// Zero covers an instance before InitSelf as well as one whose handle CloseHandle
				// released. Throwing here keeps a zero pointer from reaching native code.
				if (self == IntPtr.Zero)
				{
					throw new ObjectDisposedException(string.Format("Object {0} is disposed.", GetType().Name));
				}
				return self;
			}
		}
		/// <summary>
		/// Raised by Dispose2 only on an explicit Dispose, and before the handle is closed, so
		/// handlers can still use Self.
		/// </summary>
		protected event Action Disposing;
		/// <summary>
		/// Must run before any wrapper call, because Self throws until self is set.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
			if (!autoDestroy)
			{
				// A handle this instance does not own needs no finalizer, so the not-disposed
				// warning is never printed for it.
				GC.SuppressFinalize(this);
			}
		}
		private void CloseHandle()
		{
			// With autoDestroy false nothing is released. Owned pointers are zeroed after
			// destruction, so later calls throw ObjectDisposedException instead of reaching a
			// destroyed object.
			if (self != IntPtr.Zero && autoDestroy)
			{
				RunTimeBatcherComponent_Destruct(self);
				self = IntPtr.Zero;
			}
		}
		void IDisposable.Dispose()
		{
			Dispose2(true);
			// After a dispose, finalization is suppressed, so the finalizer warning appears only
			// for instances that were never disposed.
			GC.SuppressFinalize(this);
		}
		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}
		/// <summary>
		/// disposing is true only when called from Dispose. A second call finds disposed set and
		/// does nothing.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					Disposing?.Invoke();
				}
				CloseHandle();
				disposed = true;
			}
		}
		~RunTimeBatcherComponent()
		{
			Console.WriteLine("WARNING: Object of type RunTimeBatcherComponent was not disposed");
		}
		protected virtual void ConstructNative()
		{
			// Takes ownership with autoDestroy true, so Dispose destroys the native object.
			InitSelf(RunTimeBatcherComponent_Construct(), true);
		}
		protected int GetStandardBatchCount_private()
		{
			return RunTimeBatcherComponent_GetStandardBatchCount_private(((INativeReference)this).Self);
		}
		protected int GetStandardVRAMUsage_private()
		{
			return RunTimeBatcherComponent_GetStandardVRAMUsage_private(((INativeReference)this).Self);
		}
		protected int GetShadowBatchCount_private()
		{
			return RunTimeBatcherComponent_GetShadowBatchCount_private(((INativeReference)this).Self);
		}
		protected int GetShadowVRAMUsage_private()
		{
			return RunTimeBatcherComponent_GetShadowVRAMUsage_private(((INativeReference)this).Self);
		}
		protected void ResetBindings_private(int meshComponentCount, IntPtr meshComponentHandles)
		{
			RunTimeBatcherComponent_ResetBindings_private(((INativeReference)this).Self, meshComponentCount, meshComponentHandles);
		}
		protected IntPtr Owner_private
		{
			set
			{
				RunTimeBatcherComponent_SetOwner_private(((INativeReference)this).Self, value);
			}
		}
		protected bool TintBatch_private
		{
			get
			{
				return RunTimeBatcherComponent_GetTintBatch_private(((INativeReference)this).Self);
			}
			set
			{
				RunTimeBatcherComponent_SetTintBatch_private(((INativeReference)this).Self, value);
			}
		}
		/// <summary>
		/// Synchronized locks on the type, so the lazy map creation and the lookups cannot
		/// interleave across threads. A match returns the token with the level stored from bit 24
		/// up. A miss defers to Component.aca with level + 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int ail(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				// Tokens run from 1 to 21, all below 2^24, so they never overlap the level bits.
				__FastAccessMap = new Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(21)
				{
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "MeshComponentsByRenderLayers")] = 1,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "MeshComponentsToRemove")] = 2,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "label")] = 3,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "self")] = 4,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "Disposing")] = 5,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "autoDestroy")] = 6,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "disposed")] = 7,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "Dirty")] = 8,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "Label")] = 9,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "Labels")] = 10,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "Content")] = 11,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "ShowBatch")] = 12,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "StandardBatchCount")] = 13,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "ShadowBatchCount")] = 14,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "BatchCount")] = 15,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "StandardVRAMUsage")] = 16,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "ShadowVRAMUsage")] = 17,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "VRAMUsage")] = 18,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "Ixtarex.Engine.INativeReference.Self")] = 19,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "Owner_private")] = 20,
					[new global::Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.RunTimeBatcherComponent", "TintBatch_private")] = 21,
				};
			}
			
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out int ret))
			{
				ret = Component.aca(fastTokenKey, level + 1);
			}
			else
			{
				// For example, MeshComponentsByRenderLayers at level 2 gives 1 | 2 << 24 =
				// 33554433, and level 0 returns the token unchanged.
				ret |= level << 24;
			}
			
			return ret;
		}
		#pragma warning disable 109
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A non-zero level targets a base-class member, so the call is passed down with one
			// level removed.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			
			// Strips the level bits that ail added; for example, 33554433 & 0xFFFFFF gives 1.
			int vtoken = token & 0xFFFFFF;
			
			switch (vtoken)
			{
				// These tokens name getter-only members (Labels, the count and VRAM properties,
				// INativeReference.Self), so writes to them are ignored.
				case 10:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
					break;
				
				case 1:
				
					MeshComponentsByRenderLayers = (Dictionary<int[], Tuple<HashSet<MeshComponent>, HashSet<MeshComponent>>>)value;
					break;
				
				case 2:
				
					MeshComponentsToRemove = (HashSet<MeshComponent>)value;
					break;
				
				case 3:
				
					label = (String)value;
					break;
				
				case 4:
				
					// Assigns the native pointer directly without InitSelf, so autoDestroy and
					// finalizer suppression stay as they were.
					self = (IntPtr)value;
					break;
				
				case 5:
				
					Disposing = (Action)value;
					break;
				
				case 6:
				
					autoDestroy = (Boolean)value;
					break;
				
				case 7:
				
					disposed = (Boolean)value;
					break;
				
				case 8:
				
					Dirty = (Boolean)value;
					break;
				
				case 9:
				
					// Goes through the Label setter, which also registers the value with the
					// active BatchSystemComponent; case 3 sets only the field.
					Label = (String)value;
					break;
				
				case 11:
				
					Content = (BatchContent)value;
					break;
				
				case 12:
				
					ShowBatch = (Boolean)value;
					break;
				
				case 20:
				
					// Owner_private and TintBatch_private reach native code through Self, so these
					// two cases throw ObjectDisposedException once the handle is released.
					Owner_private = (IntPtr)value;
					break;
				
				case 21:
				
					TintBatch_private = (Boolean)value;
					break;
				
				default:
					// Any token not listed above ends here, whatever its level bits held.
					throw new global::Ixtarex.Aspects.FastAccessException(token);
			}
		}
		
		#pragma warning restore
}
}
