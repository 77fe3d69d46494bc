// Stand-in for SocialConnector (posting to the Twitter/Facebook/LINE apps): prints the post; whether the user
// cancels it comes from the SNS_POST setting (posted | cancelled, default posted).
using System;

/// <summary>Posting through the SNS apps.</summary>
public static class SocialConnector
{
	public enum ServiceType { TWITTER, FACEBOOK, LINE }

	private static bool f_posted;

	/// <summary>Hands the post to the app; it finishes at once.</summary>
	public static void PostMessage(ServiceType type, string text, string url, string imagePath)
	{
		Console.WriteLine("[SocialConnector] post to " + type + ": " + text + " " + url + " image=" + imagePath);
		f_posted = true;
	}

	public static bool IsPosted() { return f_posted; }

	/// <summary>The user cancelled in the app (read at each call).</summary>
	public static bool IsCancelled()
	{
		string value = Environment.GetEnvironmentVariable("SNS_POST");
		return value != null && value.Trim().ToLowerInvariant() == "cancelled";
	}
}
