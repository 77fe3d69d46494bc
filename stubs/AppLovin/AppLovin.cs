// Stand-in for the AppLovin SDK (ad network behind AdMob): plain replacement; prints that it started.
using System;

/// <summary>Ad network start.</summary>
public static class AppLovin
{
	public static void InitializeSdk() { Console.WriteLine("[AppLovin] SDK initialized"); }
}
