/*
 * Wraps a native context for a failed update, exposing its Result, its current version number, and
 * a Retry call that returns a Result. Each member checks the native pointer first. Disposal or
 * finalization destroys the native object once and zeroes the pointer, and after that every member
 * throws NullReferenceException rather than calling native with a released pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
public class UpdateErrorContext : IDisposable, INativeReference
{


   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateErrorContextAdapter_Destruct")]
   private static extern void UpdateErrorContextAdapter_Destruct(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateErrorContextAdapter_GetResult")]
   private static extern IntPtr UpdateErrorContextAdapter_GetResult(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateErrorContextAdapter_GetCurrentVersion")]
   private static extern uint UpdateErrorContextAdapter_GetCurrentVersion(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateErrorContextAdapter_Retry")]
   private static extern IntPtr UpdateErrorContextAdapter_Retry(IntPtr self);


   #region INativeReference and RefCount Management

   [DoNotSerialize]
   private IntPtr self;
   [DoNotSerialize]
   IntPtr INativeReference.Self => self;

   internal UpdateErrorContext(IntPtr _self)
   {
      InitSelf(_self);
   }

   private bool disposed = false;
   protected event Action Disposing;

   internal void InitSelf(IntPtr _self)
   {
      self = _self;
   }

   internal IntPtr GetCPlusPlusInstance()
   {
      return self;
   }
   
   /// <summary>
   /// Explicit disposal runs cleanup with disposing true and suppresses the finalizer, so the
   /// native destructor is not called a second time.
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
   /// Zeroing self is what turns later calls into NullReferenceException and stops a repeat
   /// destructor call.
   /// </summary>
   private void CloseHandle()
   {
      if (self != IntPtr.Zero)
      {
         UpdateErrorContextAdapter_Destruct(self);
         self = IntPtr.Zero;
      }
   }

   /// <summary>
   /// Disposing is raised only on explicit disposal. The disposed flag makes repeat calls return
   /// without effect.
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

   ~UpdateErrorContext()
   {
      Dispose2(false);
   }

   #endregion

   
   public Manhattan.Result Retry()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      IntPtr nativeRefIPtr = new IntPtr();
      nativeRefIPtr = UpdateErrorContextAdapter_Retry((this as INativeReference).Self);
      // A zero pointer from native becomes null. Otherwise the Result wraps the pointer native
      // returned.
      if (nativeRefIPtr == IntPtr.Zero)
      {
         return null;
      }
      return new Result(nativeRefIPtr);
   }

   public Manhattan.Result Result
   {
      get
      {
         if (((INativeReference)this).Self == IntPtr.Zero)
         {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
         }
         
         IntPtr nativeRefIPtr = new IntPtr();
         // Each read calls native again and creates a new Result wrapper.
         nativeRefIPtr = UpdateErrorContextAdapter_GetResult((this as INativeReference).Self);
         if (nativeRefIPtr == IntPtr.Zero)
         {
            return null;
         }
         return new Result(nativeRefIPtr);
      }
   }

   public uint CurrentVersion
   {
      get
      {
         if (((INativeReference)this).Self == IntPtr.Zero)
         {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
         }
         
         // An unsigned value passed through from native on each read.
         return UpdateErrorContextAdapter_GetCurrentVersion((this as INativeReference).Self);
      }
   }
}

}
