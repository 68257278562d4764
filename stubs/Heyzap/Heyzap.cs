// Stand-in for the Heyzap ad SDK: no network, nothing shown. It remembers what it was told. An
// interstitial is available once started; a rewarded ad after Fetch, until it is shown. Show reports
// "show" then "hide" and never a completed view, since nobody watches here; the listeners are kept
// so that a test's own call can report one.
namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;
		public static string publisherId;
		public static bool gdprConsent;

		// A new start has no rewarded ad fetched yet.
		public static void Start(string publisher, int flags) {
			publisherId = publisher;
			HZIncentivizedAd.fetched = false;
		}
		public static void SetGdprConsent(bool consent) { gdprConsent = consent; }
	}

	public static class HZInterstitialAd {
		public delegate void AdDisplayListener(string adState, string adTag);
		public static AdDisplayListener listener;
		public static int shows;

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
		public static bool IsAvailable() => HeyzapAds.publisherId != null;

		public static void Show() {
			shows++;
			listener?.Invoke("show", "");
			listener?.Invoke("hide", "");
		}
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string adState, string adTag);
		public static AdDisplayListener listener;
		public static int shows;
		internal static bool fetched;

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
		public static void Fetch() { fetched = true; }
		public static bool IsAvailable() => fetched;

		public static void Show() {
			fetched = false;
			shows++;
			listener?.Invoke("show", "");
			listener?.Invoke("hide", "");
		}
	}

	public class HZBannerShowOptions {
		public string Position;
	}

	public static class HZBannerAd {
		public static string position;
		public static void ShowWithOptions(HZBannerShowOptions options) { position = options.Position; }
	}
}
