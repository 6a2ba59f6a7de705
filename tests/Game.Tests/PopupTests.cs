/*
 * Opens single popups on a UI built by Popups.AddUI and checks their text, buttons, events,
 * inventory changes and the SDK calls they make. Open shows a popup and runs an optional setup on
 * its component before any frame runs. It then plays half a second so the in-animation finishes
 * and clicks reach the popup. SdkCalls turns the recorded AndroidJavaClass calls into Method(args)
 * strings and clears the record, so each read sees only calls made since the one before. Several
 * tests open a popup twice to check that its events fire once rather than once per opening.
 */
using System.Linq;
using Example;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.GameUI;
using SolneDex.UI;
using UnityEngine;
using Xunit;
using Type = SolneDex.Bubble.GameItem.Type;

namespace Game.Tests
{
    public class PopupTests : TestWorld
    {
        /// <summary>
        /// Built fresh by the constructor for each test; every popup in the test is shown on it.
        /// </summary>
        private readonly UIManager m_ui;

        public PopupTests()
        {
            AndroidJavaClass.Answers.Clear();
            m_ui = Popups.AddUI();
        }

        private static Inventory Inventory
        {
            get { return Singleton<Player>.Instance.m_inventory; }
        }

        // Opens the popup as the logic does and lets its in-animation play.
        private T Open<T>(UIPopupNameType type, System.Action<T> init = null)
        {
            // The setup runs right after ShowPopup and before RunFor, so handlers are attached
            // before the in-animation or any timer starts.
            T popup = m_ui.ShowPopup(type).GetComponent<T>();
            init?.Invoke(popup);
            EngineHost.RunFor(0.5f);
            return popup;
        }

        private static string[] SdkCalls()
        {
            var calls = AndroidJavaClass.Calls.Select(c => c.Method + "(" + string.Join(",", c.Args) + ")").ToArray();
            // Clearing after each read keeps later reads to the calls of the next step alone.
            AndroidJavaClass.Calls.Clear();
            return calls;
        }

        [Fact]
        public void GiftboxOpensToTheLevelsPropsAndStartCollectsThePreGameBoosters()
        {
            AndroidJavaClass.Answers["isGiftboxAdsAvailabled"] = true;
            int started = 0;
            var popup = m_ui.ShowPopup(UIPopupNameType.GiftboxProp).GetComponent<UIGiftboxPopup>();
            popup.Init(3);
            popup.m_onPlayButtonClickEvent += () => started++;
            // The box is set up once both the level's items and the in-animation are done, and only once.
            EngineHost.Frame();
            // One frame isn't enough: the hint comes only after the in-animation.
            Assert.DoesNotContain("Hint", Commands.Show());
            EngineHost.RunFor(0.5f);
            Assert.Contains("Hint: Tap the gift!", Commands.Show());
            // Playing the in-animation again doesn't set the box up a second time.
            popup.GetComponent<UIPopup>().m_mainAnimation.Play(SolneDex.UI.InOut.UIAnimationType.In, true, null);
            Assert.Contains("Hint: Tap the gift!", Commands.Show());
            Commands.Run("click Gift");
            EngineHost.RunFor(1f);
            string shown = Commands.Show();
            Assert.Contains("Prop1: Award10", shown);
            Assert.Contains("Prop2: AimingLine", shown);
            Assert.Contains("Prop3: BombBubble", shown);
            Assert.Contains("Prop4: FireBubble", shown);
            // Start stays disabled just after the gift opens and becomes clickable after another
            // second.
            Assert.Equal("Start is disabled", Commands.Run("click Start"));
            EngineHost.RunFor(1f);
            Commands.Run("click Start");
            Assert.Equal(1, started);
            // Only Award10 and AimingLine go in as pre-game boosters; BombBubble and FireBubble go
            // to the inventory, one each.
            Assert.Equal(new[] { Type.Award10, Type.AimingLine }, popup.m_gamePlaySettings.m_preGameBooster.Select(b => b.m_name));
            Assert.Equal((1, 1), (Inventory.GetItemCount(Type.BombBubble), Inventory.GetItemCount(Type.FireBubble)));
            EngineHost.RunFor(0.5f);
            Assert.False(popup.gameObject.activeSelf);
            // Start closes the popup after its out-animation and clears the first-gift-box flag.
            Assert.False(Singleton<Player>.Instance.IsFirstOpenGiftbox());
        }

        [Fact]
        public void GiftboxWithoutGiftboxAdsCannotBeOpenedAndStartTakesNothing()
        {
            var popup = Open<UIGiftboxPopup>(UIPopupNameType.GiftboxProp, p => p.Init(1));
            // Without the gift-box ad answer the gift can't be opened, so Start collects nothing.
            Assert.Equal("Gift is disabled", Commands.Run("click Gift"));
            Commands.Run("click Start");
            Assert.Empty(popup.m_gamePlaySettings.m_preGameBooster);
        }

        [Fact]
        public void BuyBoosterShowsTheItemAndBuysItOnlyWithEnoughCoins()
        {
            // 100 coins against a price of 90: one buy leaves 10, too few for a second.
            Inventory.AddItem(Type.Coin, 100);
            int bought = 0;
            var popup = Open<UIBuyBoosterPopup>(UIPopupNameType.BuyBooster, p => { p.Init(Type.BombBubble); p.m_onBuyCompleteEvent += b => bought++; });
            string shown = Commands.Show();
            Assert.Contains("Description: A bomb that bursts the bubbles around where it lands", shown);
            Assert.Contains("Price: 90", shown);
            Assert.Contains("Coins: 100", shown);
            Assert.Equal("BombBubble", popup.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Commands.Run("click Buy");
            Assert.Equal(10, Inventory.GetItemCount(Type.Coin));
            Assert.Equal(1, Inventory.GetItemCount(Type.BombBubble));
            Assert.Equal(1, bought);
            EngineHost.RunFor(0.5f);
            Assert.DoesNotContain("[TopBar]", Commands.Show());

            Open<UIBuyBoosterPopup>(UIPopupNameType.BuyBooster, p => p.Init(Type.BombBubble));
            Assert.Equal("Buy is disabled", Commands.Run("click Buy"));
            // Calling the first popup's Buy listener directly, not through Commands, also leaves
            // coins and bombs unchanged.
            popup.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "Buy").onClick.Invoke();
            Assert.Equal(10, Inventory.GetItemCount(Type.Coin));
            Assert.Equal(1, Inventory.GetItemCount(Type.BombBubble));
        }

        [Fact]
        public void FreeVideoButtonStaysHiddenWithoutAVideoOrAfterTheDaysLast()
        {
            // Played twice today, the last six minutes ago: one more is left.
            Singleton<GameDataManager>.Instance.SetInt("lastPlayVideoCountInOneDay", 1);
            // Stored as local time in text; the button reads this back to decide whether the day's
            // count still applies.
            PlayerPrefs.SetString("lastPlayVideoDate", System.DateTime.Now.AddMinutes(-6).ToString());
            EngineHost.Build(() => Popups.AddFreeVideoButton(m_ui.m_UIContainerTr));
            EngineHost.Frame();
            // With no video available, the button isn't shown.
            Assert.DoesNotContain("FreeVideo", Commands.Show());
            AndroidJavaClass.Answers["getVideoAdAvailable"] = true;
            // The answer comes after the button is built; within 2.5 seconds the button shows and
            // can be clicked.
            EngineHost.RunFor(2.5f);
            Assert.Contains("You got coins", Commands.Run("click FreeVideo"));

            // A scene loaded again, six minutes on, goes on from the saved count.
            PlayerPrefs.SetString("lastPlayVideoDate", System.DateTime.Now.AddMinutes(-6).ToString());
            EngineHost.Build(() => Popups.AddFreeVideoButton(m_ui.m_UIContainerTr).name = "Second");
            EngineHost.Frame();
            // Built after the day's last video: the Second button has no Button child.
            Assert.False(GameObject.Find("Second").GetComponentsInChildren<UnityEngine.UI.Button>().Any());

            // On a later day the count starts again.
            PlayerPrefs.SetString("lastPlayVideoDate", System.DateTime.Now.AddDays(-1).ToString());
            EngineHost.Build(() => Popups.AddFreeVideoButton(m_ui.m_UIContainerTr).name = "Third");
            EngineHost.Frame();
            Assert.True(GameObject.Find("Third").GetComponentsInChildren<UnityEngine.UI.Button>().Any());
            // On the new day the stored count is reset to 0.
            Assert.Equal(0, Singleton<GameDataManager>.Instance.GetInt("lastPlayVideoCountInOneDay", -1));
        }

        [Fact]
        public void FreeVideoPopupCountsDownTenSecondsAndItsFreeButtonRaisesOneEventPerOpening()
        {
            int free = 0;
            var popup = Open<UIFreeVideoPopup>(UIPopupNameType.FreeVideoSupplement, p => p.m_onButtonFreeClickEvent += () => free++);
            // Half a second into the ten-second countdown, it shows 9.
            Assert.Contains("Seconds: 9", Commands.Show());
            EngineHost.RunFor(10f);
            // When the countdown ends, the popup closes itself.
            Assert.False(popup.gameObject.activeSelf);

            Open<UIFreeVideoPopup>(UIPopupNameType.FreeVideoSupplement, p => p.m_onButtonFreeClickEvent += () => free++);
            Commands.Run("click Free");
            // Handlers were added at both openings, yet one click raises the event once.
            Assert.Equal(1, free);
            EngineHost.RunFor(11f);
            // After Free the countdown no longer closes it: 11 seconds on, the popup is still
            // active.
            Assert.True(popup.gameObject.activeSelf);
        }

        [Fact]
        public void FacebookLoginCancelClosesAndLoginDisablesBothButtons()
        {
            var popup = Open<UIFacebookLoginPopup>(UIPopupNameType.FacebookLogin);
            // Clicking Login disables both buttons, as the click's result text shows.
            Assert.Contains("buttons: Cancel (disabled), Login (disabled)", Commands.Run("click Login"));
            Open<UIFacebookLoginPopup>(UIPopupNameType.FacebookLogin);
            Commands.Run("click Cancel");
            EngineHost.RunFor(0.5f);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void WinPreviewReportsItsInAnimationAndGoesThenTheWinPopupPlaysTheStarsAndNextClosesIt()
        {
            bool previewed = false;
            var preview = Open<UIWinPreviewPopup>(UIPopupNameType.PreWin, p => p.m_onInAnimCompleted += () => previewed = true);
            // m_onInAnimCompleted fires within Open's half second.
            Assert.True(previewed);
            EngineHost.RunFor(1.5f);
            // The preview closes itself within a further 1.5 seconds.
            Assert.False(preview.gameObject.activeSelf);

            // The win saved for level 1 gives the score of 4000 that the popup shows as both Score
            // and Best.
            Singleton<SolneDex.Bubble.Level.LevelManager>.Instance.UpdateLevelStatus(1, GameResultType.Win, 4000, 2);
            int closed = 0, animated = 0;
            // Shown and set up twice; the counts below show the completion and close events fire
            // once, not once per setup.
            for (int opening = 0; opening < 2; ++opening)
            {
                var win = m_ui.ShowPopup(UIPopupNameType.Win).GetComponent<UIWinPopup>();
                win.m_onClosedWithResultEvent += () => { closed++; m_ui.HidePopup(UIPopupNameType.Win); };
                win.m_onAllAnimCompleted += () => animated++;
                win.UpdateWith(false, 1, 50);
            }
            EngineHost.RunFor(0.8f);
            string shown = Commands.Show();
            Assert.Contains("Level: 1", shown);
            Assert.Contains("Score: 4000", shown);
            Assert.Contains("Best: 4000", shown);
            // A star sparkles when it has landed.
            Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
            EngineHost.RunFor(0.4f);
            // 0.4 seconds later a second star has landed and sparkles.
            Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Length);
            Assert.Equal(1, animated);
            Commands.Run("click Next");
            Assert.Equal(1, closed);
        }

        [Fact]
        public void WinWithNativeAdShowsTheAdPanelAndHidesTheAdWhenItGoes()
        {
            var win = Open<UIWinPopup>(UIPopupNameType.Win, p => p.UpdateWith(true, 1, 50));
            Assert.True(win.m_isNativeAdsMode);
            Assert.Contains("nativeAdShow(", string.Join(" ", SdkCalls()));
            m_ui.HidePopup(UIPopupNameType.Win);
            // Hiding the Win popup hides the native ad and brings the banner back, in that order.
            Assert.Equal(new[] { "nativeAdHide()", "showBanner()" }, SdkCalls());
        }

        [Fact]
        public void LosePanelWithNativeAdShowsLevelAndCoinsRetriesOnceAndShowsTheAdWhileOpen()
        {
            int retries = 0;
            for (int opening = 0; opening < 2; ++opening)
            {
                var lose = m_ui.ShowPopup(UIPopupNameType.Lose).GetComponent<UILosePopup>();
                lose.m_onButtonRetryClickEvent += () => retries++;
                lose.UpdateWith(true, 3, 40);
            }
            // The native ad doesn't show as the popup opens; it waits for the in-animation.
            Assert.DoesNotContain("nativeAdShow", string.Join(" ", SdkCalls()));
            EngineHost.RunFor(0.5f);
            Assert.Contains("nativeAdShow(", string.Join(" ", SdkCalls()));
            string shown = Commands.Show();
            Assert.Contains("Level: 3", shown);
            Assert.Contains("Coins: 40", shown);
            Commands.Run("click Retry");
            // Two setups, yet one Retry click raises the event once.
            Assert.Equal(1, retries);
            Commands.Run("click Menu");
            // Menu hides the native ad and brings the banner back.
            Assert.Equal(new[] { "nativeAdHide()", "showBanner()" }, SdkCalls());
        }

        [Fact]
        public void HintRewardPopupShowsTheCoinsAndHidesTheMenusIconAdWhileOpen()
        {
            // With the dev-ad switch on, the main menu shows an icon ad, which the popup hides
            // while it is open.
            AndroidJavaClass.Answers["getDevAdSwtich"] = true;
            EngineHost.LoadScene("MainMenu");
            Open<HintRewardCoinPopup>(UIPopupNameType.HintAwardCoin, p => p.UpdateUI(100));
            Assert.Contains("Coins: 100", Commands.Show());
            Assert.Contains("hideDevAds()", SdkCalls());
            Commands.Run("click OK");
            EngineHost.RunFor(0.5f);
            // After OK and the out-animation, the icon ad shows again at the same rectangle.
            Assert.Contains("showDevAds(312,592,96,96)", SdkCalls());
        }

        [Fact]
        public void AnOpenPopupsBlockerKeepsClicksFromWhatLiesBeneathUntilItHasGone()
        {
            EngineHost.RunFor(1f);
            Open<UIUnlockItemPopup>(UIPopupNameType.UnlockItem, p => p.SetItemType(Type.AimingLine));
            // While the popup is open, the click is refused, naming the popup whose blocker is on
            // top.
            Assert.StartsWith("no button Level 1 to click on the popup UnlockItem", Commands.Run("click Level 1"));
            Commands.Run("click OK");
            // Right after OK, during the out-animation, the blocker still takes the click.
            Assert.StartsWith("no button Level 1", Commands.Run("click Level 1"));
            EngineHost.RunFor(0.5f);
            Commands.Run("click Level 1");
            // Once the popup has gone, the same click reaches the level button and starts play.
            Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "GamePlay", 5f));
        }

        [Fact]
        public void AClickHandlersExceptionIsLoggedAndTheGameGoesOn()
        {
            var popup = Open<UIPopup>(UIPopupNameType.TaskHint);
            // Adds a second listener that throws.
            popup.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(() => throw new System.InvalidOperationException("handler failed"));
            Commands.Run("click OK");
            Assert.Equal("handler failed", Assert.Single(EngineHost.Exceptions).Message);
            // The exception is recorded by the host and logged as an error, and the popup still
            // closes after OK.
            Assert.Contains(Debug.Messages, m => m.StartsWith("Error: System.InvalidOperationException: handler failed"));
            EngineHost.RunFor(0.5f);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void SpinAnimTurnsForItsDurationAndReportsCompletionOnce()
        {
            var spin = new GameObject("Spin").AddComponent<SpinAnim>();
            // Runs for one second of engine time.
            spin.durationTime = 1f;
            int completed = 0;
            spin.OnCompleted = () => completed++;
            EngineHost.RunFor(0.5f);
            // 135 degrees a second.
            Assert.InRange(spin.transform.eulerAngles.z, 67.4f, 67.6f);
            Assert.Equal(0, completed);
            EngineHost.RunFor(0.6f);
            float stopped = spin.transform.eulerAngles.z;
            EngineHost.RunFor(1f);
            Assert.Equal(1, completed);
            // Past its duration the spin stops, the angle stays put and OnCompleted has run only
            // once.
            Assert.Equal(stopped, spin.transform.eulerAngles.z);
        }

        [Fact]
        public void BackKeyClosesTheTopPopupUnlessItMustBeAnswered()
        {
            // With no popup open, the back key isn't handled.
            Assert.False(m_ui.BackKeyPressed());
            var gift = m_ui.ShowPopup(UIPopupNameType.GiftboxProp);
            var paused = m_ui.ShowPopup(UIPopupNameType.Paused);
            Assert.True(m_ui.BackKeyPressed());
            // The first press closes Paused; the second is handled but leaves the gift box open,
            // since it must be answered.
            Assert.True(m_ui.BackKeyPressed());
            EngineHost.RunFor(0.5f);
            Assert.False(paused.gameObject.activeSelf);
            Assert.True(gift.gameObject.activeSelf);
        }

        [Fact]
        public void StartPopupBuysTheTickedBoostersOnceAndPlayClosesIt()
        {
            Inventory.AddItem(Type.Coin, 200);
            Inventory.AddItem(Type.Award10, 1);
            UIStartGamePopup played = null;
            var popup = Open<UIStartGamePopup>(UIPopupNameType.StartGame, p => { p.Init(4); p.m_onPlayButtonClickEvent += s => played = s; });
            Assert.Contains("Award8 [ ], Award10 [ ], Play, Close", Commands.Show());
            Commands.Run("click Award8");
            Commands.Run("click Award10");
            Commands.Run("click Play");
            popup.CollectPreGameBooster();
            // Collected twice after Play, yet each booster is taken only once.
            popup.CollectPreGameBooster();
            Assert.Same(popup, played);
            Assert.True(popup.m_isPlayButtonClick);
            Assert.Equal(new[] { Type.Award8, Type.Award10 }, popup.m_gamePlaySettings.m_preGameBooster.Select(b => b.m_name));
            Assert.Equal(140, Inventory.GetItemCount(Type.Coin));
            // Coins go from 200 to 140 and the held Award10 is used up, the same as after a single
            // collect.
            Assert.Equal(0, Inventory.GetItemCount(Type.Award10));
        }
    }
}
