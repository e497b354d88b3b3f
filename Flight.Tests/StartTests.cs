/*
 * Checks the start of the app: the game opens on the main menu with all content loaded and music
 * playing. The main menu's buttons are tapped at the centres its layout gives and its planes fly
 * and reset, and the help screen pages through and returns to the screen it was opened from.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Flight.Tests
{
    public class StartTests
    {
        [Fact]
        public void ActivityStartsTheGameOnTheMainMenuWithAllContentLoaded()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Frames(3);
                Assert.Equal(GameState.MainMenu, driver.State);
                // An empty error message means content loaded without reporting an error.
                Assert.Equal(string.Empty, GameDriver.Get<string>(driver.Game, "errorMsg"));
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void MainMenuPlaysUpgradesMutesAndFliesItsPlanes()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenu menu = GameDriver.Get<MainMenu>(driver.Game, "mainMenu");
                PathUnit plane = GameDriver.Get<System.Collections.Generic.List<PathUnit>>(menu, "Planes")[0];
                Vector2 start = plane.Pos;
                driver.Frames(10);
                // The first plane climbs from below the screen, so its Y falls.
                Assert.True(plane.Pos.Y < start.Y - 10);

                // The mute button spans x 413 to 461 and y 390 to 438, so 437, 414 is its centre;
                // a second tap unmutes.
                driver.Tap(437, 414);
                Assert.True(menu.MuteSounds);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                driver.Tap(437, 414);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);

                // The upgrade button spans y 492 to 556 around x 512, so 524 is its middle row.
                driver.Tap(512, 524);
                Assert.Equal(GameState.ShowUpgradeDialog, driver.State);

                // The state is set back by hand, since the upgrade dialog left the main menu.
                driver.Game.gameState = GameState.MainMenu;
                driver.Tap(512, 313);
                Assert.Equal(GameState.LevelMenu, driver.State);

                menu.ResetPlanes();
                Assert.Equal(plane.StartPos, plane.Pos);
            }
        }

        [Fact]
        public void HelpScreenPagesThroughAndClosesBackToWhereItWasOpened()
        {
            using (GameDriver driver = new GameDriver())
            {
                HelpScreen help = GameDriver.Get<HelpScreen>(driver.Game, "helpScreen");
                // The help button is 75 right of the panel's centre, at 587.
                driver.Tap(587, 414);
                Assert.Equal(GameState.HelpScreenMenu, driver.State);
                for (int page = 1; page <= 3; page++)
                    driver.Tap(791, 574);
                // Next is hidden on the last page, so the third press does not turn it.
                Assert.Equal(2, help.pageCounter);
                driver.Tap(233, 574);
                Assert.Equal(GameState.MainMenu, driver.State);

                driver.StartLevel(1);
                driver.Tap(45, 47);
                // The pause menu's help button returns to Pause when closed, and it starts at the
                // first page again.
                driver.Tap(587, 543);
                Assert.Equal(GameState.HelpScreenLevel, driver.State);
                Assert.Equal(0, help.pageCounter);
                driver.Tap(233, 574);
                Assert.Equal(GameState.Pause, driver.State);
            }
        }
    }
}
