/*
 * Routes string-named events to listener delegates through one dictionary that the non-generic,
 * one-argument and two-argument managers all share. Adding a listener makes sure the key exists
 * and combines the delegate in. Removing a listener drops the key once the last one is gone. A
 * name must keep one callback type, because the casts in add and remove fail on a delegate of
 * another type. Broadcast calls listeners only when the stored delegate has the expected type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


#region EventManager

static class EventManagerBase {

	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate> ();

	public static void OnListenerAdding (string eventName, Delegate listenerCallback) {
		if (!eventTable.ContainsKey (eventName)) {
			// Seeding the key with null lets the indexer read and Delegate.Combine that follow
			// start from an empty list.
			eventTable.Add (eventName, null);
		}
	}
	
	public static bool OnListenerRemoving (string eventName) {
		if (!eventTable.ContainsKey (eventName)) {
			return false;
		}
		
		return true;
	}

	public static bool OnBroadCasting (string eventName) {
		if (!eventTable.ContainsKey (eventName)) {
			return false;
		}

		return true;
	}

}

public static class EventManager {

	private static Dictionary<string, Delegate> eventTable = EventManagerBase.eventTable;

	public static void AddListener (string name, Callback callback) {
		EventManagerBase.OnListenerAdding (name, callback);
		
		// Delegate.Combine with a null first operand returns the callback itself, so the first
		// listener is stored as just that delegate.
		eventTable [name] = (Callback) Delegate.Combine (
			(Callback) eventTable [name], callback);
	}
	
	public static void RemoveListener (string name, Callback callback) {
		if (EventManagerBase.OnListenerRemoving (name)) {
			eventTable [name] = (Callback) Delegate.Remove (
				(Callback) eventTable [name], callback);
			
			// Removing the last listener makes Delegate.Remove return null; deleting the key then
			// leaves later broadcasts nothing to find.
			if (eventTable [name] == null) {
				eventTable.Remove (name);
			}
		}
	}

	public static void RemoveAllListeners () {

		if (eventTable.Count > 0) {

			// The keys are copied because the loop assigns into the dictionary. The Clear
			// afterwards wipes every name, including those registered through the other managers,
			// since all share this table.
			foreach (string item in new List<string> (eventTable.Keys)) {
				eventTable [item] = Delegate.Remove (eventTable [item], eventTable [item]);
			}

			eventTable.Clear ();
		}
	}

	public static void Broadcast(string name) {
		
		EventManagerBase.OnBroadCasting (name);
		
		Delegate d;
		if (eventTable.TryGetValue (name, out d)) {
			
			// The as test skips the call when the stored delegate is a different callback type.
			if (d as Callback != null) {
				((Callback)d)();
			}
		}
	}
}

public static class EventManager<T> {

	private static Dictionary<string, Delegate> eventTable = EventManagerBase.eventTable;
	
	public static void AddListener (string name, Callback<T> callback) {
		EventManagerBase.OnListenerAdding (name, callback);
		
		eventTable [name] = (Callback<T>) Delegate.Combine (
			(Callback<T>) eventTable [name], callback);
	}

	public static void RemoveListener (string name, Callback<T> callback) {
		if (EventManagerBase.OnListenerRemoving (name)) {
			eventTable [name] = (Callback<T>) Delegate.Remove (
				(Callback<T>) eventTable [name], callback);
			
			if (eventTable [name] == null) {
				eventTable.Remove (name);
			}
		}
	}

	public static void RemoveAllListeners () {
		
		if (eventTable.Count > 0) {
			
			foreach (string item in new List<string> (eventTable.Keys)) {
				eventTable [item] = Delegate.Remove (eventTable [item], eventTable [item]);
			}
			
			eventTable.Clear ();
		}
	}
	
	public static void Broadcast(string name, T args) {
		
		// Here the result of OnBroadCasting guards the indexer, which would throw for a missing
		// key; the other Broadcast methods use TryGetValue instead.
		if (EventManagerBase.OnBroadCasting (name)) {
			
			Delegate d = eventTable [name];
			
			if (d as Callback<T> != null) {
				((Callback<T>)d)(args);
			}
		}
	}

}


public static class EventManager<T, U> {

	private static Dictionary<string, Delegate> eventTable = EventManagerBase.eventTable;
	
	public static void AddListener (string name, Callback<T, U> callback) {
		EventManagerBase.OnListenerAdding (name, callback);
		
		eventTable [name] = (Callback<T, U>) Delegate.Combine (
			(Callback<T, U>) eventTable [name], callback);
	}
	
	public static void RemoveListener (string name, Callback<T, U> callback) {
		if (EventManagerBase.OnListenerRemoving (name)) {
			eventTable [name] = (Callback<T, U>) Delegate.Remove (
				(Callback<T, U>) eventTable [name], callback);
			
			if (eventTable [name] == null) {
				eventTable.Remove (name);
			}
		}
	}
	
	public static void RemoveAllListeners () {
		
		if (eventTable.Count > 0) {
			
			foreach (string item in new List<string> (eventTable.Keys)) {
				eventTable [item] = Delegate.Remove (eventTable [item], eventTable [item]);
			}
			
			eventTable.Clear ();
		}
	}
	
	public static void Broadcast(string name, T args1, U args2) {
		
		EventManagerBase.OnBroadCasting (name);
		
		Delegate d;
		if (eventTable.TryGetValue (name, out d)) {

			if (d as Callback<T, U> != null) {
				((Callback<T, U>)d)(args1, args2);
			}
		}
	}
	
}
#endregion
