// Stand-in for the billing plug-in's manager (no store here): a purchase answers unpaid and changes
// nothing. Only a test may set answersPaid; then a purchase of the app's one product, all servers,
// keeps ALLP and raises AddAllPurchase.
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public static class GameBillingManagerExample
{
	internal static bool answersPaid;

	public static event Action AddAllPurchase;

	public static void init() => Debug.Log("Billing: connected");

	public static void purchase(string productId)
	{
		if (!answersPaid)
		{
			Debug.Log("Billing: not paid, nothing bought");
			return;
		}
		ObscuredPrefs.SetInt("ALLP", 1);
		Debug.Log("Billing: paid");
		AddAllPurchase?.Invoke();
	}
}
