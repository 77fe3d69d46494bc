/*
 * Wraps one AudioSource that plays either a single clip or overlapping one-shots. For single clips
 * it keeps the requested volume and the master volume apart. The source volume is always their
 * product, so changing the master later rescales a clip that is still playing.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 音を鳴らすオブジェクト: AudioSource をひとつ持ち、音量を管理する(フェード時間を使う呼び出しはまだない)
	/// </summary>
	public class SoundObject : MonoBehaviour
	{
		/// <summary>
		/// フェードの仕方
		/// </summary>
		public enum FadeMode { OutStop }

		private AudioSource f_source;

		// 指定された音量と全体の音量
		private float f_volume = 1f;
		private float f_masterVolume = 1f;

		private void Awake()
		{
			// The source is added in Awake, which runs when the component is added, so the other
			// methods can use it right away.
			f_source = gameObject.AddComponent<AudioSource>();
		}

		/// <summary>
		/// 再生する
		/// </summary>
		public void Play(AudioClip clip, float fadeTime, bool loop, int priority, float volume, float pitch, float pan, float masterVolume)
		{
			// Stops the current clip before swapping in the new one, so one source never carries
			// two clips.
			if (f_source.isPlaying) {
				f_source.Stop();
			}

			// Both are kept so SetMasterVolume can recompute the product later.
			f_volume = volume;
			f_masterVolume = masterVolume;

			f_source.clip = clip;
			f_source.loop = loop;
			f_source.priority = priority;
			f_source.pitch = pitch;
			f_source.panStereo = pan;
			_ApplyVolume();
			f_source.Play();
		}

		/// <summary>
		/// 止める
		/// </summary>
		public void Stop(float fadeTime, FadeMode mode)
		{
			// Does nothing when idle, otherwise stops immediately.
			if (!f_source.isPlaying) {
				return;
			}
			f_source.Stop();
		}

		public bool IsPlaying()
		{
			return f_source.isPlaying;
		}

		public void SetMasterVolume(float volume)
		{
			f_masterVolume = volume;
			_ApplyVolume();
		}

		/// <summary>
		/// ワンショット再生(volume は全体の音量をかけた値)
		/// </summary>
		public void PlayOneShot(AudioClip clip, int priority, float volume, float pitch, float pan)
		{
			// These settings stay on the source after the one-shot starts.
			f_source.priority = priority;
			f_source.pitch = pitch;
			f_source.panStereo = pan;
			// The volume argument already includes Effect's master volume, and the source's own
			// volume also scales it.
			f_source.PlayOneShot(clip, volume);
		}

		private void _ApplyVolume()
		{
			// For example, volume 0.5 with master 0.8 gives 0.4.
			f_source.volume = f_volume * f_masterVolume;
		}
	}
}
