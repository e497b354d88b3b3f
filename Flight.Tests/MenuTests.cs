/*
 * Checks the level menu's gates: a full-version level opens the upgrade dialog, whose only effect
 * is a request to open the store page, and free levels open only when the level before has a
 * medal. The dialog then closes back to the level menu, whose back button returns to the main
 * menu.
 */
using System;
using System.IO;
using Xunit;

namespace Flight.Tests
{
    public class MenuTests
    {
        [Fact]
        public void LockedLevelOpensTheUpgradeDialogWhichOnlyOpensTheStore()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Tap(512, 313);
                // The level menu ignores taps until its input delay has run out.
                driver.Frames(32);
                driver.TapLevel(6);
                Assert.Equal(GameState.ShowUpgradeDialog, driver.State);

                // The store request shows up as the intent written to console output, so
                // Console.Out is swapped for the tap and restored in finally, so a failed tap
                // cannot leave it redirected.
                TextWriter console = Console.Out;
                StringWriter output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    driver.Tap(400, 400);
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("android.intent.action.VIEW market://details?id=Flight", output.ToString());
                // Opening the store leaves the dialog open and the level still locked.
                Assert.Equal(GameState.ShowUpgradeDialog, driver.State);
                Assert.Equal(LevelStatus.Locked, driver.Level(6).levelStatus);

                // The dialog's close button returns to the level menu, which again waits 32 frames
                // before its back button at 60, 62 responds.
                driver.Tap(779, 242);
                Assert.Equal(GameState.LevelMenu, driver.State);
                driver.Frames(32);
                driver.Tap(60, 62);
                Assert.Equal(GameState.MainMenu, driver.State);
            }
        }

        [Fact]
        public void AMedalOpensTheNextFreeLevelOnly()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Level(1).levelStatus = LevelStatus.Bronze;
                driver.StartLevel(2);
                Assert.Same(driver.Level(2), GameDriver.Get<Level>(driver.Game, "currLevel"));
                // A medal on level 1 opens level 2 only; level 3 is not opened as well.
                Assert.Equal(LevelStatus.Uncompleted, driver.Level(3).levelStatus);

                // A gap in the medals keeps the later levels closed.
                driver.Game.gameState = GameState.LevelMenu;
                driver.Level(2).levelStatus = LevelStatus.Uncompleted;
                driver.Level(3).levelStatus = LevelStatus.Gold;
                driver.Frames(32);
                // Level 3's gold does not open level 4 while level 2 has no medal.
                driver.TapLevel(4);
                Assert.Equal(GameState.LevelMenu, driver.State);

                // The levels of the full version stay locked whatever the medals.
                for (int number = 1; number <= 5; number++)
                    driver.Level(number).levelStatus = LevelStatus.Gold;
                driver.TapLevel(6);
                Assert.Equal(GameState.ShowUpgradeDialog, driver.State);
                // Even with medals on all five free levels, level 6 still opens the upgrade
                // dialog.
                Assert.Equal(LevelStatus.Locked, driver.Level(6).levelStatus);
            }
        }
    }
}
