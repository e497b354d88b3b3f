// Stand-in for Android's Android.App namespace (Android itself can't be had here): only the members
// that the game calls. Android's own lifecycle call is PerformCreate, which the launcher stand-in
// (Program.cs) makes.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label;
        public bool MainLauncher;
    }

    public class Activity : Context
    {
        public View ContentView { get; private set; }

        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }
    }
}
