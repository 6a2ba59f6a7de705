/*
 * Drives the level map scene through text commands and checks what it shows and does. It covers
 * the lock and stars of each level, which clicks start play, and the character's walk after a win.
 * It also covers the score report and item popups, episode unlocking at an episode's end, the
 * paged level list and Escape. Tests change the LevelManager's data first, then reopen the map
 * with OpenMap, either directly or as a return from a level carrying a result. CloseItemPopups
 * clears the unlock popups before buttons are clicked.
 */
using System.Linq;
using Example;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.LevelSceneNS;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.Bubble.Play;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LevelMapTests : TestWorld
    {
        public LevelMapTests()
        {
            // A second of running lets the starting map finish loading; tests that click on the
            // map without calling OpenMap rely on it.
            EngineHost.RunFor(1f);
        }

        private static LevelManager Levels
        {
            get { return Singleton<LevelManager>.Instance; }
        }

        private static UIMapLevelItem Item(int levelName)
        {
            // Finds the episode manager in the loaded scene and returns the item for the given
            // level, so the map must be open.
            return Object.FindObjectOfType<MapEpisodeManager>().GetMapLevelItem(levelName).GetComponent<UIMapLevelItem>();
        }

        // Loads the map again (after the data changed), or comes back to it from a level as GameLogicWin and GameLogicLose do.
        private static void OpenMap(int fromLevel = 0, GameResultType result = GameResultType.Win)
        {
            // A zero fromLevel loads the Level scene plainly. Any other value goes through
            // SceneManager with settings marking a return from that level with the given result,
            // which is what starts unlocking and the character's walk.
            if (fromLevel == 0)
            {
                EngineHost.LoadScene("Level");
            }
            else
            {
                SceneManager.Instance.LoadScene(SceneInfo.Type.Level, new LevelSceneSettings { m_isFromGamePlay = true, m_resultType = result, m_levelName = fromLevel }, 0f);
            }
            // The second of running lets the new scene load before the caller looks at it.
            EngineHost.RunFor(1f);
        }

        // Closes the popups of the items that the open levels unlock, one after another as the map shows them.
        private static void CloseItemPopups()
        {
            // Clicks OK at most twenty times, waiting half a second after each so the next popup
            // can appear. The cap ends the loop if a popup never closes.
            for (int i = 0; i < 20 && Object.FindObjectOfType<SolneDex.Bubble.GameUI.UIUnlockItemPopup>() != null; ++i)
            {
                Commands.Run("click OK");
                EngineHost.RunFor(0.5f);
            }
        }

        private static GamPlaySettings Played
        {
            // The cast gives null while the current settings are not gameplay settings, as before
            // a level is clicked.
            get { return SceneManager.Instance.m_sceneSettings as GamPlaySettings; }
        }

        [Fact]
        public void TheMapShowsEachLevelsLockAndBestStarsAndPlaysAnUnlockedLevelOnly()
        {
            // Opens levels 1 to 3 and gives level 1 a 2-star win.
            Levels.UnLockLevel(3, 0);
            Levels.UpdateLevelStatus(1, GameResultType.Win, 3000, 2);
            OpenMap();
            CloseItemPopups();
            string shown = Commands.Show();
            // The character stands at the highest open level, 3. Open levels show their best
            // stars, and level 4 onward shows locked.
            Assert.Contains("map (the character is at Level 3):\n    Level 1: open, 2 stars\n    Level 2: open, 0 stars\n    Level 3: open, 0 stars\n    Level 4: locked", shown);
            Assert.Contains("Level 8: locked", shown);
            Assert.Contains("World: World 1", shown);
            Assert.Same(Item(1).m_spriteUnlock, Item(1).m_spriteRenderer.sprite);
            Assert.True(Item(1).m_starContainer.activeSelf);
            // Two stars light the left and middle renderers only.
            Assert.Equal((true, true, false), (Item(1).m_starRendererLeft.gameObject.activeSelf, Item(1).m_starRendererMiddle.gameObject.activeSelf, Item(1).m_starRendererRight.gameObject.activeSelf));
            // Level 2 has no stars, so its whole star container is hidden.
            Assert.False(Item(2).m_starContainer.activeSelf);
            Assert.Same(Item(4).m_spriteLocked, Item(4).m_spriteRenderer.sprite);
            Assert.Same(Item(4).m_materialLevelNameLock, Item(4).m_levelNameRenderer.fontSharedMaterial);
            Assert.Equal("4", Item(4).m_levelNameRenderer.text);

            // Clicking a locked level leaves the Level scene in place.
            Commands.Run("click Level 4");
            EngineHost.RunFor(1f);
            Assert.Equal("Level", EngineHost.ActiveScene);
            Commands.Run("click Level 2");
            // An open level's click fills the gameplay settings before the scene changes. They
            // hold the level number and a definition whose grid equals a fresh load of it.
            Assert.Equal(2, Played.m_levelName);
            Assert.Equal(Levels.LoadLevel(2).m_grid, Played.m_levelDefinition.m_grid);
            EngineHost.RunFor(1f);
            Assert.Equal("GamePlay", EngineHost.ActiveScene);
            // Once gameplay is active, the map canvas no longer exists.
            Assert.Null(GameObject.Find("MapCanvas"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AWonLevelWalksTheCharacterToTheNextOpensItReportsItAndShowsTheItemsItUnlocks()
        {
            // A lost return from level 1 unlocks nothing and reports no score.
            OpenMap(1, GameResultType.Lost);
            Assert.False(Levels.GetLevelStatus(2).m_isUnlocked);
            Assert.Empty(Social.ReportedScores);

            OpenMap(1);
            var character = Object.FindObjectOfType<MapCharacter>();
            // A won return starts the character moving; the next level is unlocked in the data at
            // once while its icon still shows locked.
            Assert.True(character.m_isMoving);
            Assert.True(Levels.GetLevelStatus(2).m_isUnlocked);
            // The icon changes when the character gets there.
            Assert.Contains("Level 2: locked", Commands.Show());
            // Waits up to five seconds for the walk to end, then half a second more for the icon
            // and popups.
            Assert.True(EngineHost.RunUntil(() => !character.m_isMoving, 5f));
            EngineHost.RunFor(0.5f);
            string shown = Commands.Show();
            Assert.Contains("map (the character is at Level 2):\n    Level 1: open, 0 stars\n    Level 2: open", shown);
            // One score is reported: the newly reached level's number, 2, paired with the
            // leaderboard ID shown.
            Assert.Equal(new[] { (2L, "YOUR_LEADERBOARD_ID") }, Social.ReportedScores);
            // Reaching level 2 shows two item popups one after another, each closed with OK, and
            // the second item is then unlocked for the player.
            Assert.Contains("Item: AimingLine", shown);
            Commands.Run("click OK");
            EngineHost.RunFor(0.5f);
            Assert.Contains("Item: BombBubble", Commands.Show());
            Commands.Run("click OK");
            EngineHost.RunFor(0.5f);
            Assert.DoesNotContain("Item:", Commands.Show());
            Assert.True(Singleton<Player>.Instance.IsItemUnlocked(GameItem.Type.BombBubble));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AWinIsKeptWhenTheGameIsQuitAtTheWinPopup()
        {
            AndroidJavaClass.Answers.Clear();
            Commands.Run("click Level 1");
            // Clicking level 1 on the map opens gameplay, which first waits behind a popup with an
            // OK button.
            Assert.True(EngineHost.RunUntil(() => GamePlayScene.Instance != null && Commands.Show().Contains("buttons: OK"), 5f));
            Commands.Run("click OK");
            EngineHost.RunFor(1f);
            // The ammo is recoloured before each shot, so the five shots at columns 0, 2, 4, 6 and
            // 8 of row 1 have fixed colours and are expected to win level 1.
            foreach (var (color, x) in new[] { (BubbleColor.Color.Red, 0), (BubbleColor.Color.Yellow, 2), (BubbleColor.Color.Blue, 4), (BubbleColor.Color.Green, 6), (BubbleColor.Color.Red, 8) })
            {
                GamePlayScene.Instance.bubbleShooter.GetBubbleAmmoSlot(BubbleSlotName.First).m_bubble.ChangeColor(color, false);
                Commands.Shoot(x, 1);
            }
            Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("You win!"), 20f));
            // Restarting from the data directory without dismissing the win popup must still show
            // level 2 open, so the win is saved by the time the popup shows.
            Boot.Start(m_dataDir);
            Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("Level 2: open"), 5f));
        }

        [Fact]
        public void AtAnEpisodesEndTheNextEpisodeOpensWhenItIsFreeAndStaysShutWhenItAsksForAWait()
        {
            // Level 21 is the last of episode 1, and episode 2 is given a 60-second wait.
            Levels.UnLockLevel(21, 0);
            Levels.GetEpisodeInfo(2).m_episodeDefinition.m_timeToUnlock = 60f;
            OpenMap(21);
            // With a timed unlock the return logs this error and leaves episode 2 and level 22
            // shut, with no score reported.
            Assert.Contains("Error: Not Support", Debug.Messages);
            Assert.False(Levels.GetEpisodeInfo(2).m_episodeStatus.m_isUnlock);
            Assert.False(Levels.GetLevelStatus(22).m_isUnlocked);
            Assert.Empty(Social.ReportedScores);

            // With no wait, the same return opens episode 2 and level 22 and reports the score 22.
            Levels.GetEpisodeInfo(2).m_episodeDefinition.m_timeToUnlock = 0f;
            OpenMap(21);
            Assert.True(Levels.GetEpisodeInfo(2).m_episodeStatus.m_isUnlock);
            Assert.True(Levels.GetLevelStatus(22).m_isUnlocked);
            Assert.Equal(22L, Social.ReportedScores.Last().Score);
        }

        [Fact]
        public void TheLevelListShowsTwentyLevelsAPageSwitchesPagesAndPlaysAClickedLevel()
        {
            // The shipped episode 1 holds 21 levels: a page of twenty and a page with Level 21.
            Levels.UnLockLevel(20, 0);
            // The 3-star win on level 20 is what the list's star icons are checked against.
            Levels.UpdateLevelStatus(20, GameResultType.Win, 100, 3);
            OpenMap();
            CloseItemPopups();

            Commands.Run("click Levels");
            EngineHost.RunFor(1f);
            string shown = Commands.Show();
            // The first page shows PrevPage disabled and levels 1 to 20. It also shows two page
            // markers, with the first one selected.
            Assert.Contains("buttons: PrevPage (disabled), NextPage, Level 1, Level 2,", shown);
            Assert.Contains("Level 20, Page [x], Page(Clone) [ ], Back", shown);
            var stars = Object.FindObjectOfType<UILevelItemPage>().GetComponentsInChildren<Button>().First(b => b.name == "Level 20").GetComponentsInChildren<Image>();
            Assert.Equal(new[] { "StarOn", "StarOn", "StarOn" }, stars.Select(s => s.sprite.name));

            Commands.Run("click NextPage");
            EngineHost.RunFor(0.5f);
            // The second page holds only level 21, disabled because it is still locked, and
            // NextPage is disabled on the last page.
            Assert.Contains("buttons: PrevPage, NextPage (disabled), Level 21 (disabled), Page [ ], Page(Clone) [x], Back", Commands.Show());
            // Clicking a disabled button does nothing but return this message.
            Assert.Equal("Level 21 is disabled", Commands.Run("click Level 21"));
            Commands.Run("click PrevPage");
            EngineHost.RunFor(0.5f);
            Commands.Run("click Level 20");
            // Level 20 is played straight from the list.
            Assert.Equal(20, Played.m_levelName);
            EngineHost.RunFor(1f);
            Assert.Equal("GamePlay", EngineHost.ActiveScene);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void EscapeClosesThePopupThenTheLevelListThenGoesToTheMainMenuWhosePlayComesBack()
        {
            Commands.Run("click Levels");
            // A hint popup opened over the level list gives the first Escape something to close.
            Popups.AddUI().ShowPopup(UIPopupNameType.TaskHint);
            EngineHost.RunFor(0.5f);
            // The first Escape closes only the popup, and the list stays.
            Commands.Run("key Escape");
            EngineHost.RunFor(0.5f);
            Assert.DoesNotContain("Reach the level's target", Commands.Show());
            Assert.Contains("[LevelList]", Commands.Show());
            // The second Escape removes the list at once, and the map scene stays.
            Commands.Run("key Escape");
            Assert.DoesNotContain("[LevelList]", Commands.Show());
            EngineHost.RunFor(1f);
            Assert.Equal("Level", EngineHost.ActiveScene);

            // On the bare map, Escape leaves for the main menu, whose Play button brings the map
            // back with level 1 open.
            Commands.Run("key Escape");
            EngineHost.RunFor(1f);
            Assert.Equal("MainMenu", EngineHost.ActiveScene);
            Assert.Null(GameObject.Find("MapCanvas"));
            Commands.Run("click Play");
            EngineHost.RunFor(1f);
            Assert.Contains("Level 1: open", Commands.Show());
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
