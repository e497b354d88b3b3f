/*
 * Loads every one of the 30 level files through the level menu's levels and checks each against
 * what the level itself declares: as many waves as its info text names, each wave with enemies, a
 * bomber only on bombing levels, at least one other player, players inside the 1024 by 768 screen,
 * and ground objects with valid island types.
 */
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Xunit;

namespace Flight.Tests
{
    public class LevelFileTests
    {
        [Fact]
        public void EveryLevelFileLoadsWithTheWavesAndBomberItsLevelSays()
        {
            using (GameDriver driver = new GameDriver())
            {
                for (int number = 1; number <= 30; number++)
                {
                    Level level = driver.Level(number);
                    // LoadLevel is given the 1024 by 768 layout that the player-position check
                    // below also uses.
                    Assert.True(level.LoadLevel(driver.Game.Content, 1024, 768));

                    // A waves level says its count in its info text, as "Defeat 4 waves of enemies".
                    int waves = level.levelType == LevelType.Waves ? int.Parse(Regex.Match(level.LevelInfo, @"\d+").Value) : 0;
                    Assert.Equal(waves, level.Waves.Count);
                    Assert.All(level.Waves, wave => Assert.NotEmpty(wave.enemies));

                    Assert.Equal(level.levelType == LevelType.Bombing, level.GetBomber() != null);
                    // Besides any bomber, each level must hold at least one fighter.
                    Assert.Contains(level.Players, p => p != level.GetBomber());
                    Assert.All(level.Players, p => Assert.True(new Rectangle(0, 0, 1024, 768).Contains(p.Pos)));

                    // Each island names an image of the background; island17 has none.
                    Assert.NotEmpty(level.GroundObjects);
                    // Types are zero-based, so island17 is type 16 and is excluded on the next
                    // line.
                    Assert.All(level.GroundObjects, o => Assert.InRange(o.Type, 0, 42));
                    Assert.DoesNotContain(level.GroundObjects, o => o.Type == 16);
                }
            }
        }
    }
}
