/*
 * Popup that sells one booster for coins during play. Init stores the item type, clears the buy
 * callback and fills the view from the InGame sale entry. The buy click checks the player's coin
 * count again before charging. Callers must call Init first and subscribe to m_onBuyCompleteEvent
 * after it. The popup's In and Out animation starts show and hide the top bar.
 */
using SolneDex.Bubble.Data;
using SolneDex.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIBuyBoosterPopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_descText;
        [SerializeField]
        private Image m_image;

        [SerializeField]
        private Button m_buyButton;
        [SerializeField]
        private TextMeshProUGUI m_coinText;

        private UIPopup m_popup;

        public GameItem.Type m_itemType { get; private set; }

        /// <summary>
        /// Invoked once per successful purchase with this popup as argument. Init and OnHideBySelf
        /// both clear it.
        /// </summary>
        public Action<UIBuyBoosterPopup> m_onBuyCompleteEvent;

        public bool m_isBuyComplete { get; private set; }

        private void Awake()
        {
            m_popup = GetComponent<UIPopup>();
         
            m_popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.In).m_onAnimtionStartEvent.AddListener(OnInAnimationStart);
            m_popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.Out).m_onAnimtionStartEvent.AddListener(OnOutAnimationStart);
        }

        private void Start()
        {
            m_buyButton.onClick.AddListener(OnBuyButtonClick);
            
        }

        private void OnBuyButtonClick()
        {
            // check buy
            SaleItemInfo.Item saleItem = Singleton<ResourceManager>.Instance.m_saleItemInfo.GetItemByGameItemType(m_itemType,SaleItemInfo.SaleAt.InGame);
            int price = saleItem.m_coin;
            // The price is checked again at click time because coins may have changed since the
            // view was filled. For example, a price of 50 with 40 coins only refreshes the view,
            // which also disables the button.
            if (price > Singleton<Player>.Instance.m_inventory.GetItemCount(GameItem.Type.Coin))
            {
                // no enough money ,update ui
                UpdateUI();
                return;
            }

            // Coins are taken before the item is added and before the callback runs, so a
            // subscriber sees the updated inventory. With 60 coins and a price of 50, 10 remain.
            Singleton<Player>.Instance.m_inventory.ConsumeItem(GameItem.Type.Coin, price);
            Singleton<Player>.Instance.m_inventory.AddItem(m_itemType, 1);
            if(m_onBuyCompleteEvent != null)
            {
                m_onBuyCompleteEvent(this);
            }
            Singleton<UIManager>.Instance.HidePopup(GetComponent<UIPopup>());
        }

        private void OnHideByButton(InOut.UIButton button)
        {
            OnHideBySelf();
        }

        private void OnHideBySelf()
        {
            m_onBuyCompleteEvent = null;
        }

        public void Init(GameItem.Type type)
        {
            m_itemType = type;
            m_onBuyCompleteEvent = null;
            m_isBuyComplete = false;
            UpdateUI();
        }

        void UpdateUI()
        {
            SaleItemInfo.Item saleItem = Singleton<ResourceManager>.Instance.m_saleItemInfo.GetItemByGameItemType(m_itemType,SaleItemInfo.SaleAt.InGame);
            m_descText.text = saleItem.m_desc;
            m_image.sprite = saleItem.m_icon;
            int price = saleItem.m_coin;
            m_coinText.text = price.ToString();
            // The button is enabled only when the coin count covers the price; an equal amount
            // counts as enough.
            m_buyButton.interactable = price <= Singleton<Player>.Instance.m_inventory.GetItemCount(GameItem.Type.Coin);
        }

        void OnInAnimationStart(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            var topBar = this.FindObjectOfTypeInCache<UITopBar>();
            topBar.Show(instant);
        }

        void OnOutAnimationStart(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            var topBar = this.FindObjectOfTypeInCache<UITopBar>();
            topBar.Hide(instant);
        }
    }
}
