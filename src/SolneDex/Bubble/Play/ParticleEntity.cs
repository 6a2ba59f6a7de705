/*
 * Returns a pooled particle effect to its pool once a given delay has passed, by a coroutine on
 * this object.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>A pooled particle effect.</summary>
    public class ParticleEntity : EntityBase
    {
        public ParticleSystem[] m_particles;

        public void DespawnWithDelay(float delay)
        {
            // The coroutine stops if this object is deactivated first, so the despawn then never
            // happens.
            StartCoroutine(DespawnCoroutine(delay));
        }

        private IEnumerator DespawnCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.Despawn();
        }
    }
}
