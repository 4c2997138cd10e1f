// Stand-in for NGUI: EventDelegate, UIEventListener and UICamera (the event side).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A callback from code, or from the data a target object and a method name: the first component
// on the target with a parameterless method of that name (private too) is called.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();
	public GameObject target;
	public string method;
	public bool oneShot;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(method)) return;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null); return; }
			}
		Debug.Log("EventDelegate: no method " + method + " on " + target.name);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list) if (d.mCallback == callback) return d;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static void Remove(List<EventDelegate> list, Callback callback)
	{
		list.RemoveAll(d => d.mCallback == callback);
	}

	// Runs each delegate of the list (those added while it runs wait for the next time).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}
}

// Forwards the NGUI messages an object gets to the delegates set from code.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragOver;
	public VoidDelegate onDragOut;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}

	protected void OnClick() { if (onClick != null) onClick(gameObject); }
	protected void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	protected void OnDragOver(GameObject dragged) { if (onDragOver != null) onDragOver(gameObject); }
	protected void OnDragOut(GameObject dragged) { if (onDragOut != null) onDragOut(gameObject); }
}

// Input reaches the UI through Notify, the way NGUI's camera sends it: OnClick, OnPress(bool), ...
public class UICamera : MonoBehaviour
{
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
