/*
 * Creates a single "Sound" GameObject on first use, holding four stream channels and one effect
 * player as child SoundObjects. Stream plays one clip per channel: it picks the first idle channel
 * unless a channel is given, and applies its own master volume to every channel. Effect overlaps
 * one-shots on a single source, scaling each by a separate master volume at play time. Both fetch
 * clips through ResourceLoader, so a missing clip is logged there and nothing plays.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// サウンド(シングルトン): シーンの "Sound" オブジェクトに SoundObject を子として持つ
	/// stream = BGMなどのチャンネル再生, effect = 効果音のワンショット再生
	/// </summary>
	public class Sound : MonoBehaviour
	{
		// ストリームのチャンネル数
		private const int STREAM_CHANNEL_NUM = 4;

		private static Sound f_instance;

		public Stream stream { get; private set; }
		public Effect effect { get; private set; }

		public static Sound GetInstance()
		{
			// AddComponent runs Awake at once here, so stream and effect are set before the
			// instance is returned.
			if (f_instance == null) {
				GameObject obj = new GameObject("Sound");
				f_instance = obj.AddComponent<Sound>();
			}
			return f_instance;
		}

		private void Awake()
		{
			// Four channels, matching Channel0 to Channel3, so a channel value can index the
			// array.
			SoundObject[] channels = new SoundObject[STREAM_CHANNEL_NUM];
			for (int i = 0; i < STREAM_CHANNEL_NUM; i++) {
				channels[i] = _AddSoundObject("Stream" + i);
			}
			stream = new Stream(channels);
			effect = new Effect(_AddSoundObject("Effect"));
		}

		private void OnDestroy()
		{
			// Clears the reference only when this is the current instance, so the next GetInstance
			// builds a new one.
			if (f_instance == this) {
				f_instance = null;
			}
		}

		private SoundObject _AddSoundObject(string name)
		{
			GameObject obj = new GameObject(name);
			// Channels are children of the Sound object and are destroyed with it.
			obj.transform.SetParent(transform);
			return obj.AddComponent<SoundObject>();
		}

		/// <summary>
		/// 読み込まれた音(無ければここで読む。見つからなければResourceLoaderがエラーを出してnull)
		/// </summary>
		private static AudioClip _GetClip(string name)
		{
			return ResourceLoader.GetInstance().GetSound(name);
		}

		// ---------------------------------------------------------------
		/// <summary>
		/// ストリーム: チャンネルごとに1曲
		/// </summary>
		public class Stream
		{
			public enum Channel { Error = -1, Channel0, Channel1, Channel2, Channel3 }

			private SoundObject[] f_channels;
			private float f_masterVolume = 1f;

			internal Stream(SoundObject[] channels)
			{
				f_channels = channels;
			}

			/// <summary>
			/// 再生する。channel が Error なら空いているチャンネルで。使ったチャンネルを返す
			/// </summary>
			public Channel Play(string name, float fadeTime, bool loop, int priority, float volume, float pitch, float pan = 0f, Channel channel = Channel.Error)
			{
				AudioClip clip = _GetClip(name);
				if (clip == null) {
					// No clip: returns Error without touching any channel.
					return Channel.Error;
				}

				// Error means "pick one". An explicit channel is used even while it plays, and
				// SoundObject.Play stops the old clip first.
				if (channel == Channel.Error) {
					channel = _GetFreeChannel();
					if (channel == Channel.Error) {
						Debug.LogError("[Sound] no free channel: " + name);
						return Channel.Error;
					}
				}

				// The current master volume goes along, so a clip started after SetMasterVolume
				// starts at the right level.
				f_channels[(int)channel].Play(clip, fadeTime, loop, priority, volume, pitch, pan, f_masterVolume);
				return channel;
			}

			public bool IsPlaying(Channel channel)
			{
				if (channel == Channel.Error) {
					return false;
				}
				// Error reads as not playing. Any other value is used as an array index.
				return f_channels[(int)channel].IsPlaying();
			}

			public void Stop(Channel channel, float fadeTime, SoundObject.FadeMode mode)
			{
				if (channel == Channel.Error) {
					return;
				}
				f_channels[(int)channel].Stop(fadeTime, mode);
			}

			/// <summary>
			/// 全体の音量(鳴っているものにも)
			/// </summary>
			public void SetMasterVolume(float volume)
			{
				// Stored for later plays and pushed to every channel, so looping clips change at
				// once. The effect volume is set separately.
				f_masterVolume = volume;
				foreach (SoundObject channel in f_channels) {
					channel.SetMasterVolume(volume);
				}
			}

			private Channel _GetFreeChannel()
			{
				// Lowest index wins: with channels 0 and 2 idle, Channel0 is returned. If all four
				// are busy, the result is Error.
				for (int i = 0; i < f_channels.Length; i++) {
					if (!f_channels[i].IsPlaying()) {
						return (Channel)i;
					}
				}
				return Channel.Error;
			}
		}

		// ---------------------------------------------------------------
		/// <summary>
		/// 効果音: ワンショットで重ねて鳴らす
		/// </summary>
		public class Effect
		{
			private SoundObject f_soundObject;
			private float f_masterVolume = 1f;

			internal Effect(SoundObject soundObject)
			{
				f_soundObject = soundObject;
			}

			public void PlayOneShot(string name, int priority = 0, float volume = 1f, float pitch = 1f, float pan = 0f)
			{
				AudioClip clip = _GetClip(name);
				if (clip == null) {
					return;
				}
				// The master volume is multiplied in only when the sound starts, so
				// SetMasterVolume does not change one-shots already sounding.
				f_soundObject.PlayOneShot(clip, priority, volume * f_masterVolume, pitch, pan);
			}

			public void SetMasterVolume(float volume)
			{
				f_masterVolume = volume;
			}
		}
	}
}
