/*
 * Wraps a native context for a completed initialization, exposing its version number and a
 * CheckUpdate call that returns a Result. Every call first checks that the native pointer is still
 * set. Disposal or finalization destroys the native object and zeroes the pointer, after which
 * every call throws NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
public class InitializedContext : IDisposable, INativeReference
{


   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializedContextAdapter_Destruct")]
   private static extern void InitializedContextAdapter_Destruct(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializedContextAdapter_GetVersion")]
   private static extern uint InitializedContextAdapter_GetVersion(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializedContextAdapter_CheckUpdate")]
   private static extern IntPtr InitializedContextAdapter_CheckUpdate(IntPtr self);


   #region INativeReference and RefCount Management

   [DoNotSerialize]
   private IntPtr self;
   [DoNotSerialize]
   IntPtr INativeReference.Self => self;

   internal InitializedContext(IntPtr _self)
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
   /// Zeroing self after the destructor call keeps a second Dispose, or the finalizer, from
   /// destroying the native object twice.
   /// </summary>
   private void CloseHandle()
   {
      if (self != IntPtr.Zero)
      {
         InitializedContextAdapter_Destruct(self);
         self = IntPtr.Zero;
      }
   }

   /// <summary>
   /// Disposing is raised only on explicit disposal, because from the finalizer other managed
   /// objects may already be collected.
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

   ~InitializedContext()
   {
      Dispose2(false);
   }

   #endregion

   
   public Manhattan.Result CheckUpdate()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      IntPtr nativeRefIPtr = new IntPtr();
      nativeRefIPtr = InitializedContextAdapter_CheckUpdate((this as INativeReference).Self);
      // Zero from native becomes null. Otherwise a new Result wraps the pointer on each call.
      if (nativeRefIPtr == IntPtr.Zero)
      {
         return null;
      }
      return new Result(nativeRefIPtr);
   }

   public uint Version
   {
      get
      {
         if (((INativeReference)this).Self == IntPtr.Zero)
         {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
         }
         
         // Passed straight through from native as an unsigned 32-bit value, with no caching.
         return InitializedContextAdapter_GetVersion((this as INativeReference).Self);
      }
   }
}

}
