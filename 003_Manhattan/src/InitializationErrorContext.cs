/*
 * Wraps a native context for a failed initialization. It exposes the failure's Result and a
 * Cleanup call that returns a Result of its own, both through the native pointer the object holds.
 * Disposal or finalization destroys the native object once and zeroes that pointer, so every later
 * call throws NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
public class InitializationErrorContext : IDisposable, INativeReference
{


   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializationErrorContextAdapter_Destruct")]
   private static extern void InitializationErrorContextAdapter_Destruct(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializationErrorContextAdapter_GetResult")]
   private static extern IntPtr InitializationErrorContextAdapter_GetResult(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializationErrorContextAdapter_Cleanup")]
   private static extern IntPtr InitializationErrorContextAdapter_Cleanup(IntPtr self);


   #region INativeReference and RefCount Management

   [DoNotSerialize]
   private IntPtr self;
   [DoNotSerialize]
   IntPtr INativeReference.Self => self;

   internal InitializationErrorContext(IntPtr _self)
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
   /// Explicit disposal destroys the native object and suppresses the finalizer, so the destructor
   /// call cannot repeat.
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

   private void CloseHandle()
   {
      if (self != IntPtr.Zero)
      {
         InitializationErrorContextAdapter_Destruct(self);
         self = IntPtr.Zero;
      }
   }

   /// <summary>
   /// Repeated calls do nothing because of the disposed flag. Disposing is raised only when
   /// disposing is true, never from the finalizer.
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

   ~InitializationErrorContext()
   {
      Dispose2(false);
   }

   #endregion

   
   public Manhattan.Result Cleanup()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      IntPtr nativeRefIPtr = new IntPtr();
      nativeRefIPtr = InitializationErrorContextAdapter_Cleanup((this as INativeReference).Self);
      // A zero pointer from native yields null rather than a Result wrapping nothing.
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
         // Each read asks native again and wraps the pointer in a new Result object. It returns
         // null when native returns zero.
         nativeRefIPtr = InitializationErrorContextAdapter_GetResult((this as INativeReference).Self);
         if (nativeRefIPtr == IntPtr.Zero)
         {
            return null;
         }
         return new Result(nativeRefIPtr);
      }
   }
}

}
