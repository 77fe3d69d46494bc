// Stand-in for Unity (UnityEngine): plain replacement so the game's code runs without the engine; renders nothing.
// Sound and animation: AudioClip, AudioSource (prints what plays), Animator, CanvasGroup.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A blank clip; only its name</summary>
	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing, prints what it plays. A non-looping sound ends after one frame</summary>
	public class AudioSource : Behaviour
	{
		private AudioClip f_playing;		// the clip Play started (null = stopped)
		private int f_playFrame;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public int priority { get; set; } = 128;

		public bool isPlaying
		{
			// Unity reports playing for the clip's length; here a non-looping clip stops after its
			// start frame.
			get { return f_playing != null && (loop || Time.frameCount <= f_playFrame); }
		}

		public void Play()
		{
			if (clip == null) {
				return;
			}
			f_playing = clip;
			f_playFrame = Time.frameCount;
			Console.WriteLine("[Audio] play " + clip.name + " volume " + _Format(volume) + (loop ? " loop" : ""));
		}

		public void Stop()
		{
			if (isPlaying) {
				Console.WriteLine("[Audio] stop " + f_playing.name);
			}
			f_playing = null;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null) {
				Console.WriteLine("[Audio] one shot " + clip.name + " volume " + _Format(volume * volumeScale));
			}
		}

		private static string _Format(float value)
		{
			return value.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly string f_stateName;

		internal AnimatorStateInfo(string stateName, float normalizedTime) { f_stateName = stateName; this.normalizedTime = normalizedTime; }

		/// <summary>0 right after Play, 1 once a frame has passed</summary>
		public float normalizedTime { get; }

		/// <summary>Whether the state last played has that name</summary>
		public bool IsName(string name) { return f_stateName == name; }
	}

	/// <summary>Parameters, and a played state that ends after one frame</summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, int> f_integers = new Dictionary<string, int>();
		private readonly Dictionary<string, bool> f_bools = new Dictionary<string, bool>();
		private int f_playFrame = -1;
		private float f_playTime;
		private string f_stateName;

		public void SetInteger(string name, int value) { f_integers[name] = value; }
		public void SetBool(string name, bool value) { f_bools[name] = value; }

		public int GetInteger(string name)
		{
			int value;
			return f_integers.TryGetValue(name, out value) ? value : 0;
		}

		public bool GetBool(string name)
		{
			bool value;
			return f_bools.TryGetValue(name, out value) && value;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			f_playFrame = Time.frameCount;
			f_playTime = normalizedTime;
			f_stateName = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			// Unity advances this with time; here it is 1 a frame after Play, layer ignored.
			return new AnimatorStateInfo(f_stateName, Time.frameCount > f_playFrame ? 1f : f_playTime);
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}
