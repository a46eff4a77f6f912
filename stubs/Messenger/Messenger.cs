// Replacement for the "Advanced C# Messenger" community script: a global event hub. Listeners
// are kept per event name, in the order added; a broadcast calls, in that order, each listener
// whose signature matches the broadcast's (no argument, or one argument of exactly type T) and
// skips the others. An event with no listener is broadcast to nobody, without error. A listener
// may remove itself (or others) while the event is being broadcast: the broadcast goes to the
// listeners present when it began.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);

public static class Messenger
{
    static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    static void Add(string eventType, Delegate handler)
    {
        if (handler == null) throw new ArgumentNullException("handler", "Messenger: null listener for \"" + eventType + "\"");
        List<Delegate> list;
        if (!listeners.TryGetValue(eventType, out list)) listeners[eventType] = list = new List<Delegate>();
        list.Add(handler);
    }

    static void Remove(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(eventType, out list)) return;
        list.Remove(handler);
        if (list.Count == 0) listeners.Remove(eventType);
    }

    static Delegate[] Current(string eventType)
    {
        List<Delegate> list;
        return listeners.TryGetValue(eventType, out list) ? list.ToArray() : new Delegate[0];
    }

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }

    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }

    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        foreach (Delegate d in Current(eventType))
        {
            Callback callback = d as Callback;
            if (callback != null) callback();
        }
    }

    // The game's no-argument broadcast with its "listener required" flag; the flag only asks for
    // an error when nobody listens, which this hub never raises.
    public static void Broadcast(string eventType, bool requireListener) { Broadcast(eventType); }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        foreach (Delegate d in Current(eventType))
        {
            Callback<T> callback = d as Callback<T>;
            if (callback != null) callback(arg1);
        }
    }
}
