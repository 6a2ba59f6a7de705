/*
 * Checks the player's saved data without a game scene: lives and the unlimited-life timer,
 * inventory counts, item unlocks by level, run counting in the combat history, first-time flags
 * and the rate offer. Each test reaches the data through the Player, LevelManager and analytics
 * singletons. The last test writes state, clears the engine host and boots again from m_dataDir,
 * so its asserts read only what was saved.
 */
using System;
using System.Linq;
using SolneDex;
using SolneDex.Analytics;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerDataTests : TestWorld
    {
        [Fact]
        public void LivesRunOutAndComeBackAndUnlimitedModeKeepsThem()
        {
            var player = Player.Instance;
            // At the start RestoreHealth leaves MaxHealth lives, while from zero it gives back
            // only one.
            player.RestoreHealth();
            Assert.Equal(Player.MaxHealth, player.GetHealthCount());
            // Consuming all MaxHealth lives at once succeeds; with none left, a single consume
            // fails.
            Assert.True(player.ConsumeHealth(Player.MaxHealth));
            Assert.False(player.ConsumeHealth());
            Assert.Equal(0, player.GetHealthCount());
            player.RestoreHealth();
            Assert.Equal(1, player.GetHealthCount());
            // The end time is stored under EndKey as UTC ticks in a string; one hour ahead turns
            // unlimited mode on.
            PlayerPrefs.SetString(PlayerUnlimitedLife.EndKey, (DateTime.UtcNow + TimeSpan.FromHours(1)).Ticks.ToString());
            Assert.True(player.m_playerUnlimitedLife.IsUnlimitedHealthMode);
            // In unlimited mode a consume of 3 succeeds with only one life held, and the count
            // doesn't drop.
            Assert.True(player.ConsumeHealth(3));
            Assert.Equal(1, player.GetHealthCount());
        }

        [Fact]
        public void CoinsAndItemsAddAndConsumeAndAConsumeBeyondTheCountFails()
        {
            var inventory = Player.Instance.m_inventory;
            inventory.AddItem(GameItem.Type.Coin, 100);
            Assert.True(inventory.ConsumeItem(GameItem.Type.Coin, 60));
            // 100 - 60 leaves 40; asking for 41 fails and takes nothing, so 40 remain.
            Assert.False(inventory.ConsumeItem(GameItem.Type.Coin, 41));
            Assert.Equal(40, inventory.GetItemCount(GameItem.Type.Coin));
            inventory.AddItem(GameItem.Type.BombBubble, 2);
            inventory.AddItem(GameItem.Type.Award10, 1);
            // Clears the bomb bubbles but leaves Award10 and the coins.
            Player.Instance.ConsumeUnusedGameItems();
            Assert.Equal(0, inventory.GetItemCount(GameItem.Type.BombBubble));
            Assert.Equal(1, inventory.GetItemCount(GameItem.Type.Award10));
            Assert.Equal(40, inventory.GetItemCount(GameItem.Type.Coin));
        }

        [Fact]
        public void ReachingALevelUnlocksItsItemsOnce()
        {
            // At level 2 these two items are locked, in this order; once one is unlocked, only the
            // other is listed.
            Assert.Equal(new[] { GameItem.Type.AimingLine, GameItem.Type.BombBubble }, GameItemUtil.GetLockedItemListByLevel(2).Select(i => i.m_name));
            Player.Instance.UnlockItem(GameItem.Type.BombBubble);
            Assert.Equal(GameItem.Type.AimingLine, GameItemUtil.GetLockedItemListByLevel(2).Single().m_name);
        }

        [Fact]
        public void CombatHistoryCountsARunOfOneResultPassingOverSurrenders()
        {
            var history = Player.Instance.m_combatHistory;
            history.AddCombatInfo(1, CombatHistory.ResultType.Lose, 42500);
            history.AddCombatInfo(1, CombatHistory.ResultType.Surrent, 3000);
            history.AddCombatInfo(1, CombatHistory.ResultType.Lose, 20000);
            // Lose, Surrent, Lose: skipping the Surrent entry, the run of losses counts 2, so a
            // run of 3 isn't found.
            Assert.True(history.HasContinueResult(CombatHistory.ResultType.Lose, 2, CombatHistory.ResultType.Surrent));
            Assert.False(history.HasContinueResult(CombatHistory.ResultType.Lose, 3, CombatHistory.ResultType.Surrent));
            history.AddCombatInfo(1, CombatHistory.ResultType.Victory, 30000);
            // After a Victory no run of losses is found, not even a run of 1.
            Assert.False(history.HasContinueResult(CombatHistory.ResultType.Lose, 1, CombatHistory.ResultType.Surrent));
            // Every recorded result counts as a play, the Surrent one included.
            Assert.Equal(4, Player.Instance.GetPlayCount());
        }

        [Fact]
        public void FirstTimeHintsAndTheRateOfferFollowThePlayersOwnData()
        {
            var player = Player.Instance;
            Assert.True(player.IsFirstShowTask());
            // IsFirstShowTask is true only on its first call; the call itself marks the task as
            // shown.
            Assert.False(player.IsFirstShowTask());
            Assert.True(player.IsFirstOpenGiftbox());
            player.MarkFirstOpenedGiftbox();
            Assert.False(player.IsFirstOpenGiftbox());
            // The rate offer is due at level 5 but not at level 4.
            Assert.True(player.IsNeedShowRatePopupLevel(5));
            Assert.False(player.IsNeedShowRatePopupLevel(4));
            HtRating.ShowRating();
            player.RecordUserRatedLevel(5);
            // After the user has rated at level 5, the offer isn't due at level 10.
            Assert.False(player.IsNeedShowRatePopupLevel(10));
            Assert.Equal(1, PlayerPrefs.GetInt(HtRating.ShownCountKey));
            Assert.Equal(3, player.GetPlayFreeVideoMaxCountByRate());
            GameAnalyticsManager.Instance.PassLevel(5);
            // PassLevel writes its event to the debug log, read here as the last message.
            Assert.Equal("Log: Analytics: pass level 5", Debug.Messages.Last());
            Assert.Equal(40, DoubleCoinHelper.GetWinRewardCoins(5, 9000, 2, true));
        }

        [Fact]
        public void ProgressSurvivesARestartOfTheGame()
        {
            Player.Instance.m_inventory.AddItem(GameItem.Type.Coin, 70);
            Player.Instance.ConsumeHealth();
            LevelManager.Instance.UnLockLevel(3, 0);
            LevelManager.Instance.UpdateLevelStatus(2, GameResultType.Win, 1234, 2);
            Player.Instance.m_combatHistory.AddCombatInfo(2, CombatHistory.ResultType.Victory, 5000);
            // The combat history is written to its file explicitly before the restart.
            Player.Instance.m_combatHistory.WriteToFile();

            EngineHost.Clear();
            // Clears the host and boots again from the same m_dataDir, so every value below comes
            // only from saved data.
            Example.Boot.Start(m_dataDir);

            Assert.Equal(70, Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin));
            Assert.Equal(Player.MaxHealth - 1, Player.Instance.GetHealthCount());
            Assert.Equal(3, LevelManager.Instance.m_lastUnlockLevelName);
            Assert.Equal(1234, LevelManager.Instance.GetLevelStatus(2).m_highestScore);
            // Only the one history entry written before the restart is counted.
            Assert.Equal(1, Player.Instance.GetPlayCount());
            Assert.True(Player.Instance.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Victory, 1, CombatHistory.ResultType.Surrent));
        }
    }
}
