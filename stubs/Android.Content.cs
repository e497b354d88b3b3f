// Stand-in for Android's Android.Content namespace: only the members that the game calls. There is
// no other app to open here, so StartActivity prints the intent it would open.
using System;

namespace Android.Content
{
    public class Context
    {
        public string PackageName
        {
            get { return GetType().Assembly.GetName().Name; }
        }

        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent.Action + " " + intent.Data);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }
    }
}
