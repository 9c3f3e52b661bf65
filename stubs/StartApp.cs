// Stand-in for the StartApp ad SDK (StartApp.StartAppWrapper): not an ad service. It shows no
// ads; it keeps whether one is loaded and prints what it was asked to show.
using System;

namespace StartApp
{
	public static class StartAppWrapper
	{
		public enum BannerType { AUTOMATIC }
		public enum BannerPosition { BOTTOM }

		private static bool loaded;

		public static void init () { }
		public static void loadAd () { loaded = true; }

		public static void showAd ()
		{
			loaded = false;
			Console.WriteLine ("[ads] StartApp interstitial shown");
		}

		public static void addBanner (BannerType type, BannerPosition position) { Console.WriteLine ("[ads] StartApp banner shown"); }
		public static void removeBanner (BannerPosition position) { }

		/// <summary>Shows the loaded ad and returns true; false when none is loaded.</summary>
		public static bool onBackPressed (string gameObjectName)
		{
			if (!loaded) {
				return false;
			}
			Console.WriteLine ("[ads] StartApp back ad shown");
			loaded = false;
			return true;
		}
	}
}
