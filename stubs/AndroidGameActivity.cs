// Stand-in for MonoGame's Android activity base, which the desktop platform lacks. On Android,
// MonoGame's platform puts the game's view (an Android View over the touch screen) into the game's
// services; the desktop platform has no such view, so this stand-in makes one for the game the
// activity shows: the game being created, which is MonoGame's internal Game.Instance.
using System.Reflection;
using Android.Views;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Android.App.Activity
    {
        public new void SetContentView(View view)
        {
            if (view == null)
            {
                Game game = (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                view = new View(game);
            }
            base.SetContentView(view);
        }
    }
}
