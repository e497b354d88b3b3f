using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Gms.Ads;

namespace Flight
{
	/// <summary>
	/// Adapts the ads library callbacks into C# events; the base method runs after the handlers.
	/// </summary>
	public class AdMobListener : Android.Gms.Ads.AdListener
	{
		//This is the event declaration

		public delegate void AdLoadedEvent();
		public event AdLoadedEvent AdLoaded;
		public delegate void AdClosedEvent();
		public event AdClosedEvent AdClosed;
		public delegate void AdOpenedEvent();
		public event AdOpenedEvent AdOpened;

		public override void OnAdLoaded()
		{
			// Handlers are optional; with none attached nothing is raised.
			if (AdLoaded != null)
				AdLoaded();//This generates the event to be sent to the delegate

			base.OnAdLoaded();
		}

		public override void OnAdClosed()
		{
			if (AdClosed != null)
				AdClosed();//This generates the event to be sent to the delegate
			base.OnAdClosed();
		}

		public override void OnAdOpened()
		{
			if (AdOpened != null)
				AdOpened();//This generates the event to be sent to the delegate
			base.OnAdOpened();
		}

	}
}
