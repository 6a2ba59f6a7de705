/*
 * Runs the winning end of a level as a coroutine, with shooting blocked for the Win reason. It
 * finishes bubbles still in flight, drops every remaining bubble except in WHEEL mode, runs the
 * bubble fountain while ammo remains, and waits for effects, hanging bubbles and particles to
 * clear. It then records the victory, shows ads, awards coins and level status, and shows the win
 * popup, which can open a rate popup after its animations. Closing the win popup sets _nextLevel,
 * which the coroutine polls before loading the Level scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolneDex.Analytics;
using SolneDex.Advertisement;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.Play.GamePhysics;
using SolneDex.Bubble.Play.GUI;
using SolneDex.UI;

namespace SolneDex.Bubble.Play.Logic
{
	public class GameLogicWin : BaseGameLogic
	{
		private GamePlayScene m_playScene;
		/// <summary>
		/// Set only by the win popup's close callback; the coroutine polls it before leaving the
		/// scene.
		/// </summary>
		private bool _nextLevel = false;

		protected override void Start()
		{
			base.Start();
			m_playScene = GamePlayScene.Instance;
		}

		/// <summary>
		/// Returns early when no bubbles remain; otherwise it fires a lightning effect at roof
		/// height and calls OnBubbleHang on every bubble not already dropping.
		/// </summary>
		private void DropAllBubble()
		{
			LinkedList<BubbleEntity> bubbleList = m_playScene.m_gameLevel.m_bubbleLists;
			if (bubbleList.Count == 0)
				return;

			List<BubbleEntity> tmpList = ListPool<BubbleEntity>.Get();

			LightningVisualEffect lightningEffect = m_playScene.m_prefabFactory.CreateEntity<LightningVisualEffect>(PrefabName.VisualEffect_Lightning);
			lightningEffect.transform.SetParent(m_playScene.m_gameEnv.m_effectRootTr, false);
			lightningEffect.transform.localPosition = Vector3.zero;
			lightningEffect.m_originatorPosition = new Vector3(0, m_playScene.m_gameLevel.RoofBubbleHeightWorld, 0);
			lightningEffect.TriggerEffect();

			// Bubbles are copied into a pooled list first, so the release loop does not depend on
			// the linked list staying unchanged; the list is returned to the pool afterwards.
			LinkedListNode<BubbleEntity> head = bubbleList.First;
			while (head != null)
			{
				LinkedListNode<BubbleEntity> current = head;
				// The next node is taken before the current value is used, so the walk never reads
				// a node after it has been handled.
				head = head.Next;
				tmpList.Add(current.Value);
			}

			foreach (BubbleEntity bubble in tmpList)
			{
				if (bubble.m_isDropping)
					continue;
				bubble.OnBubbleHang();
			}

			ListPool<BubbleEntity>.Release(tmpList);
		}

		protected override void OnStart()
		{
			base.OnStart();
			gameObject.FindObjectOfTypeInCache<GameMode>().m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.Win);
		}

		/// <summary>
		/// Yields until the popup's entry animation completes, not until the popup closes.
		/// </summary>
		private IEnumerator ShowPreviewWinHintDialog()
		{
			bool isShowed = false;

			AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Show_Dialog);
			UIWinPreviewPopup preWinPopup = UIManager.Instance.ShowPopup(UIPopupNameType.PreWin).GetComponent<UIWinPreviewPopup>();
			preWinPopup.m_onInAnimCompleted += () => { isShowed = true; };

			while (!isShowed)
			{
				yield return null;
			}
		}

		protected override IEnumerator LogicCoroutine()
		{
			yield return null;

			GameMode gameMode = gameObject.FindObjectOfTypeInCache<GameMode>();
			// 3. 保存并弹出成功界面
			GameEnv gameEnv = gameObject.FindObjectOfTypeInCache<GameEnv>();

			// In-flight bubbles are finished first, and the coroutine waits for the shooting list
			// to empty before dropping or scoring anything.
			gameMode.FinishAllShootingBubble();

			while (m_playScene.m_gameLevel.m_gameContext.m_shootingBubbleList.Count > 0)
			{
				yield return null;
			}

			// In WHEEL mode the remaining bubbles are left in place.
			if (gameMode.m_modeType != GameModeType.WHEEL)
			{
				DropAllBubble();
			}

			BaseBubbleCollectorManager collector = gameObject.FindObjectOfTypeInCache<BaseBubbleCollectorManager>();
			BucketCollectorManager bucketCollector = collector as BucketCollectorManager;
			if (bucketCollector != null)
			{
				// The score indicator is shown only when the collector is a bucket collector.
				bucketCollector.ShowScoreIndicator(5, true);
			}
			yield return new WaitForSeconds(0.5f);

			Transform effectRootTr = gameEnv.m_effectRootTr;
			while (effectRootTr.childCount > 0)
			{
				yield return null;
			}

			// The fountain runs only while ammo remains; one frame is yielded after starting it,
			// before IsRunning is polled.
			if (m_playScene.bubbleShooter.GetBubbleQueueCount() > 0)
			{
				yield return new WaitForSeconds(0.5f);
				BubbleShooterManager bubbleAmmoManager = CachedMonoBehavior<BubbleShooterManager>.Instance;
				bubbleAmmoManager.ResetAmmoProbabilityFromUsedColor();
				BubbleFountain bubbleFountain = m_playScene.bubbleFountain;
				bubbleFountain.StartFountain();


				yield return null;
				while (bubbleFountain.IsRunning)
				{
					yield return null;
				}
			}

			Transform hangRootTr = gameEnv.m_hangRootTr;
			while (hangRootTr.childCount > 0)
				yield return null;

			Transform particleRootTr = m_playScene.m_gameEnv.m_particleRootTr;
			while (particleRootTr.childCount > 0)
			{
				yield return null;
			}

			LevelManager levelManager = LevelManager.Instance;
			PlaySceneSettings playSceneSettings = gameObject.FindObjectOfTypeInCache<PlaySceneSettings>();
			Player player = Player.Instance;

			CombatHistory ch = player.m_combatHistory;
			int curLevel = levelManager.m_lastUnlockLevelName;
			// 保存玩家游戏记录
			if (playSceneSettings.m_levelName >= levelManager.m_lastUnlockLevelName && playSceneSettings.m_isFromLevelScene)
			{
				PlayerPrefs.SetInt("PlayWinLevelName", curLevel);
			}

			// Elapsed play time is stored in milliseconds, measured from the game mode's start
			// time.
			ch.AddCombatInfo(playSceneSettings.m_levelName,
							 CombatHistory.ResultType.Victory,
							 (int)((Time.time - m_playScene.m_gameMode.m_startTime) * 1000));
			ch.WriteToFile();

			// The rate-popup check is taken before the level status is updated.
			bool needShowRatePopup = player.IsNeedShowRatePopupLevel(playSceneSettings.m_levelName);

			bool noAd = false;
			bool forcedNoAd = noAd;
			bool isOverTimes = false;

			bool isSimpleDialog = false;

			AdvertisementManager advMsg = AdvertisementManager.Instance;
			if (noAd == false)
			{
                bool has3Win = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Victory, 3, CombatHistory.ResultType.Surrent);
				Debug.Log("has3Win = " + has3Win);
				int lastCount = GameDataManager.Instance.GetInt(GameDataManager.Keys.LastShowAdPlayCount, 0);
				int count = player.GetPlayCount();
				Debug.LogFormat("last count={0}, cur count={1}", lastCount, count);
				Debug.Log("Show Ad");
				advMsg.ShowGameAd(0, AdvertisementManager.NgsType.SUCCESS);
				GameDataManager.Instance.SetInt(GameDataManager.Keys.LastShowAdPlayCount, count);
			}

			Camera camera = GamePlayScene.Instance.mainCamera;

			if (forcedNoAd == false)
			{
				isSimpleDialog = advMsg.NeedShowNativeAd(AdvertisementManager.NgsType.SUCCESS, isOverTimes);
			}

			bool isDoubleReward = playSceneSettings.HasPreGameBooster(GameItem.Type.DoubleCoins);
			int stars = m_playScene.m_guiManager.m_uiProgressBar.GetNumStarReached();

			Inventory inventory = player.m_inventory;
			int score = gameObject.FindObjectOfTypeInCache<BubbleScoreManager>().m_score;
			// Coins depend on level, score, stars and the DoubleCoins booster; they are added and
			// reported to analytics only when positive.
			int rewardCoins = DoubleCoinHelper.GetWinRewardCoins(playSceneSettings.m_levelName,
				score,
				stars,
				isDoubleReward);
			levelManager.UpdateLevelStatus(playSceneSettings.m_levelName, GameResultType.Win, score, stars);

			if (rewardCoins > 0)
			{
				inventory.AddItem(GameItem.Type.Coin, rewardCoins);
				GameAnalyticsManager analytics = CachedMonoBehavior<GameAnalyticsManager>.Instance;
				analytics.ExtraBonus(GameItem.Type.Coin.ToString(), rewardCoins, 1, 5);
			}

			_nextLevel = false;
			UIWinPopup winPopup = UIManager.Instance.ShowPopup(UIPopupNameType.Win).GetComponent<UIWinPopup>();
			winPopup.m_onClosedWithResultEvent += () => { UIManager.Instance.HidePopup(UIPopupNameType.Win); _nextLevel = true; };
			// Once every win animation has finished, the rate popup opens if the level needs it;
			// its button records the level as rated and opens the rating prompt.
			winPopup.m_onAllAnimCompleted += () => 
				{ 
					if (needShowRatePopup) 
					{
						UIRatePopup popup = UIManager.Instance.ShowPopup(UIPopupNameType.HaveFun).GetComponent<UIRatePopup>();
						popup.m_onButtonFreeClickEvent += () =>
						{
							Player.Instance.RecordUserRatedLevel(playSceneSettings.m_levelName);
							UIManager.Instance.HidePopup(UIPopupNameType.HaveFun);
							advMsg.SetResumeAdOffNextTime();
							HtRating.ShowRating();
						};
					} 
				};
			winPopup.UpdateWith(isSimpleDialog, playSceneSettings.m_levelName, rewardCoins);

			if (noAd == false)
			{
				yield return new WaitForSeconds(0.5f);
				advMsg.ShowGameAd(1, AdvertisementManager.NgsType.SUCCESS);
			}

			AudioManager.Instance.StopMusic();
			// Health is restored on every win, while the popup is still open.
			player.RestoreHealth();

			while (!_nextLevel)
			{
				yield return null;
			}

			// Exit path: show loading, wait, publish the exit event, destroy bubbles, report the
			// pass, then load the Level scene with the Win result.
			LoadingUIManager.Instance.ShowLoading(0.25f);
			yield return new WaitForSeconds(0.5f);
			m_playScene.Publish(new OnGameExitEvent());

			m_playScene.m_gameLevel.DestroyAllBubbles();

			GameAnalyticsManager analMsg = GameAnalyticsManager.Instance;
			analMsg.PassLevel(playSceneSettings.m_levelName);

			LevelSceneSettings settings = new LevelSceneSettings();
			settings.m_isFromGamePlay = true;
			settings.m_resultType = GameResultType.Win;
			settings.m_levelName = playSceneSettings.m_levelName;
			CachedMonoBehavior<SceneManager>.Instance.LoadScene(SceneInfo.Type.Level, settings, 0);
		}
	}
}
