/*
 * Runs the losing end of a level as a coroutine. OnStart clears the dialog flags and blocks
 * shooting for the Lose reason, and OnFinish lifts that same block. LogicCoroutine waits for
 * falling bubbles and particles to clear, records the loss, and may offer one continue per game
 * context through a rate popup or a free-video popup. If a popup callback sets
 * m_usedHasReplenishment, bubbles are dropped and play resumes. Otherwise the coroutine saves the
 * failure, grants coins, shows the lose popup with ads, and then either restarts the level or
 * loads the Level scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolneDex.Analytics;
using SolneDex.Advertisement;
using SolneDex.UI;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.Play.GamePhysics;

namespace SolneDex.Bubble.Play.Logic
{
	public class GameLogicLose : BaseGameLogic
	{
		private GamePlayScene playScene;
		private bool _replenishmentDialogComplete = false;
		/// <summary>
		/// Set only by the lose popup's retry callback; LogicCoroutine reads it after the popup
		/// closes to choose between restarting and leaving.
		/// </summary>
		private bool _retryLevel = false;
		private bool _quitLevel = false;
		private bool _freeVideoDialogOver = false;
		private bool _freeVideoOk = false;
		/// <summary>
		/// Written by the rate and free-video popup callbacks and read by LogicCoroutine; when
		/// true, the level continues instead of ending as a loss.
		/// </summary>
		private	bool m_usedHasReplenishment = false;

		protected override void Start()
		{
			base.Start();
			playScene = GamePlayScene.Instance;
		}

		protected override void OnStart()
		{
			// Every flag is cleared on each start, so a value set during an earlier run cannot
			// change this run's outcome.
			_replenishmentDialogComplete = false;
			_retryLevel = false;
			_quitLevel = false;
			_freeVideoDialogOver = false;
			_freeVideoOk = false;
			m_usedHasReplenishment = false;
			// Shooting stays blocked for the whole lose flow; OnFinish removes the same Lose
			// reason, so the two calls must stay paired.
			gameObject.FindObjectOfTypeInCache<GameMode>().m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.Lose);
			base.OnStart();
		}

		protected override void OnFinish(bool manual)
		{
			gameObject.FindObjectOfTypeInCache<GameMode>().m_logicManager.m_shootLogic.UnBlock(ShootLogic.BlockReasonType.Lose);
			base.OnFinish(manual);
		}

		private bool IsFromMenu()
		{
			// Returns true only when the "from" argument is the string "menu"; a null m_args or a
			// non-string value gives false.
			if (m_args != null)
			{
				string from = m_args["from"] as string;
				if (from != null && from == "menu")
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The coroutine ends once the popup is inactive, however it was closed; only the rate
		/// button records the level as rated and grants the continue.
		/// </summary>
		private IEnumerator ShowRateSupplementDialog()
		{
			AdvertisementManager.Instance.NativeAdHide();
			PlaySceneSettings plsetting = gameObject.FindObjectOfTypeInCache<PlaySceneSettings>();
			UIRateSupplementPopup ratePopup = UIManager.Instance.ShowPopup(UIPopupNameType.RateSupplement).GetComponent<UIRateSupplementPopup>();
			ratePopup.m_onButtonRateClickEvent += () => { UIManager.Instance.HidePopup(UIPopupNameType.RateSupplement); AdvertisementManager.Instance.SetResumeAdOffNextTime(); HtRating.ShowRating(); 
				Player.Instance.RecordUserRatedLevel(plsetting.m_levelName);
				m_usedHasReplenishment = true;
			};

			while (ratePopup.gameObject.activeSelf)
			{
				yield return null;
			}
		}

		private IEnumerator ShowFreeVideoSupplementDialog()
		{
            // A local captured by the click callback; it records that the free button was pressed,
            // as distinct from the popup simply being closed.
            bool ok = false;
			UIFreeVideoPopup freeVideoPopup = UIManager.Instance.ShowPopup(UIPopupNameType.FreeVideoSupplement).GetComponent<UIFreeVideoPopup>();
			freeVideoPopup.m_onButtonFreeClickEvent += () => {
				UIManager.Instance.HidePopup(UIPopupNameType.FreeVideoSupplement);
				AdvertisementManager.Instance.PlayVideo(() =>
					{
					});
                    m_usedHasReplenishment = true;
                    ok = true;
				};

			while (freeVideoPopup.gameObject.activeSelf)
			{
				yield return null;
			}

            if (ok)
            {
				// After a click, waits until the replenishment flag is set before returning to
				// LogicCoroutine.
				while (!m_usedHasReplenishment)
				{
					yield return null;
				}
            }

		}

		protected override IEnumerator LogicCoroutine()
		{
			// Yields one frame before reading scene state, then waits for every hanging bubble and
			// particle under the roots to be removed.
			yield return null;

			Transform hangRootTr = playScene.m_gameEnv.m_hangRootTr;
			while (hangRootTr.childCount > 0)
			{
				yield return null;
			}

			Transform particleRootTr = playScene.m_gameEnv.m_particleRootTr;
			while (particleRootTr.childCount > 0)
			{
				yield return null;
			}

			AdvertisementManager advMsg = AdvertisementManager.Instance;
			Player player = Player.Instance;
            bool isFromMenu = IsFromMenu();
			Debug.Log("isFromMenu = " + isFromMenu);

            m_usedHasReplenishment = false;

			PlaySceneSettings plsetting = gameObject.FindObjectOfTypeInCache<PlaySceneSettings>();
			// 保存玩家游戏记录
			CombatHistory ch = player.m_combatHistory;
			// Elapsed time is stored in milliseconds; for example, a start time of 10.0 s and a
			// current time of 72.5 s give 62500.
			ch.AddCombatInfo(plsetting.m_levelName,
				CombatHistory.ResultType.Lose,
				(int)((Time.time - playScene.m_gameMode.m_startTime) * 1000));
			ch.WriteToFile();

			bool adAvailable = advMsg.IsVideoAdAvailable();
			// Asks the combat history about a run of two losses; the third argument is passed
			// through as given.
			bool has2Lose = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Lose, 2, CombatHistory.ResultType.Surrent);
            int maxCount = player.GetPlayFreeVideoMaxCountByRate();
			// Any non-zero value returned by GetUserRatedLevel counts as rated.
			bool isRated = player.GetUserRatedLevel() == 0 ? false : true;
            int playVideoCount = player.GetContinuePlayVideoCount();

			Debug.Log("userReplaenishCount =" + m_gameLevel.m_gameContext.m_userReplenishmentCount + "video ad=" + adAvailable + " 2lose=" + has2Lose + " isFromMenu=" + isFromMenu);
			// A continue is offered only when none has been used in this game context, a video ad
			// is ready, has2Lose is true and the level was not entered from the menu; the counter
			// increments after either dialog, so this happens at most once.
			if (m_gameLevel.m_gameContext.m_userReplenishmentCount == 0 &&
			    adAvailable &&
                has2Lose &&
			    !isFromMenu)
			{
				// Example: with maxCount 3 and playVideoCount 3, the count is reset to 0; an
				// unrated user gets the rate dialog, while a rated user gets the video dialog and
				// the count becomes 1.
				bool isOverCount = playVideoCount >= maxCount;

				if (isOverCount)
                {
					player.SetPlayVideoCount(0);
                }
				
                if (isOverCount && !isRated)
				{
					yield return StartCoroutine(ShowRateSupplementDialog());
				}
				else
				{
					yield return StartCoroutine(ShowFreeVideoSupplementDialog());
					// Only the video branch increments the count, so the rate branch leaves it at
					// 0 after the reset.
					player.IncreasePlayVideoCount();
				}
				
				m_gameLevel.m_gameContext.m_userReplenishmentCount++;
			}

            // With a continue granted, bubbles drop with the Replenishment reason and the
            // coroutine stops here, so no failure analytics, level status, reward or scene change
            // happens.
            if (m_usedHasReplenishment)
			{
				playScene.bubbleShooter.OnDropBubble(ReplenishmentReason.Replenishment);
				yield break;
			}

			GameAnalyticsManager analMsg = GameAnalyticsManager.Instance;
			analMsg.FailLevel(PlaySceneSettings.Instance.m_levelName);

            LevelManager levelManager = LevelManager.Instance;
			GamePlayUIManager guiManager = gameObject.FindObjectOfTypeInCache<GamePlayUIManager>();
            int stars = guiManager.m_uiProgressBar.GetNumStarReached();
            int score = gameObject.FindObjectOfTypeInCache<BubbleScoreManager>().m_score;
            // The level status stores the current score and the stars reached on the progress bar.
            levelManager.UpdateLevelStatus(plsetting.m_levelName, GameResultType.Lost, score, stars);

			gameObject.FindObjectOfTypeInCache<GameState>().ChangeResultType(GameResultType.Lost);

			AudioManager.Instance.StopMusic();

			int lastUnlockedLevel = LevelManager.Instance.m_lastUnlockLevelName;

			bool noAd = false;
			bool forcedNoAd = noAd;
			bool isOverTimes = false;

			bool isSimpleDialog = false;

			if (noAd == false)
			{
                bool has3Lose = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Lose, 3, CombatHistory.ResultType.Surrent);
				Debug.Log("has3Lose = " + has3Lose);
				int lastCount = GameDataManager.Instance.GetInt(GameDataManager.Keys.LastShowAdPlayCount, 0);
				int count = player.GetPlayCount();
				Debug.LogFormat("last count={0}, cur count={1}", lastCount, count);
				Debug.Log("Show Ad");
				// Ad slot 0 is shown before the lose popup and slot 1 half a second after it; the
				// current play count is saved as the last ad play count.
				advMsg.ShowGameAd(0, AdvertisementManager.NgsType.FAIL);
				GameDataManager.Instance.SetInt(GameDataManager.Keys.LastShowAdPlayCount, count);
			}

			_quitLevel = false;
			_retryLevel = false;
			Camera camera = GamePlayScene.Instance.mainCamera;

			if (forcedNoAd == false)
			{
				// The native-ad check selects the popup layout and whether a banner is shown
				// later.
				isSimpleDialog = advMsg.NeedShowNativeAd(AdvertisementManager.NgsType.FAIL, isOverTimes);
			}

            bool isDoubleReward = plsetting.HasPreGameBooster(GameItem.Type.DoubleCoins);
            // Coins are added before the popup is shown, so the popup can display the amount
            // already granted.
            int rewardCoins = DoubleCoinHelper.GetFailRewardCoins(score, isDoubleReward);
            player.m_inventory.AddItem(GameItem.Type.Coin, rewardCoins);

			UILosePopup losePopup = UIManager.Instance.ShowPopup(UIPopupNameType.Lose).GetComponent<UILosePopup>();
			// Retry hides the popup, consumes unused game items and sets _retryLevel; any other
			// way of closing leaves it false and leads to the Level scene.
			losePopup.m_onButtonRetryClickEvent += () => { UIManager.Instance.HidePopup(UIPopupNameType.Lose); Player.Instance.ConsumeUnusedGameItems(); _retryLevel = true; };
			losePopup.UpdateWith(isSimpleDialog, plsetting.m_levelName, rewardCoins);

			if (noAd == false)
			{
				yield return new WaitForSeconds(0.5f);
				advMsg.ShowGameAd(1, AdvertisementManager.NgsType.FAIL);
				if (isSimpleDialog == false)
				{
					advMsg.ShowBanner();
				}
			}

			while (losePopup.gameObject.activeSelf)
			{
				yield return null;
			}

			if (_retryLevel)
			{
				// A retry only proceeds with unlimited health or at least one health point;
				// otherwise it falls through to the exit path.
				if (player.m_playerUnlimitedLife.IsUnlimitedHealthMode || player.GetHealthCount() > 0)
				{
					UIStartGamePopup popup = UIManager.Instance.ShowPopup(UIPopupNameType.StartGame).GetComponent<UIStartGamePopup>();
					popup.Init(plsetting.m_levelName);

					while (popup.gameObject.activeSelf)
					{
						yield return null;
					}

					// If the start popup closes without Play, control also falls through to the
					// exit path below.
					if (popup.m_isPlayButtonClick)
					{
						// The chosen boosters are copied into the settings before RestartGame, and
						// health is consumed only outside unlimited mode.
						popup.CollectPreGameBooster();
						plsetting.m_preGameBoosterList = popup.m_gamePlaySettings.m_preGameBooster;
						if (!player.m_playerUnlimitedLife.IsUnlimitedHealthMode)
						{
							player.ConsumeHealth();
						}
						playScene.m_gameMode.RestartGame();

						AudioManager.Instance.PlayMusic(MusicType.GamePlay);
						yield break;
					}
				}
			}

			// Exit path: show loading, wait for the effect root to empty, publish the exit event,
			// destroy bubbles, then load the Level scene with the Lost result and the menu origin.
			LoadingUIManager.Instance.ShowLoading(0.25f);
			yield return new WaitForSeconds(0.2f);

			Transform effectRootTr = playScene.m_gameEnv.m_effectRootTr;
			while (effectRootTr.childCount > 0)
			{
				yield return null;
			}

			playScene.Publish(new OnGameExitEvent());

			playScene.m_gameLevel.DestroyAllBubbles();
			LevelSceneSettings settings = new LevelSceneSettings();
			settings.m_isFromGamePlay = true;
			settings.m_resultType = GameResultType.Lost;
			settings.m_levelName = plsetting.m_levelName;
			settings.m_isQuitFromMenu = isFromMenu;
			gameObject.FindObjectOfTypeInCache<SceneManager>().LoadScene(SceneInfo.Type.Level, settings, 0);
		}
	}
}
