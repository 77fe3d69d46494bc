// Stand-in for Unity (UnityEngine.UI, UnityEngine.Events): plain replacement so the game's code runs without the engine;
// renders nothing. The UI components hold their values; a button is clicked by invoking onClick.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;

		/// <summary>20 per character</summary>
		public float preferredWidth { get { return (text ?? "").Length * 20f; } }
	}

	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class RawImage : Behaviour
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>Listeners called in the order they were added</summary>
	public class UnityEvent
	{
		private readonly List<UnityAction> f_listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { f_listeners.Add(call); }
		public void RemoveListener(UnityAction call) { f_listeners.Remove(call); }
		public void RemoveAllListeners() { f_listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in f_listeners.ToArray()) {
				call();
			}
		}
	}
}
