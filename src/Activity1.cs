using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Gms.Ads;

namespace Flight
{
    /// <summary>
    /// The app's activity: it creates the game, hands it the activity and an interstitial ad,
    /// shows the game's view and runs the game.
    /// </summary>
    [Activity(Label = "Flight", MainLauncher = true)]
    public class Activity1 : Microsoft.Xna.Framework.AndroidGameActivity
    {
        /// <summary>
        /// The publisher's interstitial ad unit id, to be filled in before release.
        /// </summary>
        public const string InterstitialAdUnitId = "";

        InterstitialAd interstitial;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            CreateGame().Run();
        }

        /// <summary>
        /// Creates the game with this activity and a loaded interstitial ad, and shows its view.
        /// </summary>
        public Game1 CreateGame()
        {
            // The ad is loaded at once, and again each time it is closed, so a loaded ad is
            // ready for the next level start.
            AdMobListener listener = new AdMobListener();
            listener.AdClosed += LoadAd;
            interstitial = new InterstitialAd(this);
            interstitial.AdUnitId = InterstitialAdUnitId;
            interstitial.AdListener = listener;
            LoadAd();

            Game1 game = new Game1();
            game.activity = this;
            game.intAdView = interstitial;
            SetContentView((View)game.Services.GetService(typeof(View)));
            return game;
        }

        void LoadAd()
        {
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// Opens the store page of this app, where the full version is bought.
        /// </summary>
        public void OpenStore()
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + PackageName));
            StartActivity(intent);
        }
    }
}
