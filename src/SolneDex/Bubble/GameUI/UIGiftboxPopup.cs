/*
 * Runs the pre-game popup for one level. Init resets the state for each showing and starts
 * UpdateUI, which loads the level's shop prop items. Giftbox setup needs both those items and the
 * finished In animation, so whichever of UpdateUI and OnInAnimationComplete comes second runs it
 * once, guarded by m_handledInitedGiftbox. A giftbox click plays the open animation, reveals the
 * award props and locks the play button for 1.5 seconds. The play click turns the shown award
 * items into boosters or inventory items, raises m_onPlayButtonClickEvent, then hides the top bar
 * and the popup.
 */
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using SolneDex.UI;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIGiftboxPopup : MonoBehaviour
    {
        [SerializeField]
        private UIGiftboxAnimControler m_giftboxAnimCtr;
        [SerializeField]
        private UIStartGame_AwardProp m_awardProp;
        [SerializeField]
        private Button m_startGameBtn;

        private UIPopup m_popup;

        /// <summary>
        /// Stays null until UpdateUI finds items for the level. It decides whether the giftbox
        /// offers props, and it is what the open animation displays.
        /// </summary>
        private GameItem.Type[] m_shopProps;
        private int m_StartTotalCoin;
        private bool m_handledInitedGiftbox;
        private bool m_showAnimCompleted;
        private bool m_isLoadedRes;
        private bool m_isDelayToGame;

        private void Awake()
        {
            m_popup = GetComponent<UIPopup>();
            m_popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
         
            m_shopProps = null;
            m_giftboxAnimCtr.m_onGiftboxClickedEvent += OnGiftboxClicked;

            m_startGameBtn.onClick.AddListener(OnPlayButtonClick);
        }

        public event Action m_onPlayButtonClickEvent;

        public GamPlaySettings m_gamePlaySettings { get; private set; }

        public void Init(int levelName)
        {
            // Every Init drops the play subscribers, so callers subscribe after calling it.
            m_onPlayButtonClickEvent = null;
            m_handledInitedGiftbox = false;
            m_showAnimCompleted = false;
            m_isLoadedRes = false;
            m_StartTotalCoin = Singleton<Player>.Instance.m_inventory.GetItemCount(GameItem.Type.Coin);
            m_awardProp.Init();
            m_gamePlaySettings = new GamPlaySettings();
            m_gamePlaySettings.m_levelName = levelName;
            m_giftboxAnimCtr.gameObject.SetActive(false);

            // UpdateUI never yields before its work, so it runs to the end inside this call.
            StartCoroutine(UpdateUI());
        }

        public void CollectPreGameBooster()
        {
            // A non-empty booster list means items were already collected for this settings
            // object, so a repeat call adds nothing.
            if (m_gamePlaySettings.m_preGameBooster.Count > 0)
                return;

            for (int i = 0; i < m_awardProp.m_propItems.Length; ++i)
            {
                UIStartGame_Item item = m_awardProp.m_propItems[i];
                if (!item.gameObject.activeSelf || item.m_itemType == GameItem.Type.None)
                    continue;

                SaleItemInfo.Item saleItem = Singleton<ResourceManager>.Instance.m_saleItemInfo.GetItemByGameItemType(item.m_itemType,SaleItemInfo.SaleAt.PreGame);
                if (saleItem == null)
                    continue;

                // An entry with no linked game item counts as a pre-game booster. A linked one
                // counts only if its m_isPreBooster flag is set.
                bool hasInfo = true;
                if (saleItem.m_name != GameItemInfo.Type.None)

                {
                    GameItemInfo.Item gameItem = Singleton<ResourceManager>.Instance.m_gameItemInfo.GetItemInfo(saleItem.m_name);
                    hasInfo = gameItem.m_isPreBooster;
                }
                // Example: a linked item whose flag is off goes straight into the inventory with a
                // count of 1, while Award8 always joins the booster list.
                if (!hasInfo && item.m_itemType != GameItem.Type.Award8)
                {// 通用award或者温热没有对应的游戏内道具通过 Saleinfo 配置
                    Singleton<Player>.Instance.m_inventory.AddItem(item.m_itemType, 1);
                }
                else
                {
                    m_gamePlaySettings.m_preGameBooster.Add(saleItem);
                }
            }
        }

        private void OnPlayButtonClick()
        {
            // The button stays disabled until OnDisable enables it again, which blocks a second
            // play click.
            m_startGameBtn.interactable = false;

            CollectPreGameBooster();
            bool noad = Singleton<Player>.Instance.IsNoAdMode();
            // A banner is requested only outside the game scene and only for players who are not
            // in no-ad mode.
            if (GamePlayScene.Instance == null && !noad)
            {
                Singleton<AdvertisementManager>.Instance.ShowBanner();
            }

            if (m_onPlayButtonClickEvent != null)
            {
                // The event is raised before OnHideBySelf clears it.
                m_onPlayButtonClickEvent();
            }
            OnHideBySelf();
            UIManager.Instance.HidePopup(m_popup);
        }

        private void OnHideByButton(InOut.UIButton button)
        {
            OnHideBySelf();
        }

        private void OnHideBySelf()
        {
            UITopBar topBar = this.FindObjectOfTypeInCache<UITopBar>();
            topBar.Hide(true);
            m_onPlayButtonClickEvent = null;
        }

        private void OnInAnimationComplete(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            // If the level items are already loaded, the finished In animation triggers giftbox
            // setup here; otherwise UpdateUI does it later.
            if (m_isLoadedRes && !m_handledInitedGiftbox)
            {
                UpdateGiftboxBtnAvailabled();
                m_handledInitedGiftbox = true;
            }
            m_showAnimCompleted = true;
        }

        public void OnGiftboxClicked()
        {
            m_giftboxAnimCtr.PlayOpenAnim(() =>
            {
                m_awardProp.gameObject.SetActive(true);
                m_awardProp.ShowPropAnim(null, m_shopProps);
            });
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_2);
            Singleton<GameAnalyticsManager>.Instance.OnEvent(GameAnalyticsManager.EventName.event_start_game_open_giftbox);
            // The flag keeps repeated clicks from stacking delay coroutines.
            if(m_isDelayToGame == false)
            {
                StartCoroutine(DelaySomeTimeToStartGame());
            }
        }

        private void OnDisable()
        {
            // Resetting here gives the next showing hidden award props, a usable play button and a
            // cleared delay flag.
            m_awardProp.gameObject.SetActive(false);
            m_startGameBtn.interactable = true;
            m_isDelayToGame = false;
        }

        private void UpdateGiftboxBtnAvailabled()
        {
            bool noad = Singleton<Player>.Instance.IsNoAdMode();
            var advertisementManager = Singleton<AdvertisementManager>.Instance;
            bool available = advertisementManager.IsGiftboxAvailabled() && !noad;
            bool hasProps = available && m_shopProps != null && m_shopProps.Length > 0;
            // Example: for a no-ad player, available is false, so hasProps and isFirstTime are
            // both false and the giftbox is set up with no props.
            bool isFirstTime = hasProps  && Singleton<Player>.Instance.IsFirstOpenGiftbox();

            m_giftboxAnimCtr.PlayInitAnim(!hasProps, isFirstTime);
            if (isFirstTime)
            {
                Singleton<Player>.Instance.MarkFirstOpenedGiftbox();
            }
          
        }

        private IEnumerator UpdateUI()
        {
            if (m_gamePlaySettings == null)
                yield break;

            var topBar = this.FindObjectOfTypeInCache<UITopBar>();
            topBar.Show(true);
			
            LevelItemFullDefinition levelDef = Singleton<LevelManager>.Instance.LoadLevel(m_gamePlaySettings.m_levelName);
            var items = levelDef.m_gameItems;
            // On a level with no items, the warning is logged and m_isLoadedRes stays false, so
            // giftbox setup never runs for this Init.
            if (items == null || items.Length == 0)
            {
                Debug.LogWarningFormat("update ui fail,the level {0} unset shop prop items."
                    , m_gamePlaySettings.m_levelName);
                yield break;
            }
            m_shopProps = items;
            m_isLoadedRes = true;
            if (m_showAnimCompleted && !m_handledInitedGiftbox)
            {
                UpdateGiftboxBtnAvailabled();
                m_handledInitedGiftbox = true;
            }
        }
        
        private IEnumerator DelaySomeTimeToStartGame()
        {
            m_isDelayToGame = true;

			m_startGameBtn.interactable = false;
            // WaitForSeconds uses scaled time, so a zero timeScale keeps the button locked.
            yield return new WaitForSeconds(1.5f);
            m_startGameBtn.interactable = true;
            m_isDelayToGame = false;
        }
    }
}
