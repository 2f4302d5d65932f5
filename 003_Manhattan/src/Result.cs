/*
 * Wraps a native result object reached through a raw pointer. It reports whether the result
 * succeeded or failed, its ResultCode, a description, a source string and an optional nested
 * result. Each property goes to native code on every read after the usual zero-pointer check, and
 * strings are copied into managed memory as ANSI text. InnerResult creates a new Result wrapper
 * around the nested pointer. An implicit conversion lets a Result be used where a ResultCode is
 * expected.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
   #pragma warning disable 1591

   public class Result : 
      global::System.IDisposable,
      INativeReference
   {
      /// <summary>
      /// The string getters return raw pointers, which this wrapper copies and never frees.
      /// </summary>
      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "ResultAdapter_Destruct", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void ResultAdapter_Destruct(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "ResultAdapter_GetIsSucceeded", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool ResultAdapter_GetIsSucceeded(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "ResultAdapter_GetIsFailed", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
      private static extern bool ResultAdapter_GetIsFailed(global::System.IntPtr self);

      /// <summary>
      /// The enum is marshalled by value, so ResultCode has to match the native enum's underlying
      /// size.
      /// </summary>
      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "ResultAdapter_GetCode", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern global::Manhattan.ResultCode ResultAdapter_GetCode(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "ResultAdapter_GetDescription", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern global::System.IntPtr ResultAdapter_GetDescription(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "ResultAdapter_GetInnerResult", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern global::System.IntPtr ResultAdapter_GetInnerResult(global::System.IntPtr self);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "ResultAdapter_GetSource", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern global::System.IntPtr ResultAdapter_GetSource(global::System.IntPtr self);

      /// <summary>
      /// Reads Code, so a null Result throws NullReferenceException and a disposed one throws from
      /// the pointer check. For example, passing a Result to a method that takes a ResultCode
      /// performs this native call.
      /// </summary>
      public static implicit operator global::Manhattan.ResultCode(Result i_result)
      {
         return i_result.Code;
      }

      [DoNotSerialize]
      global::System.IntPtr INativeReference.Self
      {
          get { return self; }
      }
      /// <summary>
      /// Raised only on the explicit Dispose path and only once, before the native result is
      /// destroyed.
      /// </summary>
      protected event global::System.Action Disposing;
      /// <summary>
      /// Adopts an existing native pointer, which this wrapper destroys when disposed or finalized.
      /// </summary>
      internal Result(global::System.IntPtr _self)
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
      /// Native result pointer. IntPtr.Zero means released, and every property tests for that
      /// before calling native code.
      /// </summary>
      [DoNotSerialize]
      private global::System.IntPtr self;
      /// <summary>
      /// Set after the first Dispose2 run so that repeat disposal does nothing.
      /// </summary>
      private bool disposed = false;
      /// <summary>
      /// Calls the native destructor only for a non-zero pointer and then clears it, so later
      /// property reads throw.
      /// </summary>
      private void CloseHandle()
      {
         if (self != global::System.IntPtr.Zero)
         {
            ResultAdapter_Destruct(self);
            self = global::System.IntPtr.Zero;
         }
      }

      /// <summary>
      /// Runs the full disposal path, then skips finalization since the native object is already
      /// gone.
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
      /// disposing is true from Dispose and false from the finalizer. Only the first path raises
      /// Disposing.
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
      /// Frees the native result of a wrapper that was never disposed, without raising Disposing.
      /// </summary>
      ~Result()
      {
         Dispose2(false);
      }

      /// <summary>
      /// IsSucceeded and IsFailed are separate native queries; the wrapper does not derive one from
      /// the other.
      /// </summary>
      public bool IsSucceeded
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return ResultAdapter_GetIsSucceeded(((INativeReference)this).Self);

         }
      }

      public bool IsFailed
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return ResultAdapter_GetIsFailed(((INativeReference)this).Self);

         }
      }

      /// <summary>
      /// Returns the native code on every read. The implicit conversion operator also goes through
      /// this property.
      /// </summary>
      public global::Manhattan.ResultCode Code
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return ResultAdapter_GetCode(((INativeReference)this).Self);

         }
      }

      /// <summary>
      /// PtrToStringAnsi returns null for a zero pointer, so a missing description reads as null
      /// rather than throwing.
      /// </summary>
      public string Description
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return Marshal.PtrToStringAnsi(ResultAdapter_GetDescription(((INativeReference)this).Self));

         }
      }

      /// <summary>
      /// Returns null when there is no nested result. Otherwise each read builds a new Result
      /// around the pointer, and that wrapper calls the native destructor on it when disposed or
      /// finalized.
      /// </summary>
      public global::Manhattan.Result InnerResult
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            global::System.IntPtr result = ResultAdapter_GetInnerResult(((INativeReference)this).Self)
            ;
            if (result == global::System.IntPtr.Zero)
            {
               return null;
            }
            return new global::Manhattan.Result(result);
         }
      }

      /// <summary>
      /// Copied the same way as Description, so a zero pointer gives null.
      /// </summary>
      public string Source
      {
         get
         {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
            return Marshal.PtrToStringAnsi(ResultAdapter_GetSource(((INativeReference)this).Self));

         }
      }
   }
   #pragma warning restore 1591
}
