// Stand-in for Android's Android.Views namespace and the phone's touch screen. The game's View is
// a component of the game: while the game runs, the RIGHT mouse button is the finger, so pressing,
// dragging and releasing it become touch Pressed, Moved and Released at the pointer. MonoGame's
// desktop platform delivers no touches, so they go in through its internal TouchPanel.AddEvent.
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Android.Views
{
    public class View : GameComponent
    {
        static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

        bool fingerDown;
        Vector2 lastPosition;

        public View(Game game) : base(game)
        {
            // The view is a window of the game's 1024x768 layout size: on a 1024x768 display (the
            // virtual one of the README) it fills the screen as on a phone.
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
            graphics.IsFullScreen = false;
            graphics.PreferredBackBufferWidth = 1024;
            graphics.PreferredBackBufferHeight = 768;
            game.Services.AddService(typeof(View), this);
            game.Components.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            Vector2 position = new Vector2(mouse.X, mouse.Y);
            bool down = mouse.RightButton == ButtonState.Pressed;

            if (down && !fingerDown)
                Touch(TouchLocationState.Pressed, position);
            else if (down && position != lastPosition)
                Touch(TouchLocationState.Moved, position);
            else if (!down && fingerDown)
                Touch(TouchLocationState.Released, position);

            fingerDown = down;
            lastPosition = position;
        }

        public static void Touch(TouchLocationState state, Vector2 position)
        {
            addEvent.Invoke(null, new object[] { 0, state, position });
        }
    }
}
