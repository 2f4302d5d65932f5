/*
 * Makes the component a node in the routed-event tree, with its GameObject as parent. Adding,
 * removing and raising handlers are passed on to RoutedEvents, with this component as the node.
 */
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	partial class Component : IRoutedEventNode
	{
		private RoutedEventNodeHandlers handlers;

		IRoutedEventNode IRoutedEventNode.Parent => GameObject;

		IRoutedEventNodeHandlers IRoutedEventNode.GetRoutedEventNodeHandlers(bool create)
		{
			// The handler store is created only when a caller asks for it; a lookup with create
			// false may return null.
			if (handlers == null && create)
				handlers = new RoutedEventNodeHandlers();
			return handlers;
		}

		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
			=> RoutedEvents.AddHandler(this, routedEvent, handler);

		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
			=> RoutedEvents.RemoveHandler(this, routedEvent, handler);

		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs
			=> RoutedEvents.RaiseEvent(this, routedEvent, args);
	}
}
