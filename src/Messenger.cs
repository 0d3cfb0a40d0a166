/*
 * Keeps each event name's listeners as a list of delegates in the order they were added. Every
 * AddListener and RemoveListener overload goes through Add and Remove. Each Broadcast overload
 * walks a snapshot from Listeners and casts every entry through Cast to the Callback of its own
 * arity. The first Add also creates a MessengerHelper object, and Cleanup empties the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// The game's event bus: listeners by event name, broadcast with 0 to 3 arguments.
/// A broadcast with no listener does nothing.
/// </summary>
public static class Messenger
{
	/// <summary>
	/// One list per event name, whatever the argument types. A handler added twice stays twice and
	/// so runs twice per broadcast. Remove never deletes a key, so an emptied list stays in the
	/// table.
	/// </summary>
	private static Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

	private static MessengerHelper helper;

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		foreach (Delegate d in Listeners(eventType))
		{
			Cast<Callback>(eventType, d)();
		}
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		foreach (Delegate d in Listeners(eventType))
		{
			Cast<Callback<T>>(eventType, d)(arg1);
		}
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		foreach (Delegate d in Listeners(eventType))
		{
			Cast<Callback<T, U>>(eventType, d)(arg1, arg2);
		}
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		foreach (Delegate d in Listeners(eventType))
		{
			Cast<Callback<T, U, V>>(eventType, d)(arg1, arg2, arg3);
		}
	}

	/// <summary>
	/// Removes every listener (MessengerHelper calls it when it is disabled).
	/// </summary>
	public static void Cleanup()
	{
		eventTable.Clear();
	}

	private static void Add(string eventType, Delegate handler)
	{
		// Unity's overloaded == makes a helper whose object was destroyed count as null, so it is
		// created again here.
		if (helper == null)
		{
			helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		}

		List<Delegate> list;
		if (!eventTable.TryGetValue(eventType, out list))
		{
			list = new List<Delegate>();
			eventTable[eventType] = list;
		}
		list.Add(handler);
	}

	private static void Remove(string eventType, Delegate handler)
	{
		List<Delegate> list;
		if (eventTable.TryGetValue(eventType, out list))
		{
			// Only the first matching entry goes, so a handler added twice must be removed twice;
			// an unknown name or handler is ignored.
			int index = list.IndexOf(handler);
			if (index >= 0)
			{
				list.RemoveAt(index);
			}
		}
	}

	// A copy, so that handlers may add, remove or broadcast again while it runs.
	private static List<Delegate> Listeners(string eventType)
	{
		List<Delegate> list;
		return eventTable.TryGetValue(eventType, out list) ? new List<Delegate>(list) : new List<Delegate>();
	}

	private static D Cast<D>(string eventType, Delegate d) where D : class
	{
		D callback = d as D;
		// A listener added with other argument types fails the cast and throws, e.g.
		// AddListener<int> reached by Broadcast<string>. Listeners earlier in the list have
		// already run by then.
		if (callback == null)
		{
			throw new InvalidOperationException(string.Format("[Messenger] Broadcast of \"{0}\" as {1} reached a listener of type {2}", eventType, typeof(D).Name, d.GetType().Name));
		}
		return callback;
	}
}
