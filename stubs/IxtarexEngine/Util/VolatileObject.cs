// Stand-in for the engine's volatile references (Ixtarex.Util): an object that may be replaced by another, and the event telling so.
using System;

namespace Ixtarex.Util
{
	public class ValueChangedEventArgs<T> : EventArgs
	{
		public ValueChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
		public T OldValue { get; }
		public T NewValue { get; }
	}

	public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);

	public interface IVolatileObject
	{
		event ValueChangedEventHandler<object> ReferenceChanged;
		void OnReferenceChanged(object newReference);
	}

	public static class VolatileReference
	{
		public static VolatileReference<T> Create<T>(T target) where T : class => new VolatileReference<T>(target);
	}

	/// <summary>A reference that follows its target when the target is replaced.</summary>
	public class VolatileReference<T> where T : class
	{
		T target;

		public VolatileReference(T target) { Target = target; }

		public T Target
		{
			get => target;
			set
			{
				if (target is IVolatileObject old) old.ReferenceChanged -= OnChanged;
				target = value;
				if (target is IVolatileObject now) now.ReferenceChanged += OnChanged;
			}
		}

		void OnChanged(object sender, ValueChangedEventArgs<object> e) => Target = e.NewValue as T;
	}
}
