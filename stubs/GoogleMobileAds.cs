// Stand-in for the AdMob SDK (GoogleMobileAds.Api): not an ad service. It shows no ads; it prints
// what it was asked to show, and an interstitial is closed at once.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build () { return new AdRequest (); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize ();
	}

	public enum AdPosition { Bottom }

	public class BannerView
	{
		public BannerView (string adUnitId, AdSize size, AdPosition position) { }

		public void LoadAd (AdRequest request) { }
		public void Show () { Console.WriteLine ("[ads] AdMob banner shown"); }
		public void Hide () { }
	}

	public class InterstitialAd
	{
		private bool loaded;

		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd (string adUnitId) { }

		public void LoadAd (AdRequest request) { loaded = true; }
		public bool IsLoaded () { return loaded; }

		public void Show ()
		{
			loaded = false;
			Console.WriteLine ("[ads] AdMob interstitial shown");
			if (AdClosed != null) {
				AdClosed (this, EventArgs.Empty);
			}
		}
	}
}
