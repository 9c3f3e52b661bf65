using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

namespace Framework.Util
{
	/// <summary>
	/// Co the dung SDK AdMob Ads hoac StartApp Ads tuy duoc dang ky.
	/// </summary>
	public class AdsManager : MonoBehaviour
	{
		private GoogleMobileAds.Api.BannerView bvBottom;
		private GoogleMobileAds.Api.InterstitialAd iaFully;

		private string admobBannerId = "ca-app-pub-0000000000000000/0000000000";
		private string admobFullyId = "ca-app-pub-0000000000000000/1111111111";

		private bool swapAds = true;

		private int SHOW_BANNER_TIME_RELAY = 30;							// seconds
		private int SHOW_INTERVAL_TIME_SEQ = 180;									// seconds

		private void Awake ()
		{
			/// Display Banner.
			bvBottom = new GoogleMobileAds.Api.BannerView (admobBannerId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
			bvBottom.LoadAd (getAdRequest ());
			// The banner loads hidden; the rotation coroutine shows it after the first delay.
			bvBottom.Hide ();

			/// Display Interstitial.
			iaFully = new InterstitialAd (admobFullyId);
			iaFully.AdClosed += OnInterstitialClosed;
			iaFully.LoadAd (getAdRequest ());

			// StartApp is initialised and preloaded so its first interstitial slot has an ad.
			StartApp.StartAppWrapper.init ();
			StartApp.StartAppWrapper.loadAd ();
		}

		void Start ()
		{
			StartCoroutine (ieShowBanner (SHOW_BANNER_TIME_RELAY));
			StartCoroutine (ieShowInterstitial (SHOW_INTERVAL_TIME_SEQ));
		}

		/// <summary>
		/// Quang cao banner xuat norvetro tung khoang thoi gian chen.
		/// </summary>
		/// <param name="timeRelay">Time relay.</param>
		private IEnumerator ieShowBanner (int timeRelay)
		{
			// First banner appears after the delay, then alternates between networks every 120
			// seconds.
			yield return new WaitForSeconds (timeRelay);

			bool sw = true;

			while (true) {

				// The other network's banner is removed before showing one, so only one occupies
				// the bottom.
				if (sw) {
					StartApp.StartAppWrapper.removeBanner (StartApp.StartAppWrapper.BannerPosition.BOTTOM);
					bvBottom.Show ();
				} else {
					bvBottom.Hide ();
					StartApp.StartAppWrapper.addBanner (StartApp.StartAppWrapper.BannerType.AUTOMATIC, StartApp.StartAppWrapper.BannerPosition.BOTTOM);
				}

				sw = !sw;

				yield return new WaitForSeconds (120);
			}
		}

		private IEnumerator ieShowInterstitial (int timeInterval)
		{
			// Shows one right away on start, then every interval, alternating networks.
			while (true) {
				ShowInterstitial ();
			
				yield return new WaitForSeconds (timeInterval);
			}
		}


		/// <summary>
		/// Show the AdMob interstitial ad.
		/// </summary>
		public void ShowAdmobIA ()
		{
			// Skipped when not loaded; the turn still passes to the other network.
			if (iaFully.IsLoaded ()) {
				iaFully.Show ();
			}
		}


		/// <summary>
		/// Link event hook.
		/// </summary>
		private void OnInterstitialClosed (object obj, System.EventArgs e)
		{
			// Reloads after closing so the next AdMob turn has an ad ready.
			iaFully.LoadAd (getAdRequest ());
		}

		/// <summary>
		/// Show the StartApp interstitial ad, then load the next one.
		/// </summary>
		public void ShowStartappIA ()
		{
			StartApp.StartAppWrapper.showAd ();
			StartApp.StartAppWrapper.loadAd ();
		}

		public void ShowInterstitial ()
		{
			if (swapAds) {
				ShowAdmobIA ();
			} else {
				ShowStartappIA ();
			}

			// Alternates every call, whether or not an ad was shown.
			swapAds = !swapAds;
		}

		/// <summary>
		/// Lay doi tuong Quang cao request.
		/// </summary>
		/// <returns>The ad request.</returns>
		private GoogleMobileAds.Api.AdRequest getAdRequest ()
		{
			return new GoogleMobileAds.Api.AdRequest.Builder ().Build ();
		}
	}

}
