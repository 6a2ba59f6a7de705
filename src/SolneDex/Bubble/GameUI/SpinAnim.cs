/*
 * Spins its transform about the local z axis in FixedUpdate while started, and can stop itself
 * after durationTime seconds and call OnCompleted. With isAwakePlay set, Start initialises it and
 * starts it. Otherwise play() initialises it on each call.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.GameUI
{
    public class SpinAnim : MonoBehaviour
    {
        private Vector3 rotationVector;

        public int rotationSpeed = 300;

        private bool startAnim;

        public bool reverseRotate;

        public bool isAwakePlay = true;

        private float curDeltaTime;

        public float durationTime;
        public Action OnCompleted;

        // Use this for initialization
        private void Start()
        {
            if (isAwakePlay)
            {
                Init();
                play();
            }
        }

        public void play()
        {
            if (!isAwakePlay)
            {
                Init();
            }
            startAnim = true;
        }

        public void stop()
        {
            startAnim = false;
        }

        private void FixedUpdate()
        {   
            if (startAnim)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep. With the vector
                // set by Init, a speed of 300 gives 0.45 × 300 = 135 degrees per second, negated
                // when reverseRotate is set.
                transform.Rotate(rotationVector * Time.deltaTime * (reverseRotate ? -1 : 1) * rotationSpeed);
                // A durationTime of zero or less spins until stop() is called.
                if (durationTime > 0)
                {
                    curDeltaTime += Time.deltaTime;
                    if (curDeltaTime >= durationTime)
                    {
                        startAnim = false;
                        curDeltaTime = 0;
                        if(OnCompleted!= null)
                        {
                            OnCompleted();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When isAwakePlay is false, play() calls this and clears reverseRotate, so a reverse spin
        /// must be set after play(). Neither this nor stop() resets curDeltaTime, so elapsed time
        /// carries over a stop and restart.
        /// </summary>
        internal void Init()
        {
            rotationVector.Set(0, 0, 0.45f);
            startAnim = false;
            reverseRotate = false;
           
        }
    }
}
