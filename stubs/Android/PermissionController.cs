// Stand-in for the Android permission plugin (permissions and system dialogs): the user's answer comes from the
// ANDROID_PERMISSION setting (granted | allow | deny | never, default granted); dialogs are printed and acknowledged at once.
using System;

/// <summary>Android permissions and system dialogs.</summary>
public static class PermissionController
{
	// -1 undefined, 0 waiting, 1 allowed, 2 refused
	private static int f_state = -1;
	// -1 none, 1 acknowledged
	private static int f_dialogState = -1;

	/// <summary>The user's answer (read at each call).</summary>
	private static string Setting()
	{
		string value = Environment.GetEnvironmentVariable("ANDROID_PERMISSION");
		return string.IsNullOrEmpty(value) ? "granted" : value.Trim().ToLowerInvariant();
	}

	public static bool HasPermission(string permission) { return Setting() == "granted"; }

	/// <summary>False once the user refused with "don't ask again".</summary>
	public static bool ShouldShowRequest(string permission) { return Setting() != "never"; }

	/// <summary>Asks the user; the answer comes at once.</summary>
	public static void RequestPremission(string permission, Action onOk, Action onNg, string title, string message)
	{
		string setting = Setting();
		if (setting != "never") {
			Console.WriteLine("[Permission] request " + permission + ": " + message);
		}
		bool allowed = setting == "granted" || setting == "allow";
		f_state = allowed ? 1 : 2;
		Console.WriteLine("[Permission] " + permission + (allowed ? " allowed" : " refused"));
		if (allowed) {
			onOk?.Invoke();
		}
		else {
			onNg?.Invoke();
		}
	}

	public static int GetState() { return f_state; }

	/// <summary>Shows a dialog with an OK button; the user taps OK at once.</summary>
	public static void OpenSystemDialog(Action onClick, string title, string message)
	{
		Console.WriteLine("[Permission] dialog: " + (title != null ? title + " / " : "") + message + " -> OK");
		f_dialogState = 1;
		onClick?.Invoke();
	}

	public static int GetDialogState() { return f_dialogState; }
}
