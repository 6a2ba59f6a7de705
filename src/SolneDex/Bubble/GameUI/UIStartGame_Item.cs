using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>One item slot of the start popups: the item it holds and its label.</summary>
    public class UIStartGame_Item : MonoBehaviour
    {
        public GameItem.Type m_itemType;
        public TextMeshProUGUI m_nameText;

        public void SetItem(GameItem.Type type, string text)
        {
            m_itemType = type;
            m_nameText.text = text;
        }
    }
}
