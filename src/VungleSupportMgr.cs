/*
 * Initializes the video ad SDK at Start with per-platform app IDs and plays an ad on request.
 * GetInstance finds the scene's component on first use, and logs and returns null if there is
 * none.
 */
using UnityEngine;

public class VungleSupportMgr : MonoBehaviour {

	public string Android_String = "";
	public string IOS_String = "YOUR_VUNGLE_IOS_APP_ID";

	static VungleSupportMgr instance;

	public static VungleSupportMgr GetInstance
	{
		get {
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(VungleSupportMgr)) as VungleSupportMgr;
				if(instance == null)
				{
					Debug.Log("Nothing");
					return null;
				}
			}
			return instance;
		}
	}

	// Use this for initialization
	void Start () {
		Vungle.init(Android_String, IOS_String, "");
	}

	void onAdStartEvent ()
	{
		Debug.Log("Vungle Start");
	}
	
	void onAdEndEvent ()
	{
		Debug.Log("Vungle End");
	}
	

	public void ShowVideoVangle()
	{
		Vungle.playAd(false, "", 6);
	}
}
