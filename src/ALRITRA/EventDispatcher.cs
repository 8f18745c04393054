/*
 * Routes int-keyed events to delegates held in one static dictionary of lists: each
 * AddEventListener and RemoveEventListener overload funnels into Add or Remove, and each
 * TriggerEvent overload walks a copy of that id's list and calls only the delegates whose type
 * matches its own argument types exactly. For example, an Action<int> added under id 5 runs for
 * TriggerEvent<int>(5, 3) but is skipped by TriggerEvent(5) and TriggerEvent<long>(5, 3). A
 * listener that throws stops the ones after it.
 */
using System;
using System.Collections.Generic;

namespace ALRITRA
{
    /// <summary>
    /// Static event bus keyed by int id (TPEventConst). A trigger reaches the listeners of its id
    /// that take the same argument types, in the order they were added.
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly Dictionary<int, List<Delegate>> listeners = new Dictionary<int, List<Delegate>>();

        public static void AddEventListener(int eventType, Action handler)
        {
            Add(eventType, handler);
        }

        public static void AddEventListener<T>(int eventType, Action<T> handler)
        {
            Add(eventType, handler);
        }

        public static void AddEventListener<T1, T2>(int eventType, Action<T1, T2> handler)
        {
            Add(eventType, handler);
        }

        public static void RemoveEventListener(int eventType, Action handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveEventListener<T>(int eventType, Action<T> handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveEventListener<T1, T2>(int eventType, Action<T1, T2> handler)
        {
            Remove(eventType, handler);
        }

        public static void TriggerEvent(int eventType)
        {
            // Listeners added while this loop runs wait for the next trigger; ones removed during
            // it still get this call.
            foreach (Delegate d in Snapshot(eventType))
            {
                (d as Action)?.Invoke();
            }
        }

        public static void TriggerEvent<T>(int eventType, T arg)
        {
            foreach (Delegate d in Snapshot(eventType))
            {
                (d as Action<T>)?.Invoke(arg);
            }
        }

        public static void TriggerEvent<T1, T2>(int eventType, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Snapshot(eventType))
            {
                (d as Action<T1, T2>)?.Invoke(arg1, arg2);
            }
        }

        private static void Add(int eventType, Delegate handler)
        {
            // A null handler is dropped without error.
            if (handler == null)
            {
                return;
            }
            if (!listeners.TryGetValue(eventType, out List<Delegate> list))
            {
                list = new List<Delegate>();
                listeners.Add(eventType, list);
            }
            // Duplicates are kept: a handler added twice runs twice, and each Remove takes out one
            // copy.
            list.Add(handler);
        }

        private static void Remove(int eventType, Delegate handler)
        {
            // An unknown id or a handler never added is ignored; lists emptied here stay in the
            // dictionary.
            if (handler != null && listeners.TryGetValue(eventType, out List<Delegate> list))
            {
                list.Remove(handler);
            }
        }

        // A copy, so that listeners may add or remove listeners while the event runs.
        private static List<Delegate> Snapshot(int eventType)
        {
            return listeners.TryGetValue(eventType, out List<Delegate> list) ? new List<Delegate>(list) : new List<Delegate>();
        }
    }
}
