/*
 * Extends the base reset so a pooled regular bubble graphic also clears and hides its main and ice
 * or cover sprites and despawns any attached particle. The base Awake calls ResetComponent, so
 * this runs on creation and on each DestroyBubble.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
    public class RegularBubbleGraph : BubbleGraphic
    {
        protected override void ResetComponent()
        {
            base.ResetComponent();
            OnResetSpriteRender();
            OnResetIceOrCoverSprite();
            OnResetParticleEntity();
        }

        protected virtual void OnResetSpriteRender()
        {
            if (m_spriteRender != null)
            {
                // Setting the order back to 0 undoes raised values such as the 10 set during the
                // absorb animation.
                m_spriteRender.sortingOrder = 0;
                m_spriteRender.sprite = null;
                m_spriteRender.enabled = false;
            }
        }

        protected virtual void OnResetIceOrCoverSprite()
        {
            if (m_iceOrCoverSpriteRender != null)
            {
                m_iceOrCoverSpriteRender.sprite = null;
                m_iceOrCoverSpriteRender.enabled = false;
            }
        }

        protected virtual void OnResetParticleEntity()
        {
            if (m_particleEntity != null)
            {
                m_particleEntity.Despawn();
                m_particleEntity = null;
            }
        }
    }
}
