using System.Collections;
using System.Linq;

namespace SolneDex.Bubble.Play
{
    /// <summary>The trail behind a flying bubble: it stops emitting when the flight ends and goes back to its pool once its particles are gone.</summary>
    public class TailParticle : ParticleEntity
    {
        public void Play()
        {
            foreach (var particle in m_particles)
            {
                particle.Play();
            }
        }

        public void DespawnOnParticleEnd()
        {
            foreach (var particle in m_particles)
            {
                particle.Stop();
            }
            StartCoroutine(DespawnWhenDone());
        }

        private IEnumerator DespawnWhenDone()
        {
            while (m_particles.Any(p => p.IsAlive()))
            {
                yield return null;
            }
            this.Despawn();
        }
    }
}
