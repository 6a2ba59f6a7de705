// Stand-in for UnityEngine.Rigidbody2D: a body moved by Physics2D's fixed step; its position is the transform's.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }

    public class Rigidbody2D : Component
    {
        static Rigidbody2D()
        {
            Physics2D.Hook();
        }

        public Vector2 velocity { get; set; }
        [field: SerializeField]
        public float mass { get; set; } = 1f;
        [field: SerializeField]
        public float drag { get; set; }
        /// <summary>
        /// No torque or angular velocity exists here, so this value is only stored and bodies never
        /// turn from contacts.
        /// </summary>
        [field: SerializeField]
        public float angularDrag { get; set; } = 0.05f;
        [field: SerializeField]
        public float gravityScale { get; set; } = 1f;
        [field: SerializeField]
        public bool simulated { get; set; } = true;
        [field: SerializeField]
        public bool isKinematic { get; set; }
        [field: SerializeField]
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        /// <summary>
        /// The transform turns at once here; Unity applies MoveRotation at the next physics step.
        /// </summary>
        public void MoveRotation(float angle)
        {
            rotation = angle;
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            float scale = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            velocity = velocity + force * (scale / mass);
        }

        internal void Integrate(float dt)
        {
            velocity = (velocity + Physics2D.gravity * (gravityScale * dt)) * (1f / (1f + dt * drag));
        }
    }
}
