using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>A pooled particle effect.</summary>
    public class ParticleEntity : EntityBase
    {
        public ParticleSystem[] m_particles;
    }
}
