// Stand-in for UnityEngine's Animator and Animation: no curves; an Animation clip plays for a duration the host may set.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [field: SerializeField]
        public float speed { get; set; } = 1f;
    }

    public sealed class Animation : MonoBehaviour
    {
        public float duration = 1f;
        private float m_time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            m_time = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        private void Update()
        {
            if (isPlaying)
            {
                m_time += Time.deltaTime;
                isPlaying = m_time < duration;
            }
        }
    }
}
