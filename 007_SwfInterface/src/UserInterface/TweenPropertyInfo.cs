/*
 * Bundles a reflected PropertyInfo with an original value and a factor, each stored as given.
 */
using System.Reflection;

namespace UserInterface
{
	internal class TweenPropertyInfo
	{
		public PropertyInfo pi;

		public object originalValue;

		public object factor;

		public TweenPropertyInfo(PropertyInfo pi, object originalValue, object factor)
		{
			this.pi = pi;
			this.originalValue = originalValue;
			this.factor = factor;
		}
	}
}
