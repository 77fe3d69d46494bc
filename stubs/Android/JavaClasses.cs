// Stand-in for the Java classes of the Android device reached through AndroidJavaObject: UnityPlayer (the
// installed apps, from the ANDROID_INSTALLED_APPS setting) and the gree WebView plugin (prints what it does).
using System;
using System.Collections.Generic;

namespace AndroidDevice
{
	/// <summary>Unity's Java player: the current activity.</summary>
	[UnityEngine.JavaClass("com.unity3d.player.UnityPlayer")]
	public class UnityPlayer
	{
		public static readonly Activity currentActivity = new Activity();
	}

	/// <summary>android.app.Activity</summary>
	public class Activity
	{
		public PackageManager getPackageManager() { return new PackageManager(); }
	}

	/// <summary>android.content.pm.PackageManager</summary>
	public class PackageManager
	{
		/// <summary>The installed apps (read at each call).</summary>
		public ApplicationInfoList getInstalledApplications(int flags)
		{
			string value = Environment.GetEnvironmentVariable("ANDROID_INSTALLED_APPS");
			if (value == null) {
				value = "com.twitter.android,com.facebook.katana,jp.naver.line.android";
			}
			List<ApplicationInfo> list = new List<ApplicationInfo>();
			foreach (string name in value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
				list.Add(new ApplicationInfo { packageName = name });
			}
			return new ApplicationInfoList(list);
		}
	}

	/// <summary>java.util.List of ApplicationInfo</summary>
	public class ApplicationInfoList
	{
		private readonly List<ApplicationInfo> f_items;
		public ApplicationInfoList(List<ApplicationInfo> items) { f_items = items; }
		public int size() { return f_items.Count; }
		public ApplicationInfo get(int index) { return f_items[index]; }
	}

	/// <summary>android.content.pm.ApplicationInfo</summary>
	public class ApplicationInfo
	{
		public string packageName;
	}

	/// <summary>The web view: keeps the history of loaded pages.</summary>
	[UnityEngine.JavaClass("net.gree.unitywebview.WebViewPlugin")]
	public class WebViewPlugin
	{
		private readonly List<string> f_history = new List<string>();

		private static void Print(string what) { Console.WriteLine("[WebView] " + what); }

		public void Init(string gameObjectName) { Print("init " + gameObjectName); }

		public void LoadURL(string url)
		{
			f_history.Add(url);
			Print("load " + url);
		}

		public void SetVisibility(bool visibility) { Print("visible " + visibility); }

		public void GoBack()
		{
			if (f_history.Count > 1) {
				f_history.RemoveAt(f_history.Count - 1);
				Print("back to " + f_history[f_history.Count - 1]);
			}
		}

		public bool CanGoBack()
		{
			bool can = f_history.Count > 1;
			Print("can go back " + can);
			return can;
		}

		public void SetMargins(int left, int top, int right, int bottom) { Print("margins " + left + " " + top + " " + right + " " + bottom); }
		public void ArrangeScreen(int x, int y, int width, int height) { Print("arrange " + x + " " + y + " " + width + " " + height); }
		public void SetBaseColor(int r, int g, int b, int a) { Print("base color " + r + " " + g + " " + b + " " + a); }
		public static void Destroy() { Print("destroy"); }
	}
}
