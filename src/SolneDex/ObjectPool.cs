using System.Collections.Generic;

namespace SolneDex
{
	/// <summary>
	/// Hands out released objects again before making new ones.
	/// </summary>
	public class ObjectPool<T> where T : new()
	{
		private readonly Stack<T> m_stack = new Stack<T> ();

		public T Get ()
		{
			return m_stack.Count > 0 ? m_stack.Pop () : new T ();
		}

		public void Release (T element)
		{
			m_stack.Push (element);
		}
	}
}
