/*
 * Wraps a native asset-context object behind a pointer and exposes the asset it holds. The pointer
 * is set once at construction. Disposal or finalization destroys the native object and zeroes the
 * pointer, after which reads of Asset throw instead of passing a released pointer to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
public class AssetContext : IDisposable, INativeReference
{


   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetContextAdapter_Destruct")]
   private static extern void AssetContextAdapter_Destruct(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetContextAdapter_GetAsset")]
   private static extern IntPtr AssetContextAdapter_GetAsset(IntPtr self);


   #region INativeReference and RefCount Management

   [DoNotSerialize]
   private IntPtr self;
   [DoNotSerialize]
   IntPtr INativeReference.Self => self;

   internal AssetContext(IntPtr _self)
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
   /// Runs cleanup with disposing true and then suppresses the finalizer, so the native destructor
   /// is called only once.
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
         AssetContextAdapter_Destruct(self);
         self = IntPtr.Zero;
      }
   }

   /// <summary>
   /// The disposed flag makes repeated calls do nothing. Disposing is raised only on explicit
   /// disposal, never from the finalizer.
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

   ~AssetContext()
   {
      Dispose2(false);
   }

   #endregion

   
   public Manhattan.Asset Asset
   {
      get
      {
         // Self becomes zero once CloseHandle has run.
         if (((INativeReference)this).Self == IntPtr.Zero)
         {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
         }
         
         IntPtr nativeRefIPtr = new IntPtr();
         nativeRefIPtr = AssetContextAdapter_GetAsset((this as INativeReference).Self);
         // A zero pointer from native means there is no asset and becomes null. Otherwise each
         // read wraps the pointer in a new Asset object.
         if (nativeRefIPtr == IntPtr.Zero)
         {
            return null;
         }
         return new Asset(nativeRefIPtr);
      }
   }
}

}
