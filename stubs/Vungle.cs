// Stand-in for the Vungle ad SDK: playAd plays an ad that ends, as a completed view, on the next
// frame, as the SDK calls back later.
using System;
using UnityEngine;

public class AdFinishedEventArgs
{
	public bool IsCompletedView;
}

public static class Vungle
{
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string androidAppId, string iosAppId, string windowsAppId) => Debug.Log("Vungle: initialised");

	public static void playAd(bool incentivized, string placement, int orientation)
	{
		Debug.Log("Vungle: ad playing");
		new GameObject("Vungle Ad").AddComponent<Ad>();
	}

	class Ad : MonoBehaviour
	{
		void Update()
		{
			Destroy(gameObject);
			Debug.Log("Vungle: ad finished");
			onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true });
		}
	}
}
