// Stands in for the Heyzap ads SDK: a plain stand-in written for this project; fetch makes an ad ready, show consumes it, no ad is shown.
namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;
		public static void start(string publisherId, int options) { }
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);
		static bool ready;
		static AdDisplayListener listener;
		public static void fetch() { ready = true; }
		public static bool isAvailable() { return ready; }
		public static void setDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
		/// <summary>
		/// Reports a completed view at once; Heyzap plays a video first.
		/// </summary>
		public static void show() {
			if (!ready) { Report("failed"); return; }
			ready = false;
			Report("show");
			Report("incentivized_result_complete");
			Report("hide");
		}
		static void Report(string state) { if (listener != null) listener(state, "default"); }
	}

	public static class HZInterstitialAd {
		public static int ShownCount;
		static bool ready;
		public static void fetch() { ready = true; }
		public static bool IsAvailable() { return ready; }
		public static bool isAvailable() { return ready; }
		public static void Show() { if (ready) { ready = false; ShownCount++; } }
		public static void show() { Show(); }
	}
}
