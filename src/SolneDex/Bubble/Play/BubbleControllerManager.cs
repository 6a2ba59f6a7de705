/*
 * Starts every BubbleController below this object once the game kernel has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class BubbleControllerManager : MonoBehaviour 
    {
        private BubbleController[] m_bubbleControllers;

        /// <summary>
        /// Runs as a coroutine that waits one frame at a time until GameApp exists and reports its
        /// kernel loaded, then caches and initialises the child controllers.
        /// </summary>
        private IEnumerator Start()
        {
            while (Singleton<GameApp>.Instance == null || !Singleton<GameApp>.Instance.m_isKernelLoaded)
            {
                yield return null;
            }
            m_bubbleControllers = GetComponentsInChildren<BubbleController>();
            foreach(var controller in m_bubbleControllers)
            {
                controller.Init();
            }
        }

        void Update()
        {
    
        }
    }
}
