// Until BubbleAnimationManager.cs joins the build: its animations of the board, without their particles, sound and score.
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class BubbleAnimationManager : MonoBehaviour
    {
        public void ShowMatchAnimation(BubbleEntity bubble, float delay)
        {
            StartCoroutine(RemoveCoroutine(bubble, delay));
        }

        public void ShowCollectedAnimation(BubbleEntity bubble, float delay)
        {
            StartCoroutine(RemoveCoroutine(bubble, delay));
        }

        private IEnumerator RemoveCoroutine(BubbleEntity bubble, float delay)
        {
            bubble.m_isMarkToDestroy = true;
            if (bubble.m_bubbleGraphic == null)
            {
                bubble.DestroyBubble();
                yield break;
            }
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            if (bubble.m_isAttachedToGrid && bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
            {
                bubble.TriggerRemovedByOther(BubbleType.Type.RegularBubble);
            }
            bubble.DetachFromBoard();
            yield return null;
            bubble.DestroyBubble();
        }

        /// <summary>Pulls targetBubble into bubble's cell over 1.5 seconds, shrinking it, then destroys it.</summary>
        public void ShowAbsorbBubbleAnimation(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            var targetBubbleUI = targetBubble.m_bubbleGraphic;
            if (!bubble.m_isAttachedToGrid || bubble.m_bubbleGraphic == null || targetBubbleUI == null)
            {
                return;
            }
            targetBubble.DetachFromBoard();
            targetBubble.m_isMarkToDestroy = true;
            targetBubbleUI.SetSortOrder(10);
            DOTween.Sequence()
                .Append(targetBubbleUI.m_cachedTr.DOMove(bubble.m_gridSpaceUI.m_cachedTr.position, 1.5f))
                .Join(targetBubbleUI.m_cachedTr.DOScale(0.1f, 1.5f))
                .OnComplete(() => targetBubble.DestroyBubble())
                .SetEase(Ease.OutSine);
        }
    }
}
