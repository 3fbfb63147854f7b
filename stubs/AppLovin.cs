// Stand-in for the AppLovin ad SDK: no ads are served here; each call prints what it does.
using UnityEngine;

public static class AppLovin
{
	public static void SetSdkKey(string key) => Debug.Log("AppLovin: SDK key set");
	public static void InitializeSdk() => Debug.Log("AppLovin: initialised");
	public static void PreloadInterstitial() => Debug.Log("AppLovin: interstitial preloaded");
	public static void ShowInterstitial() => Debug.Log("AppLovin: interstitial shown");
}
