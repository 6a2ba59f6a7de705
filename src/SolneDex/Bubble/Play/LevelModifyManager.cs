/*
 * Runs level-modify actions one after another and holds two delayed requests, a hang-bubble check
 * and a level scroll. An action queued while another is running is only enqueued, and the outer
 * RunAction loop picks it up, so actions never nest. Each request timer uses -1 in its elapsed sum
 * to mean idle. Repeated requests keep the earliest deadline to fire first and the latest deadline
 * to fire again. UpdateHang and UpdateLevelScroll advance the timers by Time.deltaTime, so they
 * expect one call per frame. Actions performed before Start run with a null bubbleGame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    public class LevelModifyManager : MonoBehaviour
    {
        List<LevelModifyAction> actionList;

        GamePlayScene bubbleGame;
        /// <summary>
        /// Depth of RunAction loops in progress; above zero, PerformAction only queues.
        /// </summary>
        int actionNest;
        // Use this for initialization
        void Awake()
        {
            actionList = new List<LevelModifyAction>(8);
        }
        private void Start()
        {
            bubbleGame = GamePlayScene.Instance;
            updateLevelScrollRequestElapsedTimeSum = -1f;
            updateHangRequestElapsedTimeSum = -1f;
            actionNest = 0;
        }

        public int ActionCount
        {
            get
            {
                return actionList.Count;
            }
        }

        /// <summary>
        /// From inside a running action, for example in a callback, the new action is appended and
        /// runs after the current one finishes.
        /// </summary>
        public void PerformAction(LevelModifyAction action)
        {
            actionList.Add(action);
            if (actionNest > 0)
            {
                return;
            }
            RunAction();
        }

        void RunAction()
        {
            while (actionList.Count > 0)
            {
                var currAction = actionList[0];
                // Removing the first entry gives first-in, first-out order.
                actionList.RemoveAt(0);
                ++actionNest;
                currAction.bubbleGame = bubbleGame;
                currAction.levelModifyManager = this;
                // When Condition fails the action is dropped with no start, success, failure or
                // completion calls.
                if (currAction.Condition())
                {
                    currAction.OnStart();
                    currAction.DoAction();
                    if (currAction.IsSuccess)
                    {
                        currAction.OnSuccess();
                    }
                    else
                    {
                        currAction.OnFail();
                    }
                    currAction.OnComplete();
                }
                --actionNest;
            }
        }

        float updateHangRequestElapsedTimeSum;
        float updateHangRequestTime;
        float updateHangRequestNextTime;
        float updateLevelScrollRequestElapsedTimeSum;
        float updateLevelScrollRequestTime;
        float updateLevelScrollRequestNextTime;
        /// <summary>
        /// Counts both deadlines down. When the earlier one expires it runs UpdateHangBubble and
        /// moves on to the later deadline if that is still ahead, or goes idle. Returns true while
        /// a check is still pending. A check that reports a change asks for a scroll in 0.1
        /// seconds, but only when no scroll is already pending.
        /// </summary>
        bool DoHangRequest()
        {
            var deltaTime = Time.deltaTime;
            if (updateHangRequestElapsedTimeSum != -1f)
            {
                updateHangRequestNextTime -= deltaTime;
                updateHangRequestTime -= deltaTime;
                updateHangRequestElapsedTimeSum += deltaTime;
                if (updateHangRequestTime <= 0f)
                {
                    updateHangRequestTime = updateHangRequestNextTime;
                    if (updateHangRequestTime > 0f)
                    {
                        updateHangRequestElapsedTimeSum = 0;
                    }
                    else
                    {
                        updateHangRequestElapsedTimeSum = -1f;
                    }
                    bool doJudgeAttach = bubbleGame.m_bubbleFinder.UpdateHangBubble();
                    if (doJudgeAttach && updateLevelScrollRequestElapsedTimeSum == -1f)
                    {
                        RequestUpdateLevelScroll(0.1f);
                    }
                    return updateHangRequestElapsedTimeSum != -1f;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like DoHangRequest but starts a level scroll when a deadline is reached.
        /// </summary>
        bool DoLevelScrollRequest()
        {
            var deltaTime = Time.deltaTime;
            if (updateLevelScrollRequestElapsedTimeSum != -1f)
            {
                updateLevelScrollRequestTime -= deltaTime;
                updateLevelScrollRequestNextTime -= deltaTime;
                updateLevelScrollRequestElapsedTimeSum += deltaTime;
                if (updateLevelScrollRequestTime <= 0f)
                {
                    updateLevelScrollRequestTime = updateLevelScrollRequestNextTime;
                    if (updateLevelScrollRequestTime > 0f)
                    {
                        updateLevelScrollRequestElapsedTimeSum = 0;
                    }
                    else
                    {
                        updateLevelScrollRequestElapsedTimeSum = -1f;
                    }
                    bubbleGame.m_levelScroll.StartScroll();
                    return updateLevelScrollRequestElapsedTimeSum != -1f;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether a hang check is still to come.</summary>
        public bool IsHangPending
        {
            get { return updateHangRequestElapsedTimeSum != -1f; }
        }

        public void UpdateHang()
        {
            DoHangRequest();
        }

        public void UpdateLevelScroll()
        {
            DoLevelScrollRequest();
        }

        /// <summary>
        /// First request sets both deadlines; later ones take the minimum and maximum. Example:
        /// request 1s, then 0.3s later request 0.1s. Time becomes min(0.1, 0.7) = 0.1 and next
        /// becomes max(0.1, 0.7) = 0.7. The check runs 0.1s later, then once more 0.6s after that,
        /// and the timer goes idle.
        /// </summary>
        public void RequestUpdateHangBubble(float delay)
        {
            if (updateHangRequestElapsedTimeSum == -1f)
            {
                updateHangRequestElapsedTimeSum = 0f;
                updateHangRequestTime = delay;
                updateHangRequestNextTime = delay;
            }
            updateHangRequestTime = Mathf.Min(delay, updateHangRequestTime);
            updateHangRequestNextTime = Mathf.Max(delay, updateHangRequestNextTime);
        }
        public void RequestUpdateLevelScroll(float delay)
        {
            // Scroll requests are dropped entirely while the play settings say the level cannot
            // scroll.
            if (!CachedMonoBehavior<PlaySceneSettings>.Instance.IsLevelCanScroll)
            {
                return;
            }
            if (updateLevelScrollRequestElapsedTimeSum == -1f)
            {
                updateLevelScrollRequestElapsedTimeSum = 0f;
                updateLevelScrollRequestTime = delay;
                updateLevelScrollRequestNextTime = delay;
            }
            updateLevelScrollRequestTime = Mathf.Min(delay, updateLevelScrollRequestTime);
            updateLevelScrollRequestNextTime = Mathf.Max(delay, updateLevelScrollRequestNextTime);
        }
    }
}
