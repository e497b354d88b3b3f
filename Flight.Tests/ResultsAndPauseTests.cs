/*
 * Checks what happens after a level ends: medals are saved to storage only when better than the
 * saved one, and the results screen's restart, next-level and menu buttons work, with the music
 * stopped on results and playing again on the main menu. It also covers the pause menu's resume,
 * mute, restart and main-menu buttons. Wins are forced by setting points and emptying the wave
 * list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Flight.Tests
{
    public class ResultsAndPauseTests
    {
        static void WinLevel(GameDriver driver, int points)
        {
            GameDriver.Set(driver.Game, "points", points);
            GameDriver.Get<List<Wave>>(driver.Game, "waves").Clear();
            // With no waves left, the results must show within 10 frames.
            Assert.True(driver.RunUntil(() => driver.State == GameState.ShowResults, 10));
        }

        static LevelStatus SavedStatus(GameDriver driver, int number)
        {
            // A fresh level menu reads the statuses back from storage, so this shows what was
            // saved, not the game's copy in memory.
            LevelMenu menu = new LevelMenu(new Rectangle(0, 0, 1024, 768), driver.Game.Content);
            return GameDriver.Get<List<Level>>(menu, "Levels")[number - 1].levelStatus;
        }

        [Fact]
        public void ABetterMedalIsSavedAndAWorseOneKeepsIt()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                WinLevel(driver, 1300);
                Assert.Equal(LevelStatus.Bronze, SavedStatus(driver, 1));

                driver.Tap(352, 598);
                WinLevel(driver, 2300);
                Assert.Equal(LevelStatus.Gold, SavedStatus(driver, 1));

                driver.Tap(352, 598);
                // 1800 earns silver for this run, but the saved gold and the gold on the level are
                // both kept.
                WinLevel(driver, 1800);
                Assert.Equal(LevelStatus.Silver, driver.Results.LvlStat);
                Assert.Equal(LevelStatus.Gold, driver.Level(1).levelStatus);
                Assert.Equal(LevelStatus.Gold, SavedStatus(driver, 1));
            }
        }

        [Fact]
        public void ResultsScreenRestartsGoesToTheNextLevelAndBackToTheMenuWithItsMusic()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                WinLevel(driver, 1300);
                driver.Tap(352, 598);
                Assert.Equal(GameState.Playing, driver.State);
                // Restarting resets points to 0.
                Assert.Equal(0, GameDriver.Get<int>(driver.Game, "points"));

                WinLevel(driver, 1300);
                // After the last level there is no next one: the results screen stays on it.
                GameDriver.Set(driver.Game, "currLevel", driver.Level(30));
                driver.Tap(672, 598);
                Assert.Equal(GameState.ShowResults, driver.State);
                Assert.Same(driver.Level(30), GameDriver.Get<Level>(driver.Game, "currLevel"));

                GameDriver.Set(driver.Game, "currLevel", driver.Level(1));
                // Level 2 can be entered because the earlier win gave level 1 a medal.
                driver.Tap(672, 598);
                Assert.Equal(GameState.Playing, driver.State);
                Assert.Same(driver.Level(2), GameDriver.Get<Level>(driver.Game, "currLevel"));

                driver.Players.Clear();
                Assert.True(driver.RunUntil(() => driver.State == GameState.ShowResults, 10));
                // The music is stopped on the results screen; the menu button at 512, 598 restarts
                // it.
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                driver.Tap(512, 598);
                Assert.Equal(GameState.MainMenu, driver.State);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void PauseMenuResumesMutesRestartsAndGoesToTheMainMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                // The pause button sits at 45, 47; in the pause menu, 372, 512 and 652 at y 425
                // are restart, resume and main menu, and 437, 543 is mute.
                driver.Tap(45, 47);
                Assert.Equal(GameState.Pause, driver.State);
                driver.Tap(512, 425);
                Assert.Equal(GameState.Playing, driver.State);

                driver.Tap(45, 47);
                driver.Tap(437, 543);
                Assert.Equal(GameState.Pause, driver.State);
                Assert.True(GameDriver.Get<bool>(driver.Game, "MuteSounds"));

                // Points are set first so the restart's reset back to 0 can be seen.
                GameDriver.Set(driver.Game, "points", 999);
                driver.Tap(372, 425);
                Assert.Equal(GameState.Playing, driver.State);
                Assert.Equal(0, GameDriver.Get<int>(driver.Game, "points"));

                driver.Tap(45, 47);
                driver.Tap(652, 425);
                Assert.Equal(GameState.MainMenu, driver.State);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }
    }
}
