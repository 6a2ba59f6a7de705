/*
 * A sprite overlay that flashes over the view. Init places it at the camera's x and y at depth _z
 * and hides it. PlayAnim shows it, fades alpha from 0 up to _maxAlpha, holds, fades back to 0 and
 * then despawns the entity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace SolneDex.Bubble
{
    public class AlphaPlane : EntityBase
    {

        [SerializeField]
        private SpriteRenderer m_spriteRender;

        /// <summary>
        /// Alpha on a 0 to 255 scale; PlayAnim divides by 255, so 100 gives about 0.39.
        /// </summary>
        [SerializeField]
        private float _maxAlpha = 100;
        [SerializeField]
        private float _fadeInDuration = 1f;

        [SerializeField]
        private float _fadeOutDuration = 1f;

        [SerializeField]
        private float _stayDuration = 1f;
        [SerializeField]
        private float _z = -4;
        public void PlayAnim(float scale = 1f)
        {
            m_spriteRender.enabled = true;
            // Stops any running tween on the renderer so a repeated call restarts cleanly from
            // alpha 0.
            m_spriteRender.DOKill();
            var color = m_spriteRender.color;
            color.a = 0;
            m_spriteRender.color = color;
            var fadeIn = m_spriteRender.DOFade(_maxAlpha / 255, _fadeInDuration * scale);
            var fadeOut = m_spriteRender.DOFade(0, _fadeOutDuration * scale);

            DG.Tweening.Sequence sequence = DOTween.Sequence();
            // scale multiplies every phase: with the default durations and scale 2, the run is 2 s
            // in, 2 s hold and 2 s out.
            sequence.Join(fadeIn).AppendInterval(_stayDuration * scale).Append(fadeOut).
                OnComplete(OnAnimComplete);
        }

        void OnAnimComplete()
        {
            this.Despawn();
        }

        public void Init(Camera camera)
        {
            var height = camera.orthographicSize * 2;
            var width = height * camera.aspect;
            var pos = camera.transform.position;
            transform.position = new Vector3(pos.x, pos.y, _z);
            m_spriteRender.enabled = false;

        }


    }
}
