// Drives the game frame by frame as the activity joins it, feeding touches the way the touch
// stand-in does, and reads the game's private state.
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Flight.Tests
{
    /// <summary>
    /// Owns one game created through its activity. Tests make a new driver for each scenario inside
    /// a using block, so Dispose releases that game before the next one is made.
    /// </summary>
    class GameDriver : IDisposable
    {
        /// <summary>
        /// Built as a field initializer, so the activity exists before the constructor calls
        /// CreateGame on it.
        /// </summary>
        public readonly Activity1 Activity = new Activity1();
        public readonly Game1 Game;

        /// <summary>
        /// Storage is cleared before CreateGame. The results tests build a fresh level menu to read
        /// medals back from this store, so leftover files would carry medals from one test into the
        /// next.
        /// </summary>
        public GameDriver()
        {
            // Saved level progress is cleared so every test starts from a new install.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null))
                foreach (string file in store.GetFileNames("*.dat"))
                    store.DeleteFile(file);
            Game = Activity.CreateGame();
            // Two frames are run so the game has already updated before a test acts; StartTests
            // relies on this to find it on the main menu.
            Frames(2);
        }

        public GameState State
        {
            get { return Game.gameState; }
        }

        public LevelMenu Menu
        {
            // Fields are read by reflection on each access, so a caller always sees the game's
            // current object, even after the game replaces it.
            get { return Get<LevelMenu>(Game, "levelMenu"); }
        }

        public ResultsMenu Results
        {
            get { return Get<ResultsMenu>(Game, "resultMenu"); }
        }

        public List<Unit> Players
        {
            get { return Get<List<Unit>>(Game, "playerUnits"); }
        }

        public List<AIUnit> Enemies
        {
            get { return Get<List<AIUnit>>(Game, "enemies"); }
        }

        public Level Level(int number)
        {
            // Numbers are 1-based: Level(1) is index 0, and a number past the list's end throws
            // ArgumentOutOfRangeException.
            return Get<List<Level>>(Menu, "Levels")[number - 1];
        }

        /// <summary>
        /// From the main menu: Play, then the level's icon once the menu takes input.
        /// </summary>
        public void StartLevel(int number)
        {
            // On a 1024 by 768 layout, the main menu's play button spans x 463 to 561 and y 264 to
            // 362, so 512, 313 is its centre.
            Tap(512, 313);
            // These frames let the level menu's input delay run out; StartAgain in the play tests
            // skips the wait by zeroing Menu.UpdateHalt instead.
            Frames(32);
            TapLevel(number);
            Assert.Equal(GameState.Playing, State);
        }

        public void TapLevel(int number)
        {
            // Level icons form five columns 150 apart, starting at 203, 165; for example, level 7
            // gives (7 - 1) % 5 = 1 and (7 - 1) / 5 = 1, so the tap lands at 353, 315.
            Tap(203 + (number - 1) % 5 * 150, 165 + (number - 1) / 5 * 150);
        }

        /// <summary>
        /// A plane of the game's own kind, with its textures, heading as the given velocity.
        /// </summary>
        public AIUnit Enemy(Vector2 position, Vector2 velocity)
        {
            AIUnit enemy = new AIUnit(Game.Content);
            enemy.Texture = Game.Content.Load<Texture2D>("enemy1");
            enemy.Smoke = Game.Content.Load<Texture2D>("smoke");
            enemy.AutoPilot = true;
            enemy.Pos = position;
            enemy.Velocity = velocity;
            // The enemy joins the game's own list, so the next frame updates and collides it like
            // a spawned enemy.
            Enemies.Add(enemy);
            return enemy;
        }

        public bool RunUntil(Func<bool> condition, int maxFrames)
        {
            // The condition is checked before each frame, so if it already holds no frame runs; at
            // most maxFrames frames run, and the result is one final check.
            for (int i = 0; i < maxFrames && !condition(); i++)
                Frames(1);
            return condition();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        public void Touch(TouchLocationState state, float x, float y)
        {
            // The point is given in layout units and mapped through the game's ResolutionScale to
            // screen pixels. The following frame lets the game read the touch, so every Touch
            // costs one frame and a Tap costs two.
            Android.Views.View.Touch(state, Vector2.Transform(new Vector2(x, y), Get<Matrix>(Game, "ResolutionScale")));
            Frames(1);
        }

        public void Tap(float x, float y)
        {
            // Press and release land on separate frames; the menus act on the Pressed state.
            Touch(TouchLocationState.Pressed, x, y);
            Touch(TouchLocationState.Released, x, y);
        }

        public static T Get<T>(object owner, string name)
        {
            // A field of another type makes the cast throw, and value types such as int are
            // unboxed.
            return (T)Field(owner, name).GetValue(owner);
        }

        public static void Set(object owner, string name, object value)
        {
            Field(owner, name).SetValue(owner, value);
        }

        static FieldInfo Field(object owner, string name)
        {
            // Private fields declared on a base class are not found by this lookup, so GetValue is
            // then called on null and throws.
            return owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Dispose()
        {
            // Only the game is disposed; the activity is left as it is.
            Game.Dispose();
        }
    }
}
