/*
 * Fills the unlock popup for one item from the sale table. It takes the description and icon from
 * the in-game sale entry when there is one, and otherwise from the pre-game entry.
 */
using SolneDex.Bubble.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>Tells the player an item is now unlocked: its name, description and icon (OK closes the popup).</summary>
    public class UIUnlockItemPopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_nameText;
        [SerializeField]
        private TextMeshProUGUI m_descText;
        [SerializeField]
        private Image m_image;

        public void SetItemType(GameItem.Type type)
        {
            SaleItemInfo info = Singleton<ResourceManager>.Instance.m_saleItemInfo;
            SaleItemInfo.Item sale = info.GetItemByGameItemType(type, SaleItemInfo.SaleAt.InGame) ?? info.GetItemByGameItemType(type, SaleItemInfo.SaleAt.PreGame);
            // The name shown is the enum name itself. With no sale entry at either shop, the
            // description is empty and the image gets no sprite.
            m_nameText.text = type.ToString();
            m_descText.text = sale != null ? sale.m_desc : string.Empty;
            m_image.sprite = sale != null ? sale.m_icon : null;
        }
    }
}
