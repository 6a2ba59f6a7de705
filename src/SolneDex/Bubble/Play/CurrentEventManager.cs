using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play scene's events by type. Publish delivers at once: first to the Subscribe handlers,
    /// then to the SubscribePost ones, each in subscription order over a copy of the list, so a
    /// handler may subscribe or unsubscribe while it runs.
    /// </summary>
    public static class CurrentEventManager
    {
        private static readonly Dictionary<Type, List<Delegate>> s_handlers = new Dictionary<Type, List<Delegate>>();
        private static readonly Dictionary<Type, List<Delegate>> s_postHandlers = new Dictionary<Type, List<Delegate>>();

        private static List<Delegate> Handlers(Dictionary<Type, List<Delegate>> table, Type type)
        {
            List<Delegate> list;
            if (!table.TryGetValue(type, out list))
            {
                table[type] = list = new List<Delegate>();
            }
            return list;
        }

        public static void Subscribe<T>(Action<T> handler)
        {
            Handlers(s_handlers, typeof(T)).Add(handler);
        }

        public static void SubscribePost<T>(Action<T> handler)
        {
            Handlers(s_postHandlers, typeof(T)).Add(handler);
        }

        public static void Unsubscribe<T>(Action<T> handler)
        {
            Handlers(s_handlers, typeof(T)).Remove(handler);
            Handlers(s_postHandlers, typeof(T)).Remove(handler);
        }

        /// <summary>The post flag is the caller's; every event is delivered at once.</summary>
        public static void Publish<T>(T e, bool post = false)
        {
            foreach (Action<T> handler in Handlers(s_handlers, typeof(T)).ToArray())
            {
                handler(e);
            }
            foreach (Action<T> handler in Handlers(s_postHandlers, typeof(T)).ToArray())
            {
                handler(e);
            }
        }
    }
}
