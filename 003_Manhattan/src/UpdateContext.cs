/*
 * Wraps a native update context that reports current and new versions, lists current and new
 * assets, and switches versions. Asset lists can be filtered and ordered by managed Selector and
 * Sorter delegates. Those delegates are retained as handles and passed to native with the query,
 * and native calls back into two static methods that recover the delegates from the handles. The
 * static callbacks are registered once, from InitSelf, and kept alive by GCHandles held in fields
 * until CloseHandle frees them after destroying the native object.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
public class UpdateContext : IDisposable, INativeReference
{


   public delegate bool Selector(AssetInfo i_candidate);
   public delegate bool Sorter(AssetInfo i_first, AssetInfo i_second);

   /// <summary>
   /// These are the native-facing callback signatures. The first argument is the handle of the
   /// Selector or Sorter passed in with the query, followed by raw AssetInfo pointers.
   /// </summary>
   internal delegate bool SelectorFunction(IntPtr i_selectorDelegateGCHandle, IntPtr i_assetInfo);
   internal delegate bool SorterFunction(IntPtr i_sorterDelegateGCHandle, IntPtr i_firstAssetInfo, IntPtr i_secondAssetInfo);
   

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_Destruct")]
   private static extern void UpdateContextAdapter_Destruct(IntPtr self);

   /// <summary>
   /// These fields keep the two registered callback delegates reachable, so the garbage collector
   /// cannot collect them while native code holds their function pointers. CloseHandle frees them.
   /// </summary>
   private GCHandle m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction;
   private GCHandle m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction;
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_SetCallbackInformation")]
   private static extern void UpdateContextAdapter_SetCallbackInformation(IntPtr self, Manhattan.UpdateContext.SelectorFunction i_selectorFunction, Manhattan.UpdateContext.SorterFunction i_sorterFunction);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentVersion")]
   private static extern uint UpdateContextAdapter_GetCurrentVersion(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewVersion")]
   private static extern uint UpdateContextAdapter_GetNewVersion(IntPtr self);

   /// <summary>
   /// Native fills arrayItems with an array of size AssetInfo pointers. The callers release that
   /// array through the matching DeleteMemory entry point.
   /// </summary>
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets")]
   private static extern void UpdateContextAdapter_GetCurrentAssets(IntPtr self, IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle, ref IntPtr arrayItems, ref int size);
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets_DeleteMemory")]
   private static extern void UpdateContextAdapter_GetCurrentAssets_DeleteMemory(IntPtr arrayItems);

   /// <summary>
   /// Retains both delegates as handles for the duration of one native query, then releases them.
   /// The retained handles are what native passes back as the first argument of each callback
   /// during that query.
   /// </summary>
   private AssetInfo[] GetCurrentAssets(Manhattan.UpdateContext.Selector i_selector, Manhattan.UpdateContext.Sorter i_sorter)
   {
      var iSelectorGCH = GCHandleReferenceCounter.Retain(i_selector);
      var iSorterGCH = GCHandleReferenceCounter.Retain(i_sorter);

      var retVal = GetCurrentAssets(iSelectorGCH, iSorterGCH);

      GCHandleReferenceCounter.Release(iSelectorGCH);
      GCHandleReferenceCounter.Release(iSorterGCH);
      return retVal;
   }

   /// <summary>
   /// This variant takes no selector or sorter handles, only the output array and size.
   /// </summary>
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets0")]
   private static extern void UpdateContextAdapter_GetCurrentAssets0(IntPtr self, ref IntPtr arrayItems, ref int size);
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets0_DeleteMemory")]
   private static extern void UpdateContextAdapter_GetCurrentAssets0_DeleteMemory(IntPtr arrayItems);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets")]
   private static extern void UpdateContextAdapter_GetNewAssets(IntPtr self, IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle, ref IntPtr arrayItems, ref int size);
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets_DeleteMemory")]
   private static extern void UpdateContextAdapter_GetNewAssets_DeleteMemory(IntPtr arrayItems);

   /// <summary>
   /// New-version twin of the delegate-based GetCurrentAssets. Each handle lives only from Retain
   /// to Release around the single native call, so the callbacks can resolve it only while that
   /// call runs.
   /// </summary>
   private AssetInfo[] GetNewAssets(Manhattan.UpdateContext.Selector i_selector, Manhattan.UpdateContext.Sorter i_sorter)
   {
      var iSelectorGCH = GCHandleReferenceCounter.Retain(i_selector);
      var iSorterGCH = GCHandleReferenceCounter.Retain(i_sorter);


      var retVal = GetNewAssets(iSelectorGCH, iSorterGCH);

      GCHandleReferenceCounter.Release(iSelectorGCH);
      GCHandleReferenceCounter.Release(iSorterGCH);
      return retVal;
   }

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets0")]
   private static extern void UpdateContextAdapter_GetNewAssets0(IntPtr self, ref IntPtr arrayItems, ref int size);
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets0_DeleteMemory")]
   private static extern void UpdateContextAdapter_GetNewAssets0_DeleteMemory(IntPtr arrayItems);

   /// <summary>
   /// U1 marshals the return value as a one-byte bool, matching a C++ bool instead of the four-byte
   /// default.
   /// </summary>
   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_IsUpdate")]
   [return: MarshalAs(UnmanagedType.U1)]
   private static extern bool UpdateContextAdapter_IsUpdate(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_SwitchTo")]
   private static extern IntPtr UpdateContextAdapter_SwitchTo(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_SwitchTo0")]
   private static extern IntPtr UpdateContextAdapter_SwitchTo0(IntPtr self, Manhattan.CancelActiveInstallationsOption i_cancelActiveInstallationsOption);

   /// <summary>
   /// Called from native during a filtered query. The handle argument leads back to the Selector
   /// retained for that query, and the candidate pointer is wrapped in a new AssetInfo before the
   /// delegate sees it. Being static, one function pointer serves every instance.
   /// </summary>
   [MonoPInvokeCallback(typeof(SelectorFunction))]
   private static bool Static_SelectorFunction(IntPtr i_selectorDelegateGCHandle, IntPtr i_candidate)
   {
      var iSelectorDelegate = (Manhattan.UpdateContext.Selector)GCHandleReferenceCounter.GetObjectFromHandle(i_selectorDelegateGCHandle);
      return iSelectorDelegate(new AssetInfo(i_candidate));
   }

   /// <summary>
   /// Follows the same route for ordering: both pointers are wrapped in new AssetInfo objects, and
   /// the Sorter's bool goes back to native unchanged.
   /// </summary>
   [MonoPInvokeCallback(typeof(SorterFunction))]
   private static bool Static_SorterFunction(IntPtr i_sorterDelegateGCHandle, IntPtr i_first, IntPtr i_second)
   {
      var iSorterDelegate = (Manhattan.UpdateContext.Sorter)GCHandleReferenceCounter.GetObjectFromHandle(i_sorterDelegateGCHandle);
      return iSorterDelegate(new AssetInfo(i_first), new AssetInfo(i_second));
   }

   #region INativeReference and RefCount Management

   [DoNotSerialize]
   private IntPtr self;
   [DoNotSerialize]
   IntPtr INativeReference.Self => self;

   internal UpdateContext(IntPtr _self)
   {
      InitSelf(_self);
   }

   private bool disposed = false;
   protected event Action Disposing;

   /// <summary>
   /// Registers the two static callbacks with the native object. It needs self already set, because
   /// SetCallbackInformation throws on a zero pointer.
   /// </summary>
   private void OnInitSelf()
   {
      SetCallbackInformation(Static_SelectorFunction, Static_SorterFunction);
   }
   /// <summary>
   /// self must be assigned before OnInitSelf runs. A zero _self makes the registration throw
   /// NullReferenceException, so construction fails.
   /// </summary>
   internal void InitSelf(IntPtr _self)
   {
      self = _self;
      OnInitSelf();
   }

   internal IntPtr GetCPlusPlusInstance()
   {
      return self;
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
   /// Destroys the native object before freeing the callback handles, so native code cannot reach a
   /// delegate that has already become collectable. The IsAllocated checks skip handles that were
   /// never allocated.
   /// </summary>
   private void CloseHandle()
   {
      if (self != IntPtr.Zero)
      {
         UpdateContextAdapter_Destruct(self);
         self = IntPtr.Zero;
         if (m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction.IsAllocated) m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction.Free();
         if (m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction.IsAllocated) m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction.Free();
      }
   }

   /// <summary>
   /// Repeated calls do nothing. Disposing is raised only on explicit disposal.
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

   ~UpdateContext()
   {
      Dispose2(false);
   }

   #endregion

   /// <summary>
   /// New handles are allocated before the native registration, and the previous ones are kept in
   /// temporaries until it returns. That way a delegate native may still call is never left without
   /// a handle. On the first call, from InitSelf, the fields hold default handles, so IsAllocated
   /// is false and nothing is freed.
   /// </summary>
   internal void SetCallbackInformation(Manhattan.UpdateContext.SelectorFunction i_selectorFunction, Manhattan.UpdateContext.SorterFunction i_sorterFunction)
   {
      GCHandle tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction;
      tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction = m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction;
      m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction = GCHandle.Alloc(i_selectorFunction);
      GCHandle tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction;
      tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction = m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction;
      m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction = GCHandle.Alloc(i_sorterFunction);
      
      
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      UpdateContextAdapter_SetCallbackInformation(((INativeReference)this).Self, i_selectorFunction, i_sorterFunction);
      if (tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction.IsAllocated) tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction.Free();
      if (tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction.IsAllocated) tmp_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction.Free();
   }

   /// <summary>
   /// Native fills pointerArrayItems and size. The pointers are copied into a managed array before
   /// the native array is handed to DeleteMemory. Example: size 3 gives three copied pointers and
   /// three AssetInfo wrappers, in the order native returned them.
   /// </summary>
   protected Manhattan.AssetInfo[] GetCurrentAssets(IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle)
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      int size = new int();
      IntPtr pointerArrayItems = new IntPtr();
      UpdateContextAdapter_GetCurrentAssets((this as INativeReference).Self, i_selectorDelegateGCHandle, i_sorterDelegateGCHandle, ref pointerArrayItems, ref size);
      IntPtr[] longPtrArrayItems = new IntPtr[size];
      Marshal.Copy(pointerArrayItems, longPtrArrayItems, 0, size);
      UpdateContextAdapter_GetCurrentAssets_DeleteMemory(pointerArrayItems);
      AssetInfo[] __retVal = new AssetInfo[size];
      for (int i = 0; i < size; ++i)
      {
         __retVal[i] = new Manhattan.AssetInfo(longPtrArrayItems[i]);
      }
      return __retVal;
   }

   /// <summary>
   /// Uses the same copy-then-delete sequence as the protected overload, but through the 0 entry
   /// points, which take no selector or sorter handles.
   /// </summary>
   public Manhattan.AssetInfo[] GetCurrentAssets()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      int size = new int();
      IntPtr pointerArrayItems = new IntPtr();
      UpdateContextAdapter_GetCurrentAssets0((this as INativeReference).Self, ref pointerArrayItems, ref size);
      IntPtr[] longPtrArrayItems = new IntPtr[size];
      Marshal.Copy(pointerArrayItems, longPtrArrayItems, 0, size);
      UpdateContextAdapter_GetCurrentAssets0_DeleteMemory(pointerArrayItems);
      AssetInfo[] __retVal = new AssetInfo[size];
      for (int i = 0; i < size; ++i)
      {
         __retVal[i] = new Manhattan.AssetInfo(longPtrArrayItems[i]);
      }
      return __retVal;
   }

   /// <summary>
   /// Mirrors GetCurrentAssets(IntPtr, IntPtr) for the new asset list. The handles come from the
   /// private overload that retains the delegates.
   /// </summary>
   protected Manhattan.AssetInfo[] GetNewAssets(IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle)
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      int size = new int();
      IntPtr pointerArrayItems = new IntPtr();
      UpdateContextAdapter_GetNewAssets((this as INativeReference).Self, i_selectorDelegateGCHandle, i_sorterDelegateGCHandle, ref pointerArrayItems, ref size);
      IntPtr[] longPtrArrayItems = new IntPtr[size];
      Marshal.Copy(pointerArrayItems, longPtrArrayItems, 0, size);
      UpdateContextAdapter_GetNewAssets_DeleteMemory(pointerArrayItems);
      AssetInfo[] __retVal = new AssetInfo[size];
      for (int i = 0; i < size; ++i)
      {
         __retVal[i] = new Manhattan.AssetInfo(longPtrArrayItems[i]);
      }
      return __retVal;
   }

   /// <summary>
   /// New-asset counterpart of GetCurrentAssets(). It passes no delegate handles and copies the
   /// pointer array before DeleteMemory receives it.
   /// </summary>
   public Manhattan.AssetInfo[] GetNewAssets()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      int size = new int();
      IntPtr pointerArrayItems = new IntPtr();
      UpdateContextAdapter_GetNewAssets0((this as INativeReference).Self, ref pointerArrayItems, ref size);
      IntPtr[] longPtrArrayItems = new IntPtr[size];
      Marshal.Copy(pointerArrayItems, longPtrArrayItems, 0, size);
      UpdateContextAdapter_GetNewAssets0_DeleteMemory(pointerArrayItems);
      AssetInfo[] __retVal = new AssetInfo[size];
      for (int i = 0; i < size; ++i)
      {
         __retVal[i] = new Manhattan.AssetInfo(longPtrArrayItems[i]);
      }
      return __retVal;
   }

   /// <summary>
   /// Read fresh from native on every call.
   /// </summary>
   public bool IsUpdate()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      bool __retVal = new bool();
      __retVal = UpdateContextAdapter_IsUpdate((this as INativeReference).Self);
      return __retVal;
   }

   /// <summary>
   /// Returns null when native yields a zero pointer; otherwise returns a new Result wrapping it.
   /// </summary>
   public Manhattan.Result SwitchTo()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      IntPtr nativeRefIPtr = new IntPtr();
      nativeRefIPtr = UpdateContextAdapter_SwitchTo((this as INativeReference).Self);
      if (nativeRefIPtr == IntPtr.Zero)
      {
         return null;
      }
      return new Result(nativeRefIPtr);
   }

   /// <summary>
   /// Same as SwitchTo(), but passes the option as is to the SwitchTo0 entry point.
   /// </summary>
   public Manhattan.Result SwitchTo(Manhattan.CancelActiveInstallationsOption i_cancelActiveInstallationsOption)
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      IntPtr nativeRefIPtr = new IntPtr();
      nativeRefIPtr = UpdateContextAdapter_SwitchTo0((this as INativeReference).Self, i_cancelActiveInstallationsOption);
      if (nativeRefIPtr == IntPtr.Zero)
      {
         return null;
      }
      return new Result(nativeRefIPtr);
   }

   /// <summary>
   /// CurrentVersion and NewVersion are read from native on each access, with no caching. IsUpdate
   /// is its own native call rather than a comparison of these two values.
   /// </summary>
   public uint CurrentVersion
   {
      get
      {
         if (((INativeReference)this).Self == IntPtr.Zero)
         {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
         }
         
         return UpdateContextAdapter_GetCurrentVersion((this as INativeReference).Self);
      }
   }

   public uint NewVersion
   {
      get
      {
         if (((INativeReference)this).Self == IntPtr.Zero)
         {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
         }
         
         return UpdateContextAdapter_GetNewVersion((this as INativeReference).Self);
      }
   }
}

}
