// Stand-in for UnityEngine.UI's Button and Toggle; a host clicks a button with onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [field: SerializeField]
        public bool interactable { get; set; } = true;
    }

    public class Toggle : MonoBehaviour
    {
        [field: SerializeField]
        public bool isOn { get; set; }
    }
}
