/*
 * Fades the screen with a full-screen Image whose CanvasGroup alpha moves linearly over a given
 * number of updates. FadeIn and FadeOut set the start and end alpha and show the overlay. OnUpdate
 * advances one step per task update until the count is reached. After a fade-in ends, the overlay
 * is hidden again. After a fade-out, it stays up to cover the screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evlelia
{
	/// <summary>
	/// 画面遷移のフェード(全画面を覆う板のアルファを動かす)
	/// </summary>
	public class Transition : Task
	{
		// 全画面の板
		private GameObject	f_overlay;
		private Image		f_image;
		private CanvasGroup	f_canvasGroup;

		// フェード
		private float	f_fromAlpha	= 0f;
		private float	f_toAlpha	= 0f;
		private int		f_frames	= 0;
		private int		f_time		= 0;

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		public override void OnAwake()
		{
			SetName("Transition");

			f_overlay = new GameObject("transition_overlay");
			f_overlay.transform.SetParent(transform);
			f_image = f_overlay.AddComponent<Image>();
			f_canvasGroup = f_overlay.AddComponent<CanvasGroup>();
			f_canvasGroup.alpha = 0f;
			// Hidden until a fade starts, so it blocks nothing at first.
			f_overlay.SetActive(false);
		}

		/// <summary>
		/// Raises the update event.
		/// </summary>
		public override void OnUpdate()
		{
			if (!IsPlaying())
			{
				// Also covers frames of 0 or less: IsPlaying is false, so the division below never
				// runs.
				return;
			}

			f_time++;
			// FadeOut over 10 frames gives 0.1 after the first update and exactly 1.0 after the
			// tenth.
			f_canvasGroup.alpha = f_fromAlpha + (f_toAlpha - f_fromAlpha) * f_time / f_frames;

			// 明けきったら板を消す
			if (!IsPlaying() && 0f >= f_toAlpha)
			{
				f_overlay.SetActive(false);
			}
		}

		/// <summary>
		/// フェードイン(板が消えていく)
		/// </summary>
		public void FadeIn(int frames, Color color)
		{
			_Start(1f, 0f, frames, color);
		}

		/// <summary>
		/// フェードアウト(板で覆っていく)
		/// </summary>
		public void FadeOut(int frames, Color color)
		{
			_Start(0f, 1f, frames, color);
		}

		/// <summary>
		/// フェード中か
		/// </summary>
		public bool IsPlaying()
		{
			// Based on the frame counter, not on the alpha, and false before any fade starts.
			return f_time < f_frames;
		}

		private void _Start(float fromAlpha, float toAlpha, int frames, Color color)
		{
			f_fromAlpha	= fromAlpha;
			f_toAlpha	= toAlpha;
			f_frames	= frames;
			f_time		= 0;
			f_image.color = color;
			// Alpha is set at once, so the frame before the first update already shows the
			// starting level.
			f_canvasGroup.alpha = fromAlpha;
			f_overlay.SetActive(true);
		}
	}
}
