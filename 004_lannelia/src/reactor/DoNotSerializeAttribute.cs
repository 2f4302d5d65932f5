using System;

namespace reactor
{
    /// <summary>
    /// Attributes that tell the JSON codegen not to serialize the
    /// marked member.
    /// </summary>
    public class DoNotSerializeAttribute : Attribute
    {
    }
}
