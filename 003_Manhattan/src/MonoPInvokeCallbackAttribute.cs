/*
 * Method-only attribute whose constructor accepts a Type and discards it, keeping no state.
 */
using System;

namespace Manhattan
{
   #pragma warning disable 1591

   [AttributeUsage(AttributeTargets.Method)]
   public class MonoPInvokeCallbackAttribute : System.Attribute
   {
      public MonoPInvokeCallbackAttribute(Type type) { }
   }
   #pragma warning restore 1591
}
