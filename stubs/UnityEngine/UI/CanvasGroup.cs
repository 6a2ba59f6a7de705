// Stand-in for UnityEngine.CanvasGroup: the group's alpha and raycast blocking, held as data.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField]
        public float alpha { get; set; } = 1f;

        [field: SerializeField]
        public bool blocksRaycasts { get; set; } = true;
    }
}
