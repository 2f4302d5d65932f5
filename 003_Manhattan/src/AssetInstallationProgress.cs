/*
 * Extends Progress with two sub-progress values, download and post-processing. Each is fetched
 * from the native object on first read and then cached. The disposal override disposes those
 * cached wrappers before handing off to the Progress disposal, which deals with the native object
 * itself.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
public class AssetInstallationProgress : Progress
{



   #region Special C#

   /// <summary>
   /// Null until the matching property is first read. It stays null if native returned a zero
   /// pointer, so a later read asks native again.
   /// </summary>
   Progress mDownloadProgressCache;
   Progress mPostProcessProgressCache;

   public AssetInstallationProgress(IntPtr _self)
      : base(_self)
   { }

   bool mDisposed;
   /// <summary>
   /// Overrides Progress disposal: the cached sub-progress objects are disposed here before the
   /// base disposal runs. The flag makes repeated calls do nothing.
   /// </summary>
   protected override void Dispose2(bool disposing)
   {
      if (mDisposed)
      {
         return;
      }

      // The cached wrappers are managed objects, so they are disposed only on explicit disposal.
      // On the finalizer path they are left to their own finalizers.
      if (disposing)
      {
         mDownloadProgressCache?.Dispose();
         mPostProcessProgressCache?.Dispose();
      }

      // The flag is set before base.Dispose2 runs, so a call that re-enters through a Disposing
      // handler returns at once.
      mDisposed = true;
      base.Dispose2(disposing);
   }
   #endregion
   




   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetInstallationProgressAdapter_GetDownloadProgress")]
   private static extern IntPtr AssetInstallationProgressAdapter_GetDownloadProgress(IntPtr self);

   [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetInstallationProgressAdapter_GetPostProcessProgress")]
   private static extern IntPtr AssetInstallationProgressAdapter_GetPostProcessProgress(IntPtr self);

   
   /// <summary>
   /// Throws once the native object is released. Returns null for a zero native pointer; otherwise
   /// it builds a fresh Progress around the pointer on every call, which is why the properties
   /// cache the result.
   /// </summary>
   internal Manhattan.Progress GetDownloadProgress()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      IntPtr nativeRefIPtr = new IntPtr();
      nativeRefIPtr = AssetInstallationProgressAdapter_GetDownloadProgress((this as INativeReference).Self);
      if (nativeRefIPtr == IntPtr.Zero)
      {
         return null;
      }
      return new Progress(nativeRefIPtr);
   }

   internal Manhattan.Progress GetPostProcessProgress()
   {
      if (((INativeReference)this).Self == IntPtr.Zero)
      {
         throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      
      IntPtr nativeRefIPtr = new IntPtr();
      nativeRefIPtr = AssetInstallationProgressAdapter_GetPostProcessProgress((this as INativeReference).Self);
      if (nativeRefIPtr == IntPtr.Zero)
      {
         return null;
      }
      return new Progress(nativeRefIPtr);
   }

   #region Property Wrappers

   public Manhattan.Progress DownloadProgress
   {
      get
      {
         if (mDownloadProgressCache == null)
         {
            mDownloadProgressCache = GetDownloadProgress();
         }
         return mDownloadProgressCache;
      }
   }

   public Manhattan.Progress PostProcessProgress
   {
      get
      {
         if (mPostProcessProgressCache == null)
         {
            mPostProcessProgressCache = GetPostProcessProgress();
         }
         return mPostProcessProgressCache;
      }
   }
   #endregion

}

}
