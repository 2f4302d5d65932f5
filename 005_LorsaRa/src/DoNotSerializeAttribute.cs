/*
 * Empty marker attribute, applied to Transmission's native pointer members.
 */
using System;

namespace LorsaRa
{
    public class DoNotSerializeAttribute : Attribute { }
}
