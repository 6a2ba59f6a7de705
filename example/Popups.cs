// The UI as Unity loads it: the UI root kept across scenes (UI camera, canvas, top bar, UIManager) and each popup's prefab, built in code.
using System;
using System.Linq;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.GameUI.Win;
using SolneDex.Bubble.Widget;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Builds the UI in code: a root kept across scenes and a prefab for each popup type. AddUI
    /// makes the root once (camera, canvas, stretched container, top bar, manager) and then asks
    /// Prefab for one prefab per UIPopupNameType value. Prefab picks a case by type. Each case
    /// starts from Popup's shared base and adds its own labels, buttons, items and stars through
    /// Node, Label and Button. The chained Set calls put those children into fields of the popup's
    /// component by name. RegisterIcons and AddFreeVideoButton stand apart: one feeds item data,
    /// the other a scene's builder.
    /// </summary>
    public static class Popups
    {
        /// <summary>
        /// Places the UI root once; it survives scene loads, so a scene's builder calls this and gets the one there is.
        /// UIManager finds each popup's prefab in its m_popupPrefabs by the prefab's UIPopup.m_type.
        /// </summary>
        public static UIManager AddUI()
        {
            // A second scene's builder finds the root made by the first, because DontDestroyOnLoad
            // kept it alive.
            UIManager manager = Object.FindObjectOfType<UIManager>();
            if (manager != null)
            {
                // Returning here means the camera, canvas and prefabs are made only once, not once
                // per scene that calls this.
                return manager;
            }
            // The manager variable is set inside this builder and read again after it, at the
            // final return.
            EngineHost.Build(() =>
            {
                var root = new GameObject("UI");
                // This is what lets the FindObjectOfType check above find the root after a scene
                // load.
                Object.DontDestroyOnLoad(root);
                var camera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
                camera.transform.SetParent(root.transform, false);
                // The camera sits 100 units back along z, so the canvas at the root's origin lies
                // in front of it.
                camera.transform.localPosition = new Vector3(0f, 0f, -100f);
                // Half the view height: with 640 the camera sees 1280 units top to bottom, the
                // height of the scaler's 720 x 1280 reference resolution.
                camera.orthographicSize = 640f;
                var canvas = Node(root, "Canvas", typeof(Canvas), typeof(CanvasScaler));
                canvas.GetComponent<Canvas>().worldCamera = camera;
                canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(720f, 1280f);
                // Anchors from 0 to 1 with a zero sizeDelta make the container fill the canvas
                // exactly; popups are placed under it through m_UIContainerTr.
                var container = (RectTransform)Node(canvas, "Container").transform;
                container.anchorMin = Vector2.zero;
                container.anchorMax = Vector2.one;
                container.sizeDelta = Vector2.zero;
                var bar = Node(container.gameObject, "TopBar", typeof(UITopBar));
                var barPanel = Node(bar, "Bar", typeof(InOut.UIInOutAnimation));
                // The bar's panel starts hidden; m_animation is the component that holds it, and
                // the coin, life and world labels live inside it.
                barPanel.SetActive(false);
                bar.GetComponent<UITopBar>().Set("m_animation", barPanel.GetComponent<InOut.UIInOutAnimation>()).Set("m_coinText", Label(barPanel, "Coins"))
                    .Set("m_lifeText", Label(barPanel, "Lives")).Set("m_worldNameText", Label(barPanel, "World"));
                manager = root.AddComponent<UIManager>();
                manager.m_UICamera = camera;
                manager.m_UIContainerTr = container;
                // Every enum value must have a case in Prefab: a value without one reaches
                // Prefab's default and throws, which stops AddUI.
                foreach (UIPopupNameType type in Enum.GetValues(typeof(UIPopupNameType)))
                {
                    // Prefabs are added in the enum's declared order; the manager tells them apart
                    // by m_type, which Popup sets.
                    manager.m_popupPrefabs.Add(Prefab(type).GetComponent<UIPopup>());
                }
            });
            return manager;
        }

        /// <summary>The items' icons as Resources/Icons/ holds them (blank placeholders); registered before the item data loads.</summary>
        public static void RegisterIcons()
        {
            // One blank 64 x 64 texture per item type, named after the type, so GameItem.Type.None
            // gets one as well.
            foreach (GameItem.Type type in Enum.GetValues(typeof(GameItem.Type)))
            {
                var texture = new Texture2D(64, 64) { name = type.ToString() };
                // Registered under the key "Icons/" plus the type's name, for example
                // "Icons/AimingLine". The sprite covers the whole texture and is pivoted at its
                // centre.
                EngineHost.RegisterResource("Icons/" + type, Sprite.Create(texture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f)));
            }
        }

        /// <summary>The free video button (with its spinning glow) for a scene's UI; call it inside the scene's builder.</summary>
        public static UIFreeVideoAds AddFreeVideoButton(Transform parent)
        {
            var go = new GameObject("FreeVideoAds", typeof(RectTransform), typeof(UIFreeVideoAds));
            go.transform.SetParent(parent, false);
            var spin = Node(go, "Glow", typeof(SpinAnim)).GetComponent<SpinAnim>();
            // The button is made without the closing flag, so it gets no UIButton; it is wired
            // into m_freeVideoButton instead.
            return go.GetComponent<UIFreeVideoAds>().Set("m_freeVideoButton", Button(go, "FreeVideo")).Set("m_spinAnim", spin);
        }

        private static GameObject Prefab(UIPopupNameType type)
        {
            switch (type)
            {
                case UIPopupNameType.Paused:
                    var paused = Popup(type, "Paused", typeof(UIPausedPopup));
                    paused.GetComponent<UIPausedPopup>().Set("m_buttonQuit", Button(paused, "Quit")).Set("m_buttonRetry", Button(paused, "Retry"))
                        .Set("m_adContainer", Node(paused, "AdContainer", typeof(AdContainer)).transform);
                    // Resume goes into no field; its added UIButton is what acts on it.
                    Button(paused, "Resume", true);
                    return paused;
                case UIPopupNameType.StartGame:
                    var start = Popup(type, "Play the level with boosters", typeof(UIStartGamePopup));
                    // Four boosters, each an item with a Toggle. The slot's GameObject and its
                    // label both take the type's name, for example "Award8".
                    var boosters = new[] { GameItem.Type.Award8, GameItem.Type.Award10, GameItem.Type.AimingLine, GameItem.Type.DoubleCoins }
                        .Select(t => Item(start, t.ToString(), t, typeof(Toggle))).ToArray();
                    start.GetComponent<UIStartGamePopup>().Set("m_levelText", Label(start, "Level")).Set("m_boosterItems", boosters).Set("m_playButton", Button(start, "Play"));
                    Button(start, "Close", true);
                    return start;
                case UIPopupNameType.HintAwardCoin:
                    var reward = Popup(type, "You got coins", typeof(HintRewardCoinPopup));
                    reward.GetComponent<HintRewardCoinPopup>().Set("m_rewardCoinsTxt", Label(reward, "Coins"));
                    Button(reward, "OK", true);
                    return reward;
                case UIPopupNameType.FreeVideoSupplement:
                    var video = Popup(type, "Watch a video for more bubbles", typeof(UIFreeVideoPopup));
                    var bar = Node(video, "Countdown", typeof(UINormalProgressBar));
                    bar.GetComponent<UINormalProgressBar>().Set("m_fill", Node(bar, "Fill").transform).Set("m_valueText", Label(bar, "Seconds"));
                    // Set returns the popup component, so m_processBar is assigned straight onto
                    // it afterwards.
                    video.GetComponent<UIFreeVideoPopup>().Set("m_buttonFree", Button(video, "Free")).m_processBar = bar.GetComponent<UINormalProgressBar>();
                    Button(video, "Close", true);
                    return video;
                case UIPopupNameType.FacebookLogin:
                    var login = Popup(type, "Log in to keep your progress", typeof(UIFacebookLoginPopup));
                    login.GetComponent<UIFacebookLoginPopup>().Set("m_buttonCancel", Button(login, "Cancel")).Set("m_buttonLogin", Button(login, "Login"));
                    return login;
                case UIPopupNameType.UnlockItem:
                    var unlock = Popup(type, "New item unlocked", typeof(UIUnlockItemPopup));
                    unlock.GetComponent<UIUnlockItemPopup>().Set("m_nameText", Label(unlock, "Item")).Set("m_descText", Label(unlock, "Description"))
                        .Set("m_image", Node(unlock, "Icon", typeof(Image)).GetComponent<Image>());
                    Button(unlock, "OK", true);
                    return unlock;
                case UIPopupNameType.GiftboxProp:
                    var gift = Popup(type, "A gift for this level", typeof(UIGiftboxPopup));
                    // Turning back-key hiding off keeps this popup open when back is pressed;
                    // PreWin and Win do the same.
                    gift.GetComponent<UIPopup>().m_hideOnBackKey = false;
                    var box = Node(gift, "Giftbox", typeof(UIGiftboxAnimControler));
                    box.GetComponent<UIGiftboxAnimControler>().Set("m_giftButton", Button(box, "Gift")).Set("m_firstTimeHint", Label(box, "Hint", "Tap the gift!").gameObject);
                    var props = Node(gift, "Props", typeof(UIStartGame_AwardProp));
                    // A slot for each prop of the level that lists the most (levels 3 and 8: four).
                    props.GetComponent<UIStartGame_AwardProp>().m_propItems = Enumerable.Range(1, 4).Select(i => Item(props, "Prop" + i, GameItem.Type.None)).ToArray();
                    gift.GetComponent<UIGiftboxPopup>().Set("m_giftboxAnimCtr", box.GetComponent<UIGiftboxAnimControler>())
                        .Set("m_awardProp", props.GetComponent<UIStartGame_AwardProp>()).Set("m_startGameBtn", Button(gift, "Start"));
                    return gift;
                case UIPopupNameType.PreWin:
                    var preWin = Popup(type, "Level complete!", typeof(UIWinPreviewPopup));
                    // A delay of one second, given only here; PreWin also gets no buttons.
                    preWin.GetComponent<UIPopup>().m_autoHideDelay = 1f;
                    preWin.GetComponent<UIPopup>().m_hideOnBackKey = false;
                    return preWin;
                case UIPopupNameType.Win:
                    var win = Popup(type, "You win!", typeof(UIWinPopup));
                    win.GetComponent<UIPopup>().m_hideOnBackKey = false;
                    // The win popup carries two alternative panels. Only this one holds an
                    // AdContainer, and each has its own score text, Next button and star row.
                    var nativeWin = Node(win, "NativeAdsPanel", typeof(UIWinNativeAdsPanel));
                    Node(nativeWin, "AdContainer", typeof(AdContainer));
                    nativeWin.GetComponent<UIWinNativeAdsPanel>().Set("m_scoreText", Label(nativeWin, "Score")).Set("m_buttonNext", Button(nativeWin, "Next"))
                        .Set("m_starAnimation", Stars(nativeWin));
                    var plainWin = Node(win, "Panel", typeof(UIWinNoneNativeAdsPanel));
                    plainWin.GetComponent<UIWinNoneNativeAdsPanel>().Set("m_levelNameText", Label(plainWin, "Level")).Set("m_scoreText", Label(plainWin, "Score"))
                        .Set("m_bestScoreText", Label(plainWin, "Best")).Set("m_buttonNext", Button(plainWin, "Next")).Set("m_starAnimation", Stars(plainWin));
                    win.GetComponent<UIWinPopup>().Set("m_winNativeAdsPanel", nativeWin.GetComponent<UIWinNativeAdsPanel>())
                        .Set("m_winNoneNativeAdsPanel", plainWin.GetComponent<UIWinNoneNativeAdsPanel>());
                    return win;
                case UIPopupNameType.Lose:
                    var lose = Popup(type, "Out of bubbles", typeof(UILosePopup));
                    // Both lose panels use the same panel type and the same fields; the native one
                    // differs only by the AdContainer added next.
                    var nativeLose = LosePanel(lose, "NativeAdsPanel");
                    Node(nativeLose.gameObject, "AdContainer", typeof(AdContainer));
                    lose.GetComponent<UILosePopup>().Set("m_nativeAdsPanel", nativeLose).Set("m_noneNativeAdsPanel", LosePanel(lose, "Panel"));
                    return lose;
                case UIPopupNameType.HaveFun:
                    var fun = Popup(type, "Having fun? Rate the game", typeof(UIRatePopup));
                    fun.GetComponent<UIRatePopup>().Set("m_buttonRate", Button(fun, "Rate"));
                    Button(fun, "Later", true);
                    return fun;
                case UIPopupNameType.RateSupplement:
                    var rate = Popup(type, "Rate the game for more bubbles", typeof(UIRateSupplementPopup));
                    rate.GetComponent<UIRateSupplementPopup>().Set("m_buttonRate", Button(rate, "Rate"));
                    Button(rate, "Later", true);
                    return rate;
                case UIPopupNameType.TaskHint:
                    // No extra component is passed, so this popup has only the base three from
                    // Popup plus its OK button.
                    var hint = Popup(type, "Reach the level's target to win");
                    Button(hint, "OK", true);
                    return hint;
                case UIPopupNameType.BuyBooster:
                    var buy = Popup(type, "Buy", typeof(UIBuyBoosterPopup));
                    buy.GetComponent<UIBuyBoosterPopup>().Set("m_descText", Label(buy, "Description")).Set("m_image", Node(buy, "Icon", typeof(Image)).GetComponent<Image>())
                        .Set("m_buyButton", Button(buy, "Buy")).Set("m_coinText", Label(buy, "Price"));
                    Button(buy, "Close", true);
                    return buy;
                default:
                    // Reached by any UIPopupNameType value with no case above. Because AddUI loops
                    // over all values, such a value makes AddUI throw.
                    throw new ArgumentException("No prefab for " + type);
            }
        }

        // A popup prefab: its UIPopup and in/out animation, its title, and its own component.
        private static GameObject Popup(UIPopupNameType type, string title, params Type[] components)
        {
            // The prefab is named after the enum value, for example "Paused". The base components
            // come first, then the caller's, and Popup reads the base ones back right away.
            var go = EngineHost.Prefab(type.ToString(), new[] { typeof(RectTransform), typeof(UIPopup), typeof(InOut.UIInOutAnimation) }.Concat(components).ToArray());
            var popup = go.GetComponent<UIPopup>();
            popup.m_type = type;
            popup.m_mainAnimation = go.GetComponent<InOut.UIInOutAnimation>();
            // Its full-screen blocker (an image behind its content): it takes the clicks that miss the popup's buttons, so nothing beneath is reached.
            Node(go, "Blocker", typeof(Image));
            // Made after the blocker, so the title is a later sibling and draws over it; the
            // content each case adds afterwards also draws over both.
            Label(go, "Title", title);
            return go;
        }

        private static UILoseNativeAdsPanel LosePanel(GameObject popup, string name)
        {
            var panel = Node(popup, name, typeof(UILoseNativeAdsPanel));
            // Menu is built as a closing button with UIButton, while Retry is not; both are still
            // wired into fields.
            return panel.GetComponent<UILoseNativeAdsPanel>().Set("m_levelNameText", Label(panel, "Level")).Set("m_scoreText", Label(panel, "Score"))
                .Set("m_coinRewardText", Label(panel, "Coins")).Set("m_buttonRetry", Button(panel, "Retry")).Set("m_buttonMenu", Button(panel, "Menu", true));
        }

        private static UIWinStarAnimation Stars(GameObject panel)
        {
            var stars = Node(panel, "Stars", typeof(UIWinStarAnimation));
            // Three stars, each an Image with a GoldStar image child and a Sparkle particle
            // system, wired into one UIWinStarInfo.
            stars.GetComponent<UIWinStarAnimation>().m_starInfo = Enumerable.Range(1, 3).Select(i =>
            {
                var star = Node(stars, "Star" + i, typeof(Image), typeof(UIWinStarInfo)).GetComponent<UIWinStarInfo>();
                star.m_starImage = star.GetComponent<Image>();
                star.m_goldStarImage = Node(star.gameObject, "GoldStar", typeof(Image)).GetComponent<Image>();
                star.m_particle = Node(star.gameObject, "Sparkle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                // All three stars get the same sound.
                star.m_sfxSound = SfxSoundType.Sfx_Generic_Button_2;
                return star;
            }).ToArray();
            return stars.GetComponent<UIWinStarAnimation>();
        }

        private static UIStartGame_Item Item(GameObject parent, string name, GameItem.Type type, params Type[] components)
        {
            // UIStartGame_Item is listed first, so it always exists whatever the caller passes,
            // for example Toggle for the booster slots.
            var go = Node(parent, name, new[] { typeof(UIStartGame_Item) }.Concat(components).ToArray());
            var item = go.GetComponent<UIStartGame_Item>();
            item.m_itemType = type;
            // The label is a child that shares the slot's name. Its text starts empty, since
            // Label's default text is "".
            item.m_nameText = Label(go, name);
            return item;
        }

        internal static GameObject Node(GameObject parent, string name, params Type[] components)
        {
            // RectTransform is prepended, so each node is a UI rect even when the caller passes no
            // components.
            var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            // Passing false keeps the new object's local position, rotation and scale instead of
            // preserving its world placement under the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        internal static TextMeshProUGUI Label(GameObject parent, string name, string text = "")
        {
            var label = Node(parent, name, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        // A button named as a person would click it, with that label; a closing one also has UIButton.
        internal static Button Button(GameObject parent, string name, bool closes = false)
        {
            var button = Node(parent, name, typeof(Button)).GetComponent<Button>();
            // Each button's child label is called "Label", and its text is the button's own name,
            // for example "Quit".
            Label(button.gameObject, "Label", name);
            if (closes)
            {
                // Only closing buttons get UIButton; the others are left to be handled through the
                // fields they are wired into.
                button.gameObject.AddComponent<InOut.UIButton>();
            }
            return button;
        }
    }
}
