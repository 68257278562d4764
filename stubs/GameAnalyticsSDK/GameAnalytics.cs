// Stand-in for the GameAnalytics SDK: it remembers that it was initialized and sends nothing.
namespace GameAnalyticsSDK {
	public static class GameAnalytics {
		public static bool initialized;
		public static void Initialize() { initialized = true; }
	}
}
