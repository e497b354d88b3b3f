/*
 * Plays level 1 through touches and direct calls: drawing a route from a fighter, shooting and
 * scoring a kill, collisions within 20 units, reinforcements earned from points, and the
 * interstitial ad shown at a level start. Some checks call game objects directly, such as drawing
 * a route into a render target and updating a new BulletManager, to isolate one rule.
 */
using System;
using System.Collections.Generic;
using Android.Gms.Ads;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Flight.Tests
{
    public class PlayTests
    {
        [Fact]
        public void DraggingFromAFighterDrawsItsRouteAndItFliesAlongIt()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                PathUnit plane = (PathUnit)driver.Players[1];
                Vector2 start = plane.Pos;
                // The finger lands on the plane's nose, 40 above its centre, and rests a moment at
                // the route's end.
                driver.Touch(TouchLocationState.Pressed, start.X, start.Y - 40);
                // Offsets from the start: straight up, then curving right, ending 180 right of the
                // plane and 100 above it.
                foreach (Vector2 step in new[] { new Vector2(0, -40), new Vector2(40, -80), new Vector2(100, -100), new Vector2(180, -100) })
                    driver.Touch(TouchLocationState.Moved, start.X + step.X, start.Y + step.Y);
                driver.Frames(5);
                driver.Touch(TouchLocationState.Released, start.X + 180, start.Y - 100);
                // At least two points are needed for the last segment used below.
                Assert.True(plane.Path.Count >= 2);

                // The route is drawn in the space of the matrix it is given: here half the layout.
                GraphicsDevice device = driver.Game.GraphicsDevice;
                // One colour per pixel of the 1024 by 768 target, row by row, so x, y is at y *
                // 1024 + x.
                Color[] pixels = new Color[1024 * 768];
                using (RenderTarget2D target = new RenderTarget2D(device, 1024, 768))
                {
                    device.SetRenderTarget(target);
                    device.Clear(Color.Black);
                    device.SamplerStates[0] = SamplerState.LinearWrap;
                    PrimitiveBatch batch = GameDriver.Get<PrimitiveBatch>(driver.Game, "primitiveBatch");
                    Texture2D pathTex = GameDriver.Get<Texture2D>(driver.Game, "pathTex");
                    plane.DrawPath(batch, pathTex, Matrix.CreateScale(0.5f));
                    ((PathUnit)driver.Players[0]).DrawPath(batch, pathTex, Matrix.CreateScale(0.5f));
                    device.SetRenderTarget(null);
                    target.GetData(pixels);
                }
                // The midpoint of the last segment, for example (300, 200) and (320, 200) give
                // (310, 200). At scale 0.5 the route passes (155, 100), which must be white, while
                // (310, 200) must stay black.
                Vector2 last = (plane.Path[plane.Path.Count - 2] + plane.Path[plane.Path.Count - 1]) / 2;
                Assert.Equal(Color.White, pixels[(int)(last.Y / 2) * 1024 + (int)(last.X / 2)]);
                Assert.Equal(Color.Black, pixels[(int)last.Y * 1024 + (int)last.X]);

                driver.Frames(60);
                // Sixty frames later the plane has followed its route to the right.
                Assert.True(plane.Pos.X > start.X + 10);
            }
        }

        [Fact]
        public void FightersShootAnEnemyInRangeAndTheKillScores250()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                PathUnit fighter = (PathUnit)driver.Players[1];
                // The enemy starts 100 above the fighter with the same velocity, so it stays in
                // firing range.
                driver.Enemy(fighter.Pos + new Vector2(0, -100), fighter.Velocity);
                Assert.True(driver.RunUntil(() => driver.Game.killedEnemies > 0, 400));
                // Points start at 0 at the level's start, so one kill scores exactly 250.
                Assert.Equal(250, GameDriver.Get<int>(driver.Game, "points"));
                Assert.False(fighter.IsDying());

                // A bullet over two planes at once is spent on one of them.
                BulletManager bullets = new BulletManager();
                // Both targets sit 10 above the fighter, where an upward bullet reaches them in
                // the same update.
                List<AIUnit> targets = new List<AIUnit> { new AIUnit(driver.Game.Content), new AIUnit(driver.Game.Content) };
                targets.ForEach(target => target.Pos = fighter.Pos + new Vector2(0, -10));
                List<Unit> players = new List<Unit> { fighter };
                bullets.AddBullet(fighter, false, new Vector2(0, -1));
                // The game time gives a single elapsed step of 16 ms.
                bullets.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)), ref targets, ref players);
                Assert.Single(targets, target => target.Health == 0);
            }
        }

        [Fact]
        public void PlanesCloserThan20Collide()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                PathUnit fighter = (PathUnit)driver.Players[1];
                // The rammer starts 10 away, inside the 20-unit range; the other enemy starts 30
                // away from the first fighter, outside it.
                AIUnit rammer = driver.Enemy(fighter.Pos + new Vector2(0, -10), fighter.Velocity);
                AIUnit beside = driver.Enemy(driver.Players[0].Pos + new Vector2(-30, 0), fighter.Velocity);
                Assert.True(driver.RunUntil(() => rammer.IsDying(), 40));
                Assert.True(fighter.IsDying());
                Assert.False(beside.IsDying());
                Assert.False(((PathUnit)driver.Players[0]).IsDying());
                // The fighter lost in the collision is counted as one player killed.
                Assert.Equal(1, GameDriver.Get<int>(driver.Game, "killedPlayers"));
            }
        }

        [Fact]
        public void PassingEachReinforcementIntervalAddsOneFighter()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                // With a 1000-point interval, 1500 points has passed one interval and adds a
                // fourth fighter, and 2500 passes a second for a fifth.
                GameDriver.Set(driver.Game, "newLifeInterval", 1000);
                GameDriver.Set(driver.Game, "points", 1500);
                driver.Frames(3);
                Assert.Equal(4, driver.Players.Count);
                GameDriver.Set(driver.Game, "points", 2500);
                driver.Frames(3);
                Assert.Equal(5, driver.Players.Count);
            }
        }

        [Fact]
        public void ALevelStartShowsTheInterstitialOnlyWhenItIsLoaded()
        {
            using (GameDriver driver = new GameDriver())
            {
                AdMobListener listener = (AdMobListener)driver.Game.intAdView.AdListener;
                int opened = 0;
                listener.AdOpened += () => opened++;
                driver.StartLevel(1);
                // An ad opens only once loaded, so the level is restarted until one opens, giving
                // up after 40 starts.
                for (int start = 0; start < 40 && opened == 0; start++)
                    StartAgain(driver);
                Assert.Equal(1, opened);
                // The listener loaded the next ad when this one was closed.
                Assert.True(driver.Game.intAdView.IsLoaded);

                // This ad is never loaded, and 20 more starts do not open it.
                InterstitialAd unloaded = new InterstitialAd(driver.Activity);
                unloaded.AdListener = listener;
                driver.Game.intAdView = unloaded;
                for (int start = 0; start < 20; start++)
                    StartAgain(driver);
                Assert.Equal(1, opened);
            }
        }

        static void StartAgain(GameDriver driver)
        {
            driver.Game.gameState = GameState.LevelMenu;
            // Zeroing the menu's input delay lets the tap act on its first frame instead of after
            // 32.
            driver.Menu.UpdateHalt = 0;
            driver.TapLevel(1);
            Assert.Equal(GameState.Playing, driver.State);
        }
    }
}
