/*
 * Marks methods called from native code; the type argument isn't stored.
 */
using System;

namespace lannelia {
[AttributeUsage(AttributeTargets.Method)]
public class MonoPInvokeCallbackAttribute : Attribute {
	public MonoPInvokeCallbackAttribute(Type type) {
	}
}
}
