/*
 * Marker attribute with no data, applied here to the native pointer members.
 */
using System;

namespace Manhattan
{
   #pragma warning disable 1591

   internal class DoNotSerializeAttribute : System.Attribute
   {
      public DoNotSerializeAttribute()
      {
      }
   }
   #pragma warning restore 1591
}
