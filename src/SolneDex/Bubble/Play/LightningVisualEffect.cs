using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The flash of lightning from m_originatorPosition as the board drops at a win; it goes after m_duration.</summary>
    public class LightningVisualEffect : EntityBase
    {
        public Vector3 m_originatorPosition;
        public float m_duration = 0.5f;

        public void TriggerEffect()
        {
            m_cachedTr.position = m_originatorPosition;
            StartCoroutine(DespawnLater());
        }

        private IEnumerator DespawnLater()
        {
            yield return new WaitForSeconds(m_duration);
            this.Despawn();
        }
    }
}
