// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Events.EventDispatcher (base of the display list).
using System;
using System.Reflection;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Flash.Events
{
	public abstract class EventDispatcher : IDisposable
	{
		/// <summary>Calls this dispatcher's listeners that func picks, unless the event was stopped.</summary>
		internal virtual void DispatchEvent(FunctionDelegate func, object sender, Event e)
		{
			if (e.Consumed)
				return;
			Delegate listeners = func(this);
			if (listeners != null)
			{
				e.CurrentTarget = this;
				listeners.DynamicInvoke(sender, e);
			}
		}

		internal bool HasListener(FunctionDelegate func)
		{
			return func(this) != null;
		}

		public virtual void Dispose()
		{
		}

		// What the engine's aspect weaver adds: a subclass that maps its own fast-access tokens passes
		// the others down to DisplayObject's own mapping through these.
		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			InvokeDisplayObjectFastAccess("SetFastValue", token, level, value);
		}

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			return InvokeDisplayObjectFastAccess("GetFastValue", token, level);
		}

		object InvokeDisplayObjectFastAccess(string name, params object[] args)
		{
			InterfaceMapping map = typeof(DisplayObject).GetInterfaceMap(typeof(IFastAccess));
			for (int i = 0; i < map.InterfaceMethods.Length; i++)
			{
				if (map.InterfaceMethods[i].Name == name)
				{
					try
					{
						return map.TargetMethods[i].Invoke(this, args);
					}
					catch (TargetInvocationException e)
					{
						throw e.InnerException;
					}
				}
			}
			throw new FastAccessException((int)args[0]);
		}
	}
}
