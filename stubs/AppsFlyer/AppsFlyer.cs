// Stand-in for the AppsFlyer SDK (install tracking service): plain replacement; prints what it was given.
using System;

/// <summary>Tracking service settings.</summary>
public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { Console.WriteLine("[AppsFlyer] dev key " + key); }
	public static void setAppID(string appID) { Console.WriteLine("[AppsFlyer] app ID " + appID); }
	public static void setIsDebug(bool debug) { Console.WriteLine("[AppsFlyer] debug " + debug); }

	/// <summary>The conversion data would come back to objectName.callbackMethod (never here).</summary>
	public static void loadConversionData(string objectName, string callbackMethod, string callbackErrorMethod)
	{
		Console.WriteLine("[AppsFlyer] load conversion data -> " + objectName + "." + callbackMethod + " / " + callbackErrorMethod);
	}
}
