// The start of the game. It plays the engine's part (Unity's player) and no more: it creates a GameObject with the
// Main component, then runs frames, reading commands one a line from standard input:
//   wait N        run N frames
//   tap           a touch that begins (one frame) and ends (the next frame)
//   back          the Android back key (one frame)
//   press NAME    click the active, interactable button of that name, as the EventSystem would (then one frame)
// After each command it prints the buttons that can be pressed now. Application.Quit() or the end of input ends it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evlelia.Example
{
	public static class Program
	{
		public static void Main()
		{
			new GameObject("Main").AddComponent<Evlelia.Main>();

			string line;
			while (!PlayerLoop.QuitRequested && null != (line = Console.ReadLine()))
			{
				// Splitting into at most two parts keeps spaces inside the button name, so "press
				// a b" looks for a button named "a b". A blank line gives an empty first word and
				// is skipped without printing.
				string[] words = line.Trim().Split(' ', 2);
				string argument = 1 < words.Length ? words[1] : "";
				switch (words[0])
				{
				case "":
					continue;
				case "wait":
					int frames;
					if (!int.TryParse(argument, out frames))
					{
						Console.WriteLine("bad command: " + line);
						continue;
					}
					// Stops early once a frame asks to quit. Zero or a negative N runs no frame,
					// but the buttons are still printed.
					for (int i = frames; 0 < i && !PlayerLoop.QuitRequested; i--)
					{
						PlayerLoop.Step();
					}
					break;
				case "tap":
					// Began is seen for exactly one frame and Ended on the next, so a tap always
					// takes two frames.
					Input.SetTouch(TouchPhase.Began);
					PlayerLoop.Step();
					Input.SetTouch(TouchPhase.Ended);
					PlayerLoop.Step();
					break;
				case "back":
					Input.SetKeyDown(KeyCode.Escape);
					PlayerLoop.Step();
					break;
				case "press":
					Button button = _FindButton(argument);
					if (null == button)
					{
						Console.WriteLine("no button to press: " + argument);
						break;
					}
					// Invoke goes round the EventSystem. The only gates are the interactable check
					// in _FindButton and whatever the listeners test themselves.
					button.onClick.Invoke();
					PlayerLoop.Step();
					break;
				default:
					Console.WriteLine("unknown command: " + line);
					continue;
				}
				// Only commands that reach a break print here. Unknown and unparsable commands use
				// continue and print just their error.
				Console.WriteLine("> " + line.Trim() + "    buttons: " + string.Join(" ", _ButtonNames()));
			}
		}

		// 押せるボタン(手前に出ている、後から作られたものを優先)
		private static Button _FindButton(string name)
		{
			Button found = null;
			foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
			{
				if (button.interactable && button.gameObject.name == name)
				{
					// There is no early exit, so with several matches the last one in
					// FindObjectsOfType order is returned.
					found = button;
				}
			}
			return found;
		}

		private static List<string> _ButtonNames()
		{
			List<string> names = new List<string>();
			foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
			{
				// Each name is listed once, even when several buttons share it.
				if (button.interactable && !names.Contains(button.gameObject.name))
				{
					names.Add(button.gameObject.name);
				}
			}
			return names;
		}
	}
}
