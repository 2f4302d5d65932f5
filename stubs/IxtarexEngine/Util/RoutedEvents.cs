// Stand-in for the engine's routed events (Ixtarex.Util): an event raised on a node and routed through its parents.
using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public enum RoutingStrategy { Direct, Bubble, Tunnel }

	public class RoutedEventArgs : EventArgs
	{
		public bool Handled { get; set; }
		public object Source { get; set; }
		public object RoutedEvent { get; set; }
	}

	public delegate void RoutedEventHandler<T>(object sender, T e) where T : RoutedEventArgs;

	public class RoutedEvent<T> where T : RoutedEventArgs
	{
		public RoutedEvent(RoutingStrategy strategy) { Strategy = strategy; }
		public RoutingStrategy Strategy { get; }
	}

	/// <summary>A node of the routing tree: a game object, a component, the world.</summary>
	public interface IRoutedEventNode
	{
		IRoutedEventNode Parent { get; }
		IRoutedEventNodeHandlers GetRoutedEventNodeHandlers(bool create);
	}

	public interface IRoutedEventNodeHandlers
	{
		void Add(object routedEvent, Delegate handler);
		void Remove(object routedEvent, Delegate handler);
		Delegate[] Get(object routedEvent);
	}

	/// <summary>The handlers a node holds, by event.</summary>
	public class RoutedEventNodeHandlers : IRoutedEventNodeHandlers
	{
		readonly Dictionary<object, List<Delegate>> map = new Dictionary<object, List<Delegate>>();

		public void Add(object routedEvent, Delegate handler)
		{
			if (!map.TryGetValue(routedEvent, out var list))
				map[routedEvent] = list = new List<Delegate>();
			list.Add(handler);
		}

		public void Remove(object routedEvent, Delegate handler)
		{
			if (map.TryGetValue(routedEvent, out var list))
				list.Remove(handler);
		}

		public Delegate[] Get(object routedEvent)
			=> map.TryGetValue(routedEvent, out var list) ? list.ToArray() : Array.Empty<Delegate>();
	}

	public static class RoutedEvents
	{
		public static void AddHandler<T>(IRoutedEventNode node, RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
			=> node.GetRoutedEventNodeHandlers(true).Add(routedEvent, handler);

		public static void RemoveHandler<T>(IRoutedEventNode node, RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
			=> node.GetRoutedEventNodeHandlers(false)?.Remove(routedEvent, handler);

		/// <summary>
		/// Direct: the node only. Bubble: the node, then each parent up to the root. Tunnel: the root
		/// down to the node. A handler that sets Handled stops the route.
		/// </summary>
		public static void RaiseEvent<T>(IRoutedEventNode node, RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs
		{
			if (args.Source == null)
				args.Source = node;
			args.RoutedEvent = routedEvent;
			var route = new List<IRoutedEventNode>();
			for (var n = node; n != null; n = n.Parent)
			{
				route.Add(n);
				if (routedEvent.Strategy == RoutingStrategy.Direct)
					break;
			}
			if (routedEvent.Strategy == RoutingStrategy.Tunnel)
				route.Reverse();
			foreach (var n in route)
			{
				var handlers = n.GetRoutedEventNodeHandlers(false);
				if (handlers == null)
					continue;
				foreach (RoutedEventHandler<T> h in handlers.Get(routedEvent))
				{
					h(n, args);
					if (args.Handled)
						return;
				}
			}
		}
	}
}
