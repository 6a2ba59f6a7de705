// Stand-in for UnityEngine.ParticleSystem: no particles, only whether a system is alive: for its duration after Play, or until stopped when looping.
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        public bool loop;
        private bool m_playing;
        private float m_time;

        [field: SerializeField]
        public float startSize { get; set; } = 1f;

        // Unity's default playOnAwake: the system starts whenever its object becomes active.
        private void OnEnable()
        {
            m_playing = true;
            m_time = 0f;
        }

        private void Update()
        {
            if (m_playing)
            {
                m_time += Time.deltaTime;
                m_playing = loop || m_time < duration;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren).Where(s => !s.m_playing))
            {
                system.m_playing = true;
                system.m_time = 0f;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system.m_playing = false;
            }
        }

        // Stopping already ends a system here, since no particles outlive it, so there is nothing left to clear.
        public void Clear(bool withChildren = true)
        {
        }

        public bool IsAlive(bool withChildren = true)
        {
            return Systems(withChildren).Any(s => s.m_playing);
        }
    }
}
