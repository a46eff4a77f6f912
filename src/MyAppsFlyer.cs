/*
 * At startup, keeps this object alive across scenes and running in background, then configures
 * AppsFlyer and routes its callbacks to AppsFlyerTrackerCallbacks.
 */
using UnityEngine;

public class MyAppsFlyer : MonoBehaviour {
	
	void Start ()
	{	
		Application.runInBackground = true;
		DontDestroyOnLoad(this);

        AppsFlyer.setIsDebug (true);
        AppsFlyer.setAppID ("YOUR_APP_ID");
        AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY","AppsFlyerTrackerCallbacks");
		AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
	}
}
