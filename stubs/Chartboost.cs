// Stand-in for the Chartboost ad service's plug-in, which is not rebuilt: it keeps the app id and
// whether its More Apps page is open; no ad is fetched or shown.
namespace Chartboost {
	public static class CBBinding {
		public static string appId;
		public static bool moreAppsOpen;

		public static void init (string appId, string appSignature) {
			CBBinding.appId = appId;
		}

		public static void showMoreApps () {
			moreAppsOpen = true;
		}

		// The back key closes an open page first.
		public static bool onBackPressed () {
			bool wasOpen = moreAppsOpen;
			moreAppsOpen = false;
			return wasOpen;
		}
	}
}
