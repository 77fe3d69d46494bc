using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The tests share the engine's static world
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evlelia.Tests
{
	/// <summary>
	/// The game run as the example runs it: a Main on a GameObject, frames stepped, touch, back key and button clicks
	/// given as the host gives them, a fresh save folder, and what was printed.
	/// </summary>
	public sealed class Game : IDisposable
	{
		private readonly TextWriter f_console = Console.Out;
		private readonly StringWriter f_output = new StringWriter();
		public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "evlelia-tests-" + Guid.NewGuid().ToString("N"));

		// the statics of a fresh app (collections among them are emptied again)
		private static readonly List<(FieldInfo, object)> f_firstStatics = new List<(FieldInfo, object)>();

		/// <summary>
		/// Runs before the first Game builds a Main, so the values are those of a fresh app.
		/// Collections are kept as the same objects the app later fills.
		/// </summary>
		static Game()
		{
			foreach (Type type in new[] { typeof(GlobalData), typeof(Main), typeof(Task) })
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Readonly and const fields are never reset, so a readonly collection keeps
					// its contents from test to test.
					if (!field.IsInitOnly && !field.IsLiteral)
					{
						f_firstStatics.Add((field, field.GetValue(null)));
					}
				}
			}
		}

		public Game(bool start = true)
		{
			// Each Game gets its own save folder. The host variables are cleared so a value set by
			// an earlier test, such as ADMOB_LOAD=fail, does not leak in.
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
			foreach (string setting in new[] { "ANDROID_INSTALLED_APPS", "ANDROID_PERMISSION", "SNS_POST", "ADMOB_LOAD" })
			{
				Environment.SetEnvironmentVariable(setting, null);
			}
			// Log returns everything printed from here on.
			Console.SetOut(f_output);
			// Runs before Main is added, so Main starts on fresh statics.
			_Reset();
			if (start)
			{
				new GameObject("Main").AddComponent<Main>();
			}
		}

		/// <summary>A restart of the app: a fresh world and fresh statics, the save folder kept.</summary>
		public void Start()
		{
			_Reset();
			new GameObject("Main").AddComponent<Main>();
		}

		private static void _Reset()
		{
			PlayerLoop.Reset();
			foreach ((FieldInfo field, object value) in f_firstStatics)
			{
				field.SetValue(null, value);
				// Setting the field back returns the same collection object the app filled, so any
				// value with a public parameterless Clear is also emptied.
				value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
			}
		}

		public string Log { get { return f_output.ToString(); } }
		public GameData Save { get { return GameData.GetInstance(); } }

		public void Wait(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				PlayerLoop.Step();
			}
		}

		public void WaitUntil(Func<bool> condition, string what = "condition")
		{
			// At most 600 frames, then the assert fails naming what was awaited.
			for (int i = 0; i < 600 && !condition(); i++)
			{
				PlayerLoop.Step();
			}
			Assert.True(condition(), "never reached: " + what);
		}

		public void Tap()
		{
			// Began and Ended fall in separate frames, so code checking either phase sees it once.
			Input.SetTouch(TouchPhase.Began);
			PlayerLoop.Step();
			Input.SetTouch(TouchPhase.Ended);
			PlayerLoop.Step();
		}

		public void Back()
		{
			// Escape is the back key on Android in Unity.
			Input.SetKeyDown(KeyCode.Escape);
			PlayerLoop.Step();
		}

		public bool CanPress(string name)
		{
			return null != _Button(name);
		}

		/// <summary>Waits for the button to be pressable, clicks it, runs a frame.</summary>
		public void Press(string name)
		{
			WaitUntil(() => CanPress(name), name);
			_Button(name).onClick.Invoke();
			PlayerLoop.Step();
		}

		/// <summary>Title with the house ad dismissed.</summary>
		public void ToTitle()
		{
			// A second scene is loaded while the house ad is up, and Back dismisses it.
			WaitUntil(() => 2 == SceneManager.sceneCount, "house ad");
			Back();
			WaitUntil(() => CanPress("button_twitter"), "title");
		}

		/// <summary>From the boot into the main menu.</summary>
		public void ToMenu()
		{
			ToTitle();
			TapIntoMenu();
		}

		/// <summary>From the title into the main menu, through the tutorial and the bonus popups (review: no).</summary>
		public void TapIntoMenu()
		{
			Tap();
			WaitUntil(() => CanPress("button_option") || CanPress("button_help_close") || CanPress("button_ok") || CanPress("button_hide"), "main menu");
			// Popups can come in any order. Each round presses whichever are up, with button_no
			// declining the review, until the menu's option button appears.
			while (!CanPress("button_option"))
			{
				foreach (string button in new[] { "button_help_close", "button_ok", "button_no" })
				{
					if (CanPress(button))
					{
						Press(button);
					}
				}
				Wait(1);
			}
			Wait(1);
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Console.SetOut(f_console);
			if (Directory.Exists(SaveFolder))
			{
				Directory.Delete(SaveFolder, true);
			}
		}

		private static Button _Button(string name)
		{
			Button found = null;
			// Non-interactable buttons count as absent. If several share the name, the last one
			// found wins.
			foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
			{
				if (button.interactable && name == button.gameObject.name)
				{
					found = button;
				}
			}
			return found;
		}
	}
}
