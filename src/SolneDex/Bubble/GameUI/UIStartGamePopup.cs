/*
 * Init resets the popup for a level: it makes a fresh GamPlaySettings and shows only the booster
 * slots that are sold pre-game and unlocked, all unticked. Play sets m_isPlayButtonClick, raises
 * m_onPlayButtonClickEvent with the popup, then hides the popup through UIManager.
 * CollectPreGameBooster, called from a Play handler, pays for each ticked slot and fills
 * m_gamePlaySettings.m_preGameBooster.
 */
using System;
using SolneDex.Bubble.Data;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// The popup before a level: the player ticks the pre-game boosters to take, and Play starts.
    /// A ticked booster is taken from the inventory, or else bought with coins when Play's
    /// handler collects them.
    /// </summary>
    public class UIStartGamePopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_levelText;
        [SerializeField]
        private UIStartGame_Item[] m_boosterItems;
        [SerializeField]
        private Button m_playButton;

        public event Action<UIStartGamePopup> m_onPlayButtonClickEvent;

        public GamPlaySettings m_gamePlaySettings { get; private set; }

        public bool m_isPlayButtonClick { get; private set; }

        private void Awake()
        {
            m_playButton.onClick.AddListener(OnPlayButtonClick);
        }

        /// <summary>Handlers of an earlier opening are dropped, so subscribe after Init.</summary>
        public void Init(int levelName)
        {
            m_onPlayButtonClickEvent = null;
            m_isPlayButtonClick = false;
            m_gamePlaySettings = new GamPlaySettings();
            m_gamePlaySettings.m_levelName = levelName;
            m_levelText.text = "Level " + levelName;
            ResourceManager resources = Singleton<ResourceManager>.Instance;
            foreach (UIStartGame_Item item in m_boosterItems)
            {
                SaleItemInfo.Item sale = resources.m_saleItemInfo.GetItemByGameItemType(item.m_itemType, SaleItemInfo.SaleAt.PreGame);
                GameItemInfo.Item info = resources.m_gameItemInfo.GetItemInfo(item.m_itemType);
                // An unlock level of 0 means no unlock is needed. An item missing from the game
                // item table stays hidden even when it is for sale.
                bool unlocked = info != null && (info.m_unlockLevel == 0 || Singleton<Player>.Instance.IsItemUnlocked(item.m_itemType));
                item.gameObject.SetActive(sale != null && unlocked);
                // Slots are reused from one opening to the next, so ticks left from the last
                // opening are cleared here.
                item.GetComponent<Toggle>().isOn = false;
                if (sale != null)
                {
                    item.m_nameText.text = sale.m_desc + " (" + sale.m_coin + ")";
                }
            }
        }

        /// <summary>Runs once per Init: a second call adds nothing and takes nothing.</summary>
        public void CollectPreGameBooster()
        {
            if (m_gamePlaySettings.m_preGameBooster.Count > 0)
            {
                return;
            }
            Inventory inventory = Singleton<Player>.Instance.m_inventory;
            foreach (UIStartGame_Item item in m_boosterItems)
            {
                // Hidden slots are skipped even when ticked. This also keeps sale non-null below,
                // because Init shows a slot only when its pre-game sale entry exists.
                if (!item.gameObject.activeSelf || !item.GetComponent<Toggle>().isOn)
                {
                    continue;
                }
                SaleItemInfo.Item sale = Singleton<ResourceManager>.Instance.m_saleItemInfo.GetItemByGameItemType(item.m_itemType, SaleItemInfo.SaleAt.PreGame);
                // A held booster is used first, and coins are taken only when none is held; if
                // both fail, the booster is left out. Example: 0 held, 300 coins, price 200, so
                // coins drop to 100 and the booster is added.
                if (inventory.ConsumeItem(item.m_itemType, 1) || inventory.ConsumeItem(GameItem.Type.Coin, sale.m_coin))
                {
                    m_gamePlaySettings.m_preGameBooster.Add(sale);
                }
            }
        }

        private void OnPlayButtonClick()
        {
            // This is set before the handlers run, so they, and any check made after the popup
            // closes, can tell that Play closed it.
            m_isPlayButtonClick = true;
            if (m_onPlayButtonClickEvent != null)
            {
                m_onPlayButtonClickEvent(this);
            }
            // The popup hides whether or not anyone handled the click.
            UIManager.Instance.HidePopup(GetComponent<UIPopup>());
        }
    }
}
