/*
 * Wraps a native asset set held through a raw pointer and exposes its flags, byte size,
 * preservation priority, equality and the Asset objects it contains. Every call goes through a
 * P/Invoke entry point that receives the stored pointer. Before the call, a check throws
 * NullReferenceException once that pointer has been cleared. Enumeration hands the pointer to an
 * AssetSetEnumerator, which builds its own native enumerator. Disposal or finalization destroys
 * the native object once and zeroes the pointer, so any later member call throws instead of
 * reaching released memory.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace Manhattan
{
   #pragma warning disable 1591

   public class AssetSet : 
      global::System.Collections.Generic.IEnumerable< global::Manhattan.Asset >,
      global::System.Collections.IEnumerable,
      global::System.IEquatable<global::Manhattan.AssetSet>,
      global::System.IDisposable,
      INativeReference
   {
      /// <summary>
      /// All entry points use the Cdecl convention and take the native pointer as their first
      /// argument. The bool results are marshalled as a single byte (U1), so the native side has to
      /// return a one-byte boolean.
      /// </summary>
      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_Destruct", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void AssetSetAdapter_Destruct(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_GetIsRequired", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool AssetSetAdapter_GetIsRequired(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_GetIsValid", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool AssetSetAdapter_GetIsValid(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_GetIsMandatory", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool AssetSetAdapter_GetIsMandatory(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_GetIsInstalled", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool AssetSetAdapter_GetIsInstalled(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_GetSizeInBytes", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern ulong AssetSetAdapter_GetSizeInBytes(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_SetPreservationPriority", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void AssetSetAdapter_SetPreservationPriority(global::System.IntPtr self, float i_value);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "AssetSetAdapter_IsEqual", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool AssetSetAdapter_IsEqual(global::System.IntPtr self, global::System.IntPtr i_assetSet);

      /// <summary>
      /// Builds a fresh AssetSetEnumerator on each call. That enumerator constructs its own native
      /// iterator from this set's pointer and owns a native object that is released when the
      /// enumerator is disposed.
      /// </summary>
      public global::System.Collections.Generic.IEnumerator< global::Manhattan.Asset > GetEnumerator()
      {
         var enumerator = new global::Manhattan.AssetSetEnumerator(this);
         // Keeps this wrapper reachable until the enumerator has been built, so the finalizer
         // cannot destroy the native set while its pointer is still being handed to native code.
         global::System.GC.KeepAlive(this);
         return enumerator;
      }

      global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      /// <summary>
      /// Any object that is not an AssetSet becomes null through the as cast and so compares
      /// unequal.
      /// </summary>
      public override bool Equals(object i_obj)
      {
         return Equals(i_obj as AssetSet);
      }

      /// <summary>
      /// Null gives false and the same reference gives true, both without a native call. Otherwise
      /// the runtime types must match exactly, so a derived wrapper never equals a plain AssetSet.
      /// Only after that does the native IsEqual decide.
      /// </summary>
      public bool Equals(AssetSet i_assetSet)
      {
         // If parameter is null, return false.
         if ((object)i_assetSet == null)
         {
            return false;
         }

         // Optimization for a common success case.
         if ((object)this == i_assetSet)
         {
            return true;
         }

         // Check property equality 
         if (GetType() != i_assetSet.GetType())
            return false;
         else
            return IsEqual(i_assetSet); 
      }
     
      /// <summary>
      /// Hashes the concatenation of all asset names in enumeration order. For assets named "a" and
      /// "bc" the hashed string is "abc". Each call walks the whole set through native code.
      /// </summary>
      public override int GetHashCode()
      {
         string assetNames = "";
         // foreach disposes the IEnumerator<Asset> when the loop ends, which releases the native
         // enumerator created by GetEnumerator.
         foreach (var asset in this)
         {
            assetNames += asset.Name;
         }
         return assetNames.GetHashCode();
      }

      /// <summary>
      /// Two nulls compare equal and exactly one null compares unequal. Otherwise the instance
      /// Equals decides, so the native comparison runs only for two distinct non-null sets of the
      /// same type.
      /// </summary>
      public static bool operator ==(AssetSet lhs, AssetSet rhs) 
      {
         if ((object)lhs != null)
         {
            return lhs.Equals(rhs);
         }
         else if ((object)rhs != null)
         {
            return false;    
         }

         return true;
      }

      public static bool operator !=(AssetSet lhs, AssetSet rhs) 
      {
         return !(lhs == rhs);
      }

      [DoNotSerialize]
      global::System.IntPtr INativeReference.Self
      {
          get { return self; }
      }
      /// <summary>
      /// Raised only when disposal comes through Dispose, never from the finalizer, and at most
      /// once because of the disposed flag. Handlers run before the native object is destroyed.
      /// </summary>
      protected event global::System.Action Disposing;
      /// <summary>
      /// Adopts an existing native pointer. This wrapper then destroys it when disposed or
      /// finalized, so the same pointer must not be wrapped by two instances.
      /// </summary>
      internal AssetSet(global::System.IntPtr _self)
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

      /// <summary>
      /// Native object pointer. IntPtr.Zero means released, and every public member tests for that
      /// before calling native code.
      /// </summary>
      [DoNotSerialize]
      private global::System.IntPtr self;
      /// <summary>
      /// Set after the first Dispose2 run so that repeat disposal does nothing.
      /// </summary>
      private bool disposed = false;
      /// <summary>
      /// Calls the native destructor only for a non-zero pointer and then clears it, which makes
      /// later wrapper calls throw NullReferenceException.
      /// </summary>
      private void CloseHandle()
      {
         if (self != global::System.IntPtr.Zero)
         {
            AssetSetAdapter_Destruct(self);
            self = global::System.IntPtr.Zero;
         }
      }

      /// <summary>
      /// Runs the full disposal path and then removes this object from finalization, since the
      /// native object is already gone.
      /// </summary>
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
      /// disposing is true when called from Dispose and false from the finalizer. Only the first
      /// path raises Disposing, because other managed objects may already have been finalized when
      /// the finalizer runs.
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
      /// Frees the native object of a set that was never disposed, without raising Disposing.
      /// </summary>
      ~AssetSet()
      {
         Dispose2(false);
      }
      /// <summary>
      /// Passes the float straight to native code with no range check on this side.
      /// </summary>
      public void SetPreservationPriority(float i_value)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
         AssetSetAdapter_SetPreservationPriority(((INativeReference)this).Self, i_value);
      }

       /// <summary>
       /// Equals reaches this only after i_assetSet is known to be non-null and of the same type.
       /// Only this instance's pointer is checked; the argument's pointer is passed as read.
       /// </summary>
       internal bool IsEqual(global::Manhattan.AssetSet i_assetSet)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
         bool result = false;
         result = AssetSetAdapter_IsEqual(((INativeReference)this).Self, i_assetSet.GetCPlusPlusInstance());
         return result;
      }

      /// <summary>
      /// This and the following properties each recheck the pointer and query native code on every
      /// read. Nothing is cached in the wrapper.
      /// </summary>
      public bool IsRequired
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return AssetSetAdapter_GetIsRequired(((INativeReference)this).Self);

         }
      }

      public bool IsValid
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return AssetSetAdapter_GetIsValid(((INativeReference)this).Self);

         }
      }

      public bool IsMandatory
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return AssetSetAdapter_GetIsMandatory(((INativeReference)this).Self);

         }
      }

      public bool IsInstalled
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return AssetSetAdapter_GetIsInstalled(((INativeReference)this).Self);

         }
      }

      /// <summary>
      /// Returns the native 64-bit unsigned size unchanged.
      /// </summary>
      public ulong SizeInBytes
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return AssetSetAdapter_GetSizeInBytes(((INativeReference)this).Self);

         }
      }
   }
   #pragma warning restore 1591
}
