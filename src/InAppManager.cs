/*
 * Handles the purchase buttons. Awake starts billing, and the full purchase requests a product by
 * its id. The reward path plays a video ad and, only when the view is completed, calls Add5List
 * and writes a flag to ObscuredPrefs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class InAppManager : MonoBehaviour {

    public DataManager dataManager;

    void Awake()
    {
        GameBillingManagerExample.init();
    }

    public void Premium5Purchase()
    {
        VungleSupportMgr.GetInstance.ShowVideoVangle();

        // A new handler is added on each call.
        Vungle.onAdFinishedEvent += (args) =>
        {
            if (args.IsCompletedView == true)
            {
                Free5Add();
            }
        };
    }

    public void Free5Add()
    {
        dataManager.Add5List();
        ObscuredPrefs.SetInt("FIVEP", 12);
    }

    public void Premium50Purchase()
    { 

    }

    public void PremiumAllPurchase()
    {
        GameBillingManagerExample.purchase("com.pelnetro.multiserverlite.inapp");
    }

}
