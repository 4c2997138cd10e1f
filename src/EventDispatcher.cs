using System;
using System.Collections.Generic;

/// <summary>
/// Named events: listeners take the data object passed to InvokeEvent.
/// </summary>
public class EventDispatcher
{
	public static EventDispatcher instance = new EventDispatcher();

	private Dictionary<EventNameList, Action<object>> m_events = new Dictionary<EventNameList, Action<object>>();

	public void AddEventListener(EventNameList key, Action<object> handler)
	{
		Action<object> old;
		m_events.TryGetValue(key, out old);
		m_events[key] = old + handler;
	}

	public void RemoveEventListener(EventNameList key, Action<object> handler)
	{
		Action<object> old;
		if (m_events.TryGetValue(key, out old))
		{
			m_events[key] = old - handler;
		}
	}

	public void InvokeEvent(EventNameList key, object data)
	{
		Action<object> handlers;
		if (!m_events.TryGetValue(key, out handlers) || handlers == null)
		{
			return;
		}
		// The listeners at the time of the call all run, even if one of them removes itself. A
		// listener whose object was destroyed without removing itself (an engine reset) is dropped.
		foreach (Action<object> handler in handlers.GetInvocationList())
		{
			if (handler.Target is UnityEngine.Object && !(UnityEngine.Object)handler.Target)
			{
				RemoveEventListener(key, handler);
				continue;
			}
			handler(data);
		}
	}
}
