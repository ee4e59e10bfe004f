// Stand-in for the Appodeal ad SDK: a plain interstitial with no network. cache makes one ready,
// show uses it up, and the player closes it at once.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        static IInterstitialAdListener listener;
        static bool loaded;

        public static void disableLocationPermissionCheck() { }
        public static void initialize(string appKey, int adTypes) { }
        public static void setLogging(bool logging) { }
        public static void setAutoCache(int adTypes, bool autoCache) { }
        public static void setInterstitialCallbacks(IInterstitialAdListener interstitialListener) => listener = interstitialListener;

        public static void cache(int adTypes)
        {
            loaded = true;
            listener?.onInterstitialLoaded();
        }

        public static bool isLoaded(int adTypes) => loaded;

        public static void show(int adTypes)
        {
            loaded = false;
            Debug.Log("Appodeal: interstitial shown");
            listener.onInterstitialShown();
            listener.onInterstitialClosed();
        }
    }
}
