// Stand-in for the engine's Ixtarex.Util.InfoTextAttribute: marks a property an editor shows as read-only information text.
using System;

namespace Ixtarex.Util
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class InfoTextAttribute : Attribute
	{
	}
}
