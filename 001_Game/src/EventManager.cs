/*
 * Maps string event names to multicast Action delegates kept on the current world's global
 * EventManager component. StartListening and StopListening add or remove one listener under a
 * name, and TriggerEvent invokes whatever delegate is stored for that name.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtarex.Engine;

[Component("Game/Manager/EventManager", false)]
public class EventManager : Component
{
    private static Thread mainThread;

    static Queue<Action> executionQueue = new Queue<Action>(1024);
    /// <summary>
    /// Looked up again from the world's global components on every access, so each static call
    /// works on the dictionary of the world that is current at that moment.
    /// </summary>
    public static EventManager instance
	{
		get
		{
            EventManager inst = null;

            // If is ingame
            inst = GameApplication.Instance.World.GetGlobalComponent<EventManager>();

            return inst;
		}
    }
	private void Init()
	{
		if (eventDictionary == null)
		{
            eventDictionary = new Dictionary<string, Action>();
		}
	}

	private Dictionary<string, Action> eventDictionary = new Dictionary<string, Action>();

	public static void StartListening(string eventName, Action listener)
	{
		Action action;
		if (instance.eventDictionary.TryGetValue(eventName, out action))

		{
			action += listener;
			instance.eventDictionary[eventName] = action;
		}
		else
		{
			// TryGetValue left action null here, so combining produces a delegate that holds only
			// this listener.
			action += listener;
			instance.eventDictionary.Add(eventName, action);
		}
	}

	public static void StopListening(string eventName, Action listener)
	{
		if (instance == null) return;
		Action action;
		if (instance.eventDictionary.TryGetValue(eventName, out action))
		{
			// Removing the last listener leaves null, and that null is stored back under the name
			// rather than the entry being removed.
			action -= listener;
			instance.eventDictionary[eventName] = action;
		}
	}

	public static void TriggerEvent(string eventName)
	{
		Action action = null;
		if (instance.eventDictionary.TryGetValue(eventName, out action))
		{
			// Nothing runs once every listener has been removed, because the stored delegate is then null.
			action?.Invoke();
		}
	}
}
