/*
 * Records which component failed, during which event kind and with which exception; this
 * constructor leaves GameObject null and captures the component's type up front.
 */
using Ixtarex.Util;
using System;

namespace Ixtarex.Engine
{
	public struct ComponentExceptionInfo
	{
		public GameObject GameObject;
		public VolatileReference<Component> Component;
		public Type ComponentType;
		public ComponentEventType FailType;
		public Exception Exception;

		public ComponentExceptionInfo(Component component, ComponentEventType failType, Exception exception)
		{
			this.GameObject = null;
			this.Component = new VolatileReference<Component>(component);
			ComponentType = component.GetType();
			FailType = failType;
			Exception = exception;
		}
	}
}
