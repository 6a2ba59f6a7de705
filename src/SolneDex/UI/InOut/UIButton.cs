using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.UI
{
    public static partial class InOut
    {
        /// <summary>A button that closes the popup it is in (Close, OK, Later, Menu).</summary>
        public class UIButton : MonoBehaviour
        {
            private void Awake()
            {
                GetComponent<Button>().onClick.AddListener(OnClick);
            }

            private void OnClick()
            {
                UIManager.Instance.HidePopup(GetComponentInParent<UIPopup>());
            }
        }
    }
}
