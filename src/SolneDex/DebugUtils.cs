using UnityEngine;

namespace SolneDex
{
	public static class DebugUtils
	{
		/// <summary>
		/// A failed condition is logged as an error; the caller goes on.
		/// </summary>
		public static void assert (bool condition, string message)
		{
			if (!condition) {
				Debug.LogError ("Assertion failed: " + message);
			}
		}

		public static void Log (string message)
		{
			Debug.Log (message);
		}
	}
}
