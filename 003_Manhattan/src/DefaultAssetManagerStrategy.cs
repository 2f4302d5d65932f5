/*
 * Supplies an asset manager strategy with six callbacks: success and error for initialization, for
 * update checking and for switching to an update. Each callback hands off to the matching default
 * handler in native code. Each public override calls an internal Default method. That method
 * checks that the strategy's native pointer is non-zero, then passes that pointer plus the
 * context's own native pointer to the native entry point. Because the Default methods are separate
 * and internal, other code in this assembly can reach the native defaults without going through
 * the overridable callbacks.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
   #pragma warning disable 1591

   public class DefaultAssetManagerStrategy : global::Manhattan.AssetManagerStrategy
   {
      /// <summary>
      /// Each entry point takes the strategy's native pointer followed by the context's native
      /// pointer, using the Cdecl convention.
      /// </summary>
      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk(global::System.IntPtr self, global::System.IntPtr i_context);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError(global::System.IntPtr self, global::System.IntPtr i_context);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckOk", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckOk(global::System.IntPtr self, global::System.IntPtr i_context);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckError", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckError(global::System.IntPtr self, global::System.IntPtr i_context);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateOk", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateOk(global::System.IntPtr self, global::System.IntPtr i_context);

      [global::System.Runtime.InteropServices.DllImport("nativeengine.dll", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateError", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
      private static extern void DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateError(global::System.IntPtr self, global::System.IntPtr i_context);

      /// <summary>
      /// Passes no native pointer. If the base constructor does not set one, every callback throws
      /// NullReferenceException from the Self check.
      /// </summary>
      public DefaultAssetManagerStrategy()
      {
      }

      /// <summary>
      /// Forwards unchanged to the native default. The other five overrides follow the same
      /// pattern, each with its own context type.
      /// </summary>
      public override void OnInitializationOk(global::Manhattan.InitializedContext i_context)
      {
      
         DefaultOnInitializationOk(i_context);
      }

      public override void OnInitializationError(global::Manhattan.InitializationErrorContext i_context)
      {
      
         DefaultOnInitializationError(i_context);
      }

      public override void OnUpdateCheckOk(global::Manhattan.UpdateContext i_context)
      {
      
         DefaultOnUpdateCheckOk(i_context);
      }

      public override void OnUpdateCheckError(global::Manhattan.UpdateErrorContext i_context)
      {
      
         DefaultOnUpdateCheckError(i_context);
      }

      public override void OnSwitchedToUpdateOk(global::Manhattan.SwitchedToUpdateContext i_context)
      {
      
         DefaultOnSwitchedToUpdateOk(i_context);
      }

      public override void OnSwitchedToUpdateError(global::Manhattan.SwitchedToUpdateErrorContext i_context)
      {
      
         DefaultOnSwitchedToUpdateError(i_context);
      }
      
      /// <summary>
      /// Wraps an existing native strategy by handing the pointer to the base class constructor as
      /// is.
      /// </summary>
      public DefaultAssetManagerStrategy(global::System.IntPtr _self)
         : base(_self)
      { }


      /// <summary>
      /// Throws while the strategy's native pointer is zero. A null i_context throws
      /// NullReferenceException at GetCPlusPlusInstance. Only the strategy's pointer is tested; the
      /// context contributes whatever GetCPlusPlusInstance returns.
      /// </summary>
      internal void DefaultOnInitializationOk(global::Manhattan.InitializedContext i_context)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
      
         DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk(((INativeReference)this).Self , i_context.GetCPlusPlusInstance());
      }
      /// <summary>
      /// Same guard and hand-off as DefaultOnInitializationOk, applied to the initialization error
      /// context.
      /// </summary>
      internal void DefaultOnInitializationError(global::Manhattan.InitializationErrorContext i_context)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
      
         DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError(((INativeReference)this).Self , i_context.GetCPlusPlusInstance());
      }
      /// <summary>
      /// Same guard and hand-off, applied to the successful update check context.
      /// </summary>
      internal void DefaultOnUpdateCheckOk(global::Manhattan.UpdateContext i_context)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
      
         DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckOk(((INativeReference)this).Self , i_context.GetCPlusPlusInstance());
      }
      /// <summary>
      /// Same guard and hand-off, applied to the update check error context.
      /// </summary>
      internal void DefaultOnUpdateCheckError(global::Manhattan.UpdateErrorContext i_context)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
      
         DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckError(((INativeReference)this).Self , i_context.GetCPlusPlusInstance());
      }
      /// <summary>
      /// Same guard and hand-off, applied to the context of a successful switch to an update.
      /// </summary>
      internal void DefaultOnSwitchedToUpdateOk(global::Manhattan.SwitchedToUpdateContext i_context)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
      
         DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateOk(((INativeReference)this).Self , i_context.GetCPlusPlusInstance());
      }
      /// <summary>
      /// Same guard and hand-off, applied to the context of a failed switch to an update.
      /// </summary>
      internal void DefaultOnSwitchedToUpdateError(global::Manhattan.SwitchedToUpdateErrorContext i_context)
      {
         if (((INativeReference)this).Self == global::System.IntPtr.Zero)
         {
             throw new global::System.NullReferenceException(String.Concat("Attempted to call Exposed C# function, but C++ memory has been released!"));
         }
      
         DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateError(((INativeReference)this).Self , i_context.GetCPlusPlusInstance());
      }
   }
   #pragma warning restore 1591
}
