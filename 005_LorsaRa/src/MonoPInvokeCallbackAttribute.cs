/*
 * Marks a method as a native callback; the constructor stores nothing from the given type.
 */
using System;

namespace LorsaRa
{
	[AttributeUsage (AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type type)
		{

		}
	}
}
