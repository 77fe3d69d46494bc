/*
 * Gives tasks a touch reader that turns UnityEngine.Input touch phases into its own TouchStatus
 * values, plus a fixed frame-rate setting. Task holds one shared instance of each.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 入力: タッチパネル
	/// </summary>
	public class InputManager
	{
		public TouchPanel touchPanel = new TouchPanel();
	}

	/// <summary>
	/// タッチパネル: UnityEngine.Input のタッチの状態
	/// </summary>
	public class TouchPanel
	{
		public enum TouchStatus { None, Began, Moved, Stationary, Ended, Canceled }

		/// <summary>
		/// index番目のタッチの状態(タッチが無ければNone)
		/// </summary>
		public TouchStatus GetTouchStatus(int index)
		{
			// An index past the current touch count reads as None instead of calling GetTouch.
			if (Input.touchCount <= index) {
				return TouchStatus.None;
			}

			switch (Input.GetTouch(index).phase) {
			case TouchPhase.Began:		return TouchStatus.Began;
			case TouchPhase.Moved:		return TouchStatus.Moved;
			case TouchPhase.Stationary:	return TouchStatus.Stationary;
			case TouchPhase.Ended:		return TouchStatus.Ended;
			case TouchPhase.Canceled:	return TouchStatus.Canceled;
			}
			// Reached only for a phase not listed above.
			return TouchStatus.None;
		}
	}

	/// <summary>
	/// システム設定
	/// </summary>
	public class SystemConfig
	{
		// ゲームが数えるフレームレート
		public readonly int fps = 30;
	}
}
