using System;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Play.Event;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The bar of boosters the player can use in play, hidden while the level starts. Each button is
    /// named after its GameItem.Type and labelled with the count held; a click uses one (raising
    /// GameEvent.m_onPlayerClickBoosterItem), or offers to buy one when none is held.
    /// </summary>
    public class BoosterBarManager : MonoBehaviour
    {
        public GameObject m_barRoot;
        public Button[] m_boosterButtons;

        private void Start()
        {
            CurrentEventManager.Subscribe<OnComsumeInventoryItemEvent>(OnConsumeItem);
            foreach (var button in m_boosterButtons)
            {
                var item = ItemOf(button);
                button.onClick.AddListener(() => OnBoosterClick(item));
            }
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnComsumeInventoryItemEvent>(OnConsumeItem);
        }

        public void InitALlBoosterBar()
        {
            m_barRoot.SetActive(false);
            UpdateCounts();
        }

        public void ShowAllBoosterBar()
        {
            m_barRoot.SetActive(true);
        }

        private void OnBoosterClick(GameItem.Type item)
        {
            if (Player.Instance.m_inventory.GetItemCount(item) > 0)
            {
                GameEvent.OnPlayerClickBoosterItem(item, BubbleType.Type.None, false);
                return;
            }
            var popup = UIManager.Instance.ShowPopup(UIPopupNameType.BuyBooster).GetComponent<UIBuyBoosterPopup>();
            popup.Init(item);
            popup.m_onBuyCompleteEvent += bought => UpdateCounts();
        }

        private void OnConsumeItem(OnComsumeInventoryItemEvent e)
        {
            Player.Instance.m_inventory.ConsumeItem(e.itemType, 1);
            UpdateCounts();
        }

        private void UpdateCounts()
        {
            foreach (var button in m_boosterButtons)
            {
                button.GetComponentInChildren<TMP_Text>(true).text = Player.Instance.m_inventory.GetItemCount(ItemOf(button)).ToString();
            }
        }

        private static GameItem.Type ItemOf(Button button)
        {
            return (GameItem.Type)Enum.Parse(typeof(GameItem.Type), button.name);
        }
    }
}
