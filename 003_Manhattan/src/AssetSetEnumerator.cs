/*
 * Iterates a native asset set through a native enumerator object, which this wrapper creates from
 * the set's pointer and destroys on disposal. MoveNext and Reset forward to native code. Current
 * builds a new Asset wrapper around whatever pointer the native enumerator reports, or returns
 * null for a zero pointer. Every call is guarded by a zero-pointer check, so using the enumerator
 * after Dispose throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace Manhattan
{
   #pragma warning disable 1591

   public class AssetSetEnumerator : 
      global::System.Collections.Generic.IEnumerator< global::Manhattan.Asset >,
      global::System.Collections.IEnumerator,
      global::System.IDisposable,
      INativeReference
   {
      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetEnumerator_Destruct", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void AssetSetEnumerator_Destruct(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetEnumerator_Construct_AssetSetAdapter", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern global::System.IntPtr AssetSetEnumerator_Construct_AssetSetAdapter(global::System.IntPtr i_assetSet);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetEnumerator_Reset", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void AssetSetEnumerator_Reset(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetEnumerator_MoveNext", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool AssetSetEnumerator_MoveNext(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetEnumerator_Get", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern global::System.IntPtr AssetSetEnumerator_Get(global::System.IntPtr self);

      /// <summary>
      /// Both Current properties call Get, so each read creates a separate Asset wrapper even when
      /// the position has not moved.
      /// </summary>
      public global::Manhattan.Asset Current
      {
         get
         {
                   return Get();
         }
      }

      object global::System.Collections.IEnumerator.Current
      {
         get
         {
                   return Get();
         }
      }

      [DoNotSerialize]
      global::System.IntPtr INativeReference.Self
      {
          get { return self; }
      }
      protected event global::System.Action Disposing;
      /// <summary>
      /// Wraps an already built native enumerator; the public constructor further down is the one
      /// that creates a new one from a set.
      /// </summary>
      internal AssetSetEnumerator(global::System.IntPtr _self)
      {
         InitSelf(_self);
      }
      internal void InitSelf(global::System.IntPtr _self)
      {
         self = _self;
      }

      internal global::System.IntPtr GetCPlusPlusInstance()
      {
         return self;
      }

      [DoNotSerialize]
      private global::System.IntPtr self;
      /// <summary>
      /// Guards Dispose2 so repeated Dispose calls destroy the native enumerator only once.
      /// </summary>
      private bool disposed = false;
      /// <summary>
      /// Destroys only the native enumerator and zeroes the pointer. The native asset set it was
      /// built from is not touched here.
      /// </summary>
      private void CloseHandle()
      {
         if (self != global::System.IntPtr.Zero)
         {
            AssetSetEnumerator_Destruct(self);
            self = global::System.IntPtr.Zero;
         }
      }

      void global::System.IDisposable.Dispose()
      {
         Dispose2(true);
         global::System.GC.SuppressFinalize(this);
      }

      public void Dispose()
      {
         ((global::System.IDisposable)this).Dispose();
      }

      /// <summary>
      /// Raises Disposing only on the explicit Dispose path, then frees the native enumerator.
      /// </summary>
      protected virtual void Dispose2(bool disposing)
      {
         if (!disposed)
         {
            if (disposing)
            {
               var evt = Disposing;
               if (evt != null)
               {
                  evt();
               }
            }
            CloseHandle();
            disposed = true;
         }
      }

      /// <summary>
      /// Frees the native enumerator of an enumeration that was never disposed, without raising
      /// Disposing.
      /// </summary>
      ~AssetSetEnumerator()
      {
         Dispose2(false);
      }

      /// <summary>
      /// Virtual and called from the constructor, so an override runs before any derived
      /// constructor body. A null i_assetSet throws NullReferenceException at the
      /// GetCPlusPlusInstance call.
      /// </summary>
      internal virtual void ConstructNative(global::Manhattan.AssetSet i_assetSet)
      {
         InitSelf(AssetSetEnumerator_Construct_AssetSetAdapter(i_assetSet.GetCPlusPlusInstance()));
      }
      public AssetSetEnumerator(global::Manhattan.AssetSet i_assetSet)
      {
         ConstructNative(i_assetSet);
      }
      /// <summary>
      /// Rewinds the native enumerator. No managed state needs resetting because the position is
      /// kept natively.
      /// </summary>
      public void Reset()
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
         AssetSetEnumerator_Reset(((INativeReference)this).Self);
      }

      /// <summary>
      /// Returns the native answer directly. Under the IEnumerator contract, false means the end
      /// has been passed and Current should not be read.
      /// </summary>
      public bool MoveNext()
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
         bool result = false;
         result = AssetSetEnumerator_MoveNext(((INativeReference)this).Self);
         return result;
      }

      /// <summary>
      /// Returns null when the native side reports no current asset. Otherwise it wraps the
      /// returned pointer in a new Asset on every call.
      /// </summary>
      public global::Manhattan.Asset Get()
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
         global::System.IntPtr result;
         result = AssetSetEnumerator_Get(((INativeReference)this).Self);
         if (result == global::System.IntPtr.Zero)
         {
            return null;
         }
         return new global::Manhattan.Asset(result);
      }
   }
   #pragma warning restore 1591
}
