/*
 * Plays levels to their end and checks the results screen's victory flag, medal, completion flag,
 * message and next-medal hint, plus what is kept on the level menu's levels. Each kind of level
 * has its own ending: cleared waves, a survival kill goal, a bombed target or a lost bomber, and a
 * timer with an escape or a civil loss. Instead of real play, tests set the game's private fields
 * (points, waves, TimeLeft, CivilDestroyed) or empty the player list, then run frames until
 * ShowResults. A second attempt in a test starts over through the results screen's restart button
 * at 352, 598.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace Flight.Tests
{
    public class LevelEndTests
    {
        /// <summary>
        /// Fails if the results screen has not appeared within 400 frames.
        /// </summary>
        static void AssertResults(GameDriver driver, bool victory, LevelStatus medal, bool completed)
        {
            Assert.True(driver.RunUntil(() => driver.State == GameState.ShowResults, 400));
            Assert.Equal(victory, driver.Results.Victory);
            Assert.Equal(medal, driver.Results.LvlStat);
            Assert.Equal(completed, driver.Results.LevelCompleted);
        }

        [Fact]
        public void WavesLevelIsWonByClearingEveryWaveAndLostWithNoFighterLeft()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                // 1300 points is past level 1's bronze threshold, which the CheckConditions test
                // puts at 1250, but short of silver.
                GameDriver.Set(driver.Game, "points", 1300);
                // An empty wave list counts as every wave defeated.
                GameDriver.Get<List<Wave>>(driver.Game, "waves").Clear();
                AssertResults(driver, true, LevelStatus.Bronze, true);
                // The medal is also written to the level menu's own level, not only shown on the
                // results screen.
                Assert.Equal(LevelStatus.Bronze, driver.Level(1).levelStatus);
            }
            using (GameDriver driver = new GameDriver())
            {
                driver.StartLevel(1);
                driver.Players.Clear();
                AssertResults(driver, false, LevelStatus.Uncompleted, false);
            }
        }

        [Fact]
        public void SurvivalEndsWithNoFighterLeftAndIsWonByTheKillGoal()
        {
            using (GameDriver driver = new GameDriver())
            {
                // Level 2 opens only once level 1 has a medal, so one is given here first.
                driver.Level(1).levelStatus = LevelStatus.Bronze;
                driver.StartLevel(2);
                driver.Frames(10);
                // Ten frames in, survival is still going, so the level does not end at its start.
                Assert.Equal(GameState.Playing, driver.State);
                // 19 kills earn no medal, so the hint offered is the bronze condition; after the
                // restart, 25 kills earn silver.
                driver.Game.killedEnemies = 19;
                driver.Players.Clear();
                AssertResults(driver, false, LevelStatus.Uncompleted, false);
                Assert.Same(driver.Level(2).BronzeCondition, driver.Results.NextCondition);

                driver.Tap(352, 598);
                driver.Game.killedEnemies = 25;
                driver.Players.Clear();
                AssertResults(driver, true, LevelStatus.Silver, true);
            }
        }

        [Fact]
        public void BombingLevelIsWonAtTheTargetAndLostWithTheBomber()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Level(1).levelStatus = LevelStatus.Bronze;
                driver.Level(2).levelStatus = LevelStatus.Bronze;
                driver.StartLevel(3);
                // Read after StartLevel, and read again after the restart below rather than
                // reusing the earlier reference.
                Unit bomber = driver.Level(3).GetBomber();
                // The target scrolls down to the bomber and is bombed once it has passed under.
                Background2 background = GameDriver.Get<Background2>(driver.Game, "background");
                // Y grows downward, so 100 below the bomber means the target has already passed
                // under it.
                background.BombingLocation.Y = bomber.Pos.Y + 100;
                AssertResults(driver, true, LevelStatus.Gold, true);

                // A hint left by a lost level 2 is not shown again.
                driver.Results.NextCondition = driver.Level(2).BronzeCondition;
                driver.Tap(352, 598);
                bomber = driver.Level(3).GetBomber();
                // A negative health counts as a lost bomber.
                bomber.Health = -1;
                AssertResults(driver, false, LevelStatus.Uncompleted, false);
                Assert.Equal("Bomber lost", driver.Results.sMsg);
                Assert.Null(driver.Results.NextCondition);
            }
        }

        /// <summary>
        /// The timed kinds of level are all of the full version, so their rules are played on the
        /// first level's map, given that kind, its timer and medals for the fighters kept.
        /// </summary>
        static GameDriver StartTimedLevel(LevelType type)
        {
            GameDriver driver = new GameDriver();
            Level level = driver.Level(1);
            level.levelType = type;
            // Three minutes, so the timer does not end the level unless a test shortens TimeLeft.
            level.TimeLeft = new TimeSpan(0, 3, 0);
            level.BronzeCondition = new MedalConditions { PlayersLeft = 1 };
            level.SilverCondition = new MedalConditions { PlayersLeft = 3 };
            // Medals here depend only on fighters kept: 1, 3 or 5.
            level.GoldCondition = new MedalConditions { PlayersLeft = 5 };
            // A loss must not show the hint of an earlier results screen, here a lost level 2's.
            driver.Results.NextCondition = driver.Level(2).BronzeCondition;
            driver.StartLevel(1);
            driver.Frames(5);
            Assert.Equal(GameState.Playing, driver.State);
            // Nor its medals.
            driver.Results.LvlStat = LevelStatus.Gold;
            // The caller owns the returned driver and disposes it.
            return driver;
        }

        [Fact]
        public void EnemyBombersLevelIsWonByTheTimerAndLostByAnEscape()
        {
            using (GameDriver driver = StartTimedLevel(LevelType.EnemyBombers))
            {
                // The enemy starts 110 below the bottom edge of the 768-high layout and keeps
                // heading down, so it counts as escaped.
                driver.Enemy(new Vector2(500, 768 + 110), new Vector2(0, 0.015f));
                AssertResults(driver, false, LevelStatus.Uncompleted, false);
                Assert.Equal("Enemy Bomber got away", driver.Results.sMsg);
                Assert.Null(driver.Results.NextCondition);
                // A loss leaves the level's status as it was before the attempt.
                Assert.Equal(LevelStatus.Playable, driver.Level(1).levelStatus);
                // After a loss the next-level button does nothing, and the results screen stays.
                driver.Tap(672, 598);
                Assert.Equal(GameState.ShowResults, driver.State);

                driver.Tap(352, 598);
                // 900 ms runs out within a few frames. Level 1 starts with three fighters (one
                // reinforcement makes four in the play tests), so keeping them all meets silver's
                // 3 but not gold's 5.
                GameDriver.Set(driver.Game, "TimeLeft", TimeSpan.FromMilliseconds(900));
                AssertResults(driver, true, LevelStatus.Silver, true);
                Assert.Equal(LevelStatus.Silver, driver.Level(1).levelStatus);
            }
        }

        [Fact]
        public void CivilLevelIsWonByTheTimerAndLostWithTheCivilPlane()
        {
            using (GameDriver driver = StartTimedLevel(LevelType.Civil))
            {
                // The flag is set directly, just as losing the civil plane would set it.
                GameDriver.Set(driver.Game, "CivilDestroyed", true);
                AssertResults(driver, false, LevelStatus.Uncompleted, false);
                Assert.Equal("Civil plane destroyed", driver.Results.sMsg);
                Assert.Null(driver.Results.NextCondition);

                driver.Tap(352, 598);
                GameDriver.Set(driver.Game, "TimeLeft", TimeSpan.FromMilliseconds(900));
                AssertResults(driver, true, LevelStatus.Silver, true);
            }
        }

        /// <summary>
        /// With gold also needing 5 enemies shot, the first argument is compared with EnemiesShot
        /// and the third with points. 4 and 3000 miss gold, 5 and 1250 reach bronze, and 1249
        /// reaches nothing. The ref argument receives the tier above the one reached, or null at
        /// gold.
        /// </summary>
        [Fact]
        public void CheckConditionsNeedsEveryThresholdOfATierAndHandsOnTheNext()
        {
            using (GameDriver driver = new GameDriver())
            {
                Level level = driver.Level(1);
                level.GoldCondition.EnemiesShot = 5;
                MedalConditions next = null;
                Assert.Equal(LevelStatus.Gold, level.CheckConditions(5, 1, 2250, ref next));
                Assert.Null(next);
                Assert.Equal(LevelStatus.Silver, level.CheckConditions(4, 1, 3000, ref next));
                Assert.Same(level.GoldCondition, next);
                Assert.Equal(LevelStatus.Bronze, level.CheckConditions(5, 1, 1250, ref next));
                Assert.Same(level.SilverCondition, next);
                Assert.Equal(LevelStatus.Uncompleted, level.CheckConditions(5, 1, 1249, ref next));
                Assert.Same(level.BronzeCondition, next);
            }
        }
    }
}
