using System;
using System.Collections.Generic;

namespace SolneDex
{
	/// <summary>
	/// Delivers a published event to the subscribers of its type, at once and in subscription order.
	/// </summary>
	public class EventDispatcher
	{
		public class Channel<T>
		{
			internal readonly List<Action<T>> m_handlers = new List<Action<T>> ();

			public void Subscribe (Action<T> handler)
			{
				m_handlers.Add (handler);
			}
		}

		private readonly Dictionary<Type, object> m_channels = new Dictionary<Type, object> ();

		public Channel<T> OnEvent<T> ()
		{
			object channel;
			if (!m_channels.TryGetValue (typeof(T), out channel)) {
				channel = new Channel<T> ();
				m_channels [typeof(T)] = channel;
			}
			return (Channel<T>)channel;
		}

		/// <summary>
		/// The two flags are the caller's; every event here is delivered at once.
		/// </summary>
		public void Publish<T> (T e, bool arg1, bool arg2)
		{
			foreach (var handler in OnEvent<T> ().m_handlers.ToArray ()) {
				handler (e);
			}
		}
	}
}
