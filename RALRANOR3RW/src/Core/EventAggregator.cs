/*
 * A process-wide singleton that dispatches events to handlers. Handlers are stored per event type
 * as untyped objects and cast back to Action<T> on Publish, which runs every handler registered
 * under exactly typeof(T) in subscription order.
 */
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.Core
{
    public sealed class EventAggregator
    {
        private  readonly Dictionary<Type, List<object>> subscriptions = new Dictionary<Type, List<object>>();

        private EventAggregator() { }

        private static readonly EventAggregator instance = new EventAggregator();

        public static EventAggregator Instance => instance;

        public void Publish<T>(T message) where T:IApplicationEvent
        {
            if (!subscriptions.TryGetValue(typeof(T), out var actions)) return;
            // Iterating over a copy lets a handler subscribe or unsubscribe during publishing
            // without invalidating the loop.
            foreach (Action<T> action in actions.ToArray())
                action(message);
        }

        public void Subscribe<T>(Action<T> action) where T:IApplicationEvent
        {   
            if (subscriptions.TryGetValue(typeof(T), out var actions))
            {
                actions.Add(action);
            }
            else
            {
                subscriptions.Add(typeof(T), new List<object> { action });
            }
        }

        public void Unsubscribe<T>(Action<T> action) where T:IApplicationEvent
        {
            // Removes the first matching delegate only, so a handler subscribed twice remains
            // once; the emptied list stays in the dictionary.
            if (subscriptions.TryGetValue(typeof(T), out var actions))
                actions.Remove(action);
        }

        public void Clear()
        {
            instance.subscriptions.Clear();
        }
    }
}
