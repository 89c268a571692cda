using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event center keyed by EnumDefine.EventKey: listeners added for a key are called, in the order
/// they were added, each time an event with that key is distributed.
/// </summary>
public static class UnityEventCenter
{
    private static readonly Dictionary<EnumDefine.EventKey, Action<IMessage>> listeners = new Dictionary<EnumDefine.EventKey, Action<IMessage>>();

    public static void AddListener(EnumDefine.EventKey key, Action<IMessage> listener)
    {
        listeners.TryGetValue(key, out var current);
        listeners[key] = current + listener;
    }

    public static void RemoveListener(EnumDefine.EventKey key, Action<IMessage> listener)
    {
        if (listeners.TryGetValue(key, out var current))
        {
            current -= listener;
            if (current == null)
                listeners.Remove(key);
            else
                listeners[key] = current;
        }
    }

    /// <summary>
    /// Calls the key's listeners with the message; an InfoIMessage without a sender gets the
    /// given sender. A key with no listener does nothing.
    /// </summary>
    public static void DistributeEvent(EnumDefine.EventKey key, IMessage msg, GameObject sender)
    {
        if (msg is InfoIMessage info && info.sender == null)
            info.sender = sender;
        if (listeners.TryGetValue(key, out var current))
            current?.Invoke(msg);
    }
}
