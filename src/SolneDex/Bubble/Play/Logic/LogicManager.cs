/*
 * Gathers the BaseGameLogic components on this object and its children at Awake, and then lets
 * only one of them run at a time. It also owns the ShootLogic block mask. Callers start a logic by
 * its type through RunLogic and look one up with GetLogic.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play.Logic
{
	public class LogicManager : MonoBehaviour
	{
		private List<BaseGameLogic> m_cutSceneList = new List<BaseGameLogic>();
		public ShootLogic m_shootLogic { get; private set; }

		void Awake()
		{
			CollectLogic();
			m_shootLogic = new ShootLogic();
		}
	
		public bool IsLogicRunning
		{
			get 
			{
				// True if any collected logic reports IsRunning.
				BaseGameLogic running = m_cutSceneList.FirstOrDefault(p =>
				                                         {
					return p.IsRunning;
				});
				return running != null;
			}
		}
	
		private void CollectLogic()
		{
			// Without an includeInactive argument, inactive children are not collected.
			var components = GetComponentsInChildren<BaseGameLogic>();
			foreach (var c in components)
			{
				m_cutSceneList.Add(c);
			}
		}
	
		public void RunLogic<T>(Hashtable args = null) where T : BaseGameLogic
		{
			// A start request made during another run is refused with an error log and is not
			// queued.
			if (IsLogicRunning)
			{
				Debug.LogError("Cut scene is running");
				return;
			}
			
			var cutScene = GetLogic<T>();
			cutScene.StartLogic(args);
		}
	
		public T GetLogic<T>() where T : BaseGameLogic
		{
			// Returns the first logic of type T or of a subclass, in child order, or null if there
			// is none.
			return m_cutSceneList.FirstOrDefault(p => p is T) as T;
		}
	}
}
