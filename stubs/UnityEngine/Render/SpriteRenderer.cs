// Stand-in for UnityEngine's SpriteRenderer and Canvas: what is drawn and where, held as data.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }

        [field: SerializeField]
        public Color color { get; set; } = Color.white;

        [field: SerializeField]
        public bool enabled { get; set; } = true;

        [field: SerializeField]
        public int sortingOrder { get; set; }

        public Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = sprite.bounds;
                var world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                world.Encapsulate(new Bounds(transform.TransformPoint(local.max), Vector3.zero));
                world.Encapsulate(new Bounds(transform.TransformPoint(new Vector3(local.min.x, local.max.y, 0f)), Vector3.zero));
                world.Encapsulate(new Bounds(transform.TransformPoint(new Vector3(local.max.x, local.min.y, 0f)), Vector3.zero));
                return world;
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        [field: SerializeField]
        public Camera worldCamera { get; set; }

        [field: SerializeField]
        public string sortingLayerName { get; set; } = "Default";
    }
}
