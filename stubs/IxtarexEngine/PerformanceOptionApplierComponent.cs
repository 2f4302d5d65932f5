// Stand-in for the engine's Ixtarex.Engine.PerformanceOptionApplierComponent: a component that takes performance options
// (a name and a value each) for the engine; here it keeps each option it is given.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public abstract class PerformanceOptionApplierComponent : Component, IPerformanceOptionApplier
	{
		readonly Dictionary<string, object> mOptions = new Dictionary<string, object>();

		/// <summary>Takes the option; the last value given for a name is the one kept.</summary>
		public virtual bool ApplyPerformanceOption(string option, object value)
		{
			mOptions[option] = value;
			return true;
		}
	}
}
