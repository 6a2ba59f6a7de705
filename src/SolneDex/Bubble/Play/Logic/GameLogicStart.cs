/*
 * Prepares a level before play starts. OnStart caches the play scene and game mode, which
 * LogicCoroutine relies on. The coroutine warms the list pools and scrolls the level in while
 * collisions are off and the bubble collector is pushed back. Unless this is a restart, it may
 * show a giftbox popup whose boosters replace the pre-game list. It then plays award effects for
 * award boosters, applies the aiming-line booster, restores collisions and the collector position,
 * spawns gadgets, shows booster bars, may show a task hint, and spawns a dragon in HitGameMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.UI;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play.Boss;
using SolneDex.Bubble.Play.Event;

namespace SolneDex.Bubble.Play.Logic
{
	public class GameLogicStart : BaseGameLogic
	{
		private GamePlayScene m_playScene;
		private GameMode m_gameMode;

		protected override void OnStart()
		{
			base.OnStart();
			m_playScene = GamePlayScene.Instance;
			m_gameMode = CachedMonoBehavior<GameMode>.Instance;
		}

		/// <summary>
		/// Spawns the award effect under the effect root, flying from (0, 4, 0) to the shooter's
		/// first slot, and yields until its completion event fires.
		/// </summary>
		private IEnumerator AwardCoroutine(int count)
		{
			Award10BubbleVisualEffect effect = CachedMonoBehavior<BubbleFactory>.Instance
	             .CreateEntity<Award10BubbleVisualEffect>(PrefabName.VisualEffect_Award10);
			effect.transform.SetParent(m_playScene.m_gameEnv.m_effectRootTr, false);
			effect.transform.localPosition = Vector3.zero;
			effect.m_spawnPosition = new Vector3(0, 4.0f, 0);
			effect.m_destinationPosition = m_playScene.bubbleShooter.GetFirstSlotPosition();
			effect.m_awardCount = count;

			bool isFinished = false;
			effect.OnCompleteEvent += () => { isFinished = true; };
			effect.TriggerEffect();

			while (!isFinished)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Waits for the play-button click rather than for the popup to deactivate, then replaces
		/// the pre-game booster list with the popup's selection.
		/// </summary>
		private IEnumerator OnShowGiftbox()
		{
			// 显示礼包弹窗
			bool ok = false;
			PlaySceneSettings playSettings = gameObject.FindObjectOfTypeInCache<PlaySceneSettings>();
			UIGiftboxPopup giftboxPopup = UIManager.Instance.ShowPopup(UIPopupNameType.GiftboxProp).GetComponent<UIGiftboxPopup>();
			giftboxPopup.Init(playSettings.m_levelName);
			giftboxPopup.m_onPlayButtonClickEvent += () => { ok = true; };

			while (!ok)
			{
				yield return null;
			}

			playSettings.m_preGameBoosterList.Clear();
			playSettings.m_preGameBoosterList.AddRange(giftboxPopup.m_gamePlaySettings.m_preGameBooster);
		}

		private bool IsRestart()
		{
			// True only when the "isRestart" argument is the string "true"; a null m_args or a
			// non-string value gives false.
			if (m_args != null)
			{
				string restart = m_args["isRestart"] as string;
				if (restart != null && restart == "true")
				{
					return true;
				}
			}

			return false;
		}


		protected override IEnumerator LogicCoroutine()
		{
			// The pools are warmed before the first yield, ahead of any gameplay that uses these
			// lists.
			CacheList();
			yield return null;

			BoosterBarManager boosterBarManager = gameObject.FindObjectOfTypeInCache<BoosterBarManager>();
			boosterBarManager.InitALlBoosterBar();
			// Collisions stay off during scrolling and the award effects, and are re-enabled once
			// the boosters have been applied.
			m_playScene.m_gameEnv.EnableCollision = false;

			m_playScene.m_levelScroll.ScrollLevelOnGameStart();
			BaseBubbleCollectorManager bubbleCollector = gameObject.FindObjectOfTypeInCache<BaseBubbleCollectorManager>();
			Vector3 bubbleCollectorPosition = bubbleCollector.transform.localPosition;
			// The collector is moved 1 unit back along local z; the saved position is restored
			// once setup ends.
			Vector3 newBCPos = new Vector3(bubbleCollectorPosition.x, bubbleCollectorPosition.y, bubbleCollectorPosition.z + 1.0f);
			bubbleCollector.transform.localPosition = newBCPos;

			while (m_playScene.m_levelScroll.m_isScrolling)
			{
				yield return null;
			}

			yield return new WaitForSeconds(0.5f);

			bool isRestart = IsRestart();
			bool isGiftboxAvailabled = AdvertisementManager.Instance.IsGiftboxAvailabled();
			// A restart never shows the giftbox, so boosters chosen in the start popup are kept.
			if (isGiftboxAvailabled && !isRestart)
			{
				yield return StartCoroutine(OnShowGiftbox());
			}

			PlaySceneSettings playSettings = gameObject.FindObjectOfTypeInCache<PlaySceneSettings>();
			m_playScene.bubbleShooter.ShowShooter();

			// Each pass removes one Award10 entry and runs one effect, so two entries give two
			// effects with a count of 10 each.
			while (playSettings.HasPreGameBooster(GameItem.Type.Award10))
			{
				playSettings.RemovePreGameBooster(GameItem.Type.Award10);
				yield return StartCoroutine(AwardCoroutine(10));
			}

			// Award8 entries run the effect with a count of 5.
			while (playSettings.HasPreGameBooster(GameItem.Type.Award8))
			{
				playSettings.RemovePreGameBooster(GameItem.Type.Award8);
				yield return StartCoroutine(AwardCoroutine(5));
			}

			// The aiming-line booster is read and then removed from the list.
			gameObject.FindObjectOfTypeInCache<ShooterIndicator>().m_longerIndicator = playSettings.HasPreGameBooster(GameItem.Type.AimingLine) ? true : false;
			playSettings.RemovePreGameBooster(GameItem.Type.AimingLine);

			m_playScene.m_gameEnv.EnableCollision = true;
			m_playScene.envCollider.enableCollision = true;
			bubbleCollector.transform.localPosition = bubbleCollectorPosition;

			// Two gadgets are spawned from random positions once collisions are back on.
			CurrentEventManager.Publish(new OnSpawnGadageEvent()
			{
				count = 2,
				isSpawn = true,
				fromRandomPos = true
			});

			boosterBarManager.ShowAllBoosterBar();

			bool isFirst = Player.Instance.IsFirstShowTask();
			if (isFirst)
			{
				UIPopup popup = UIManager.Instance.ShowPopup(UIPopupNameType.TaskHint);
				while (popup.gameObject.activeSelf)
				{
					yield return null;
				}
			}

			// The dragon spawns last, after any task hint has closed.
			if (m_gameMode is HitGameMode)
			{
				HitGameMode gameMode = m_gameMode as HitGameMode;
				gameMode.m_dragonController.SpawnDragon();
			}
		}

		/// <summary>
		/// For each pool, all lists in a batch are taken before any is released, so no Get in a
		/// batch can return a list released in that same batch: three for BubbleEntity, three for
		/// GridSpaceDef and two for BubbleHitResult.
		/// </summary>
		private void CacheList()
		{
			List<object> objectList = new List<object>();

			int count = 3;
			while (count-- > 0)
			{
				objectList.Add(ListPool<BubbleEntity>.Get());
			}

			for (int i = 0; i < objectList.Count; i++)
			{
				List<BubbleEntity> list = objectList[i] as List<BubbleEntity>;
				ListPool<BubbleEntity>.Release(list);
			}

			objectList.Clear();
			count = 3;
			while (count-- > 0)
			{
				objectList.Add(ListPool<GridSpaceDef>.Get());
			}

			for (int i = 0; i < objectList.Count; i++)
			{
				List<GridSpaceDef> list = objectList[i] as List<GridSpaceDef>;
				ListPool<GridSpaceDef>.Release(list);
			}

			objectList.Clear();
			count = 2;
			while (count-- > 0)
			{
				objectList.Add(ListPool<BubbleHitResult>.Get());
			}

			for (int i = 0; i < objectList.Count; i++)
			{
				List<BubbleHitResult> list = objectList[i] as List<BubbleHitResult>;
				ListPool<BubbleHitResult>.Release(list);
			}

			objectList.Clear();
		}
	}
}
