// Stand-in for the local notification plugin (Android notifications): plain replacement; prints what is scheduled.
using System;

/// <summary>Local notifications.</summary>
public static class Notification
{
	public static void Play(string title, string message, long delayMilliseconds)
	{
		Console.WriteLine("[Notification] in " + delayMilliseconds + " ms: " + title + " / " + message);
	}

	public static void Cancel() { Console.WriteLine("[Notification] cancel all"); }
}
