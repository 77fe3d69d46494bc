/*
 * Finds the scene's native ad object and its PR and Short text children in OnStart, then hides the
 * object until Show is called. While the object is active, OnUpdate scrolls both texts left as one
 * ticker, with Short trailing PR, and wraps back to the start. Hide deactivates the object and
 * puts the texts back at their start. Show, IsShow and Hide use f_nendObject directly, so OnStart
 * must have found it first.
 */
using UnityEngine;
using UnityEngine.UI;
using NendUnityPlugin.AD.Native;

namespace Evlelia
{
	/// <summary>
	/// Manages nend.
	/// </summary>
	public class NendManager : Task
	{
		// オブジェクト名
		private const string NEND_NATIVE_AD_NAME = "NendNativeAd";
		//GameObject名
		private const string NEND_TEXT_PR = "PR";
		//GameObject名
		private const string NEND_TEXT_SHORT = "Short";
		private const string NEND_NATIVE_VIEW_NAME = "NendAdNativeView";

		/// <summary>
		/// Local units per second, because updateText scales it by Time.deltaTime.
		/// </summary>
		private const float TEXT_MOVE_SPEED = 30.0f;

		// テキストのスペース
		private const float TEXT_PR_SHORT_SPACE = 4;

		// NendAdNative ads ダウンロードを行うNend アドコンポーネント
		private GameObject f_nendObject = null;
		// PR TextView
		private GameObject f_nendText_PR = null;
		// Short TextView
		private GameObject f_nendText_Short = null;
		private NendAdNativeView f_nendAdNativeView = null;
		/// <summary>
		/// Distance scrolled so far; it grows each active frame and returns to 0 on wrap or Hide.
		/// </summary>
		private float f_textMoveLength = 0;
		/// <summary>
		/// PR's starting local position. Both texts are placed relative to it.
		/// </summary>
		private Vector3 f_initTextPos = new Vector3();

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		public override void OnAwake ()
		{
			SetName("NendManager");
		}

		/// <summary>
		/// Raises the start event.
		/// </summary>
		public override void OnStart ()
		{
			// Once the view has been found, later OnStart calls do nothing.
			if(null != f_nendAdNativeView){
				return;
			}

			// NendAdNative prefabのシーン上オブジェクト取得
			f_nendObject = GameObject.Find(NEND_NATIVE_AD_NAME);
			if(null == f_nendObject){
				this.DebugError("GameObject NendNativeAd is none.");
				return;
			}


			// TextView PR取得
			f_nendText_PR = Object.FindChildObject(NEND_TEXT_PR, f_nendObject);
			if (null == f_nendText_PR) {
				this.DebugError("GameObject PR is none.");
				return;
			}
			// Read before any scrolling has moved PR.
			f_initTextPos = f_nendText_PR.transform.localPosition;

			// TextView Short取得
			f_nendText_Short = Object.FindChildObject(NEND_TEXT_SHORT, f_nendObject);
			if(null == f_nendText_Short){
				this.DebugError("GameObject Short is none.");
				return;
			}

			// NendAdNativeView取得
			GameObject av = GameObject.Find(NEND_NATIVE_VIEW_NAME);
			if(null == av){
				this.DebugError("GameObject NendAdNativeView is none.");
				return;
			}
			// If the component is missing, the error is logged but the object is still hidden
			// below.
			f_nendAdNativeView = av.GetComponent<NendAdNativeView>();
			if(null == f_nendAdNativeView){
				this.DebugError("Component <NendAdNativeView> is none.");
			}

			// 一旦非表示に
			f_nendObject.SetActive(false);
		}

		/// <summary>
		/// Show
		/// </summary>
		public void Show()
		{
			f_nendObject.gameObject.SetActive (true);
		}

		/// <summary>
		/// Determines whether this instance is show.
		/// </summary>
		/// <returns><c>true</c> if this instance is show; otherwise, <c>false</c>.</returns>
		public bool IsShow()
		{
			return f_nendObject.gameObject.activeSelf;
		}

		/// <summary>
		/// Hide
		/// </summary>
		public void Hide()
		{
			f_nendObject.gameObject.SetActive (false);
			// Both texts go back to the start position; the next active update spaces Short after
			// PR again.
			resetText ();
		}

		/// <summary>
		/// Raises the update event.
		/// </summary>
		public override void OnUpdate ()
		{
			updateText ();
		}

		/// <summary>
		/// Updates the text.
		/// </summary>
		private void updateText()
		{
			if (null == f_nendText_PR) {
				return;
			}

			if (null == f_nendText_Short) {
				return;
			}

			// The scroll distance stays unchanged while the object is hidden.
			if (! f_nendObject.gameObject.activeInHierarchy) {
				return;
			}

			Vector3 offsetText = f_nendText_Short.transform.localPosition - f_nendText_PR.transform.localPosition;

			Text textPR = f_nendText_PR.GetComponent<Text> ();
			Text textShort = f_nendText_Short.GetComponent<Text> ();

			float widthPR = textPR.preferredWidth;
			float widthShort = textShort.preferredWidth;

			// preferredWidth reads 0 until the text has been laid out, which would give a wrong
			// wrap point and spacing.
			if (widthPR == 0 || widthShort == 0) {
				// 取得横幅0は表示反映前だからだめ
				return;
			}
			
			f_textMoveLength += TEXT_MOVE_SPEED * Time.deltaTime;

			// Worked example: start x 0, Short 100 wide, PR 20 wide and spacing 4 give a wrap once
			// the distance passes 124, about 4.1 seconds at 30 units per second.
			if (f_initTextPos.x + widthShort + widthPR + TEXT_PR_SHORT_SPACE < f_textMoveLength) {
				// 　移動範囲外に行ったらリセット　
				// 　PR＋テキストスペースもいる
				f_textMoveLength = 0;
			}

			Vector3 posPR = f_initTextPos;
			Vector3 posShort = f_initTextPos;

			posPR.x = posPR.x - f_textMoveLength;
			// Worked example: start x 10 and distance 30 put PR at x -20. Short then sits at -20 +
			// 20 + 4 = 4 when PR is 20 wide.
			posShort.x = posShort.x - f_textMoveLength;

			// 　差分を足しこんでるから、PRを更新したらShortはそのままでOK
			posShort.x = posShort.x + widthPR + TEXT_PR_SHORT_SPACE;

			// PR座標更新
			f_nendText_PR.transform.localPosition = posPR;

			// Short座標更新
			f_nendText_Short.transform.localPosition = posShort;
		}
		/// <summary>
		/// Puts both texts on the start position and clears the scroll distance.
		/// </summary>
		private void resetText()
		{
			f_textMoveLength = 0;
			f_nendText_PR.transform.localPosition = f_initTextPos;
			f_nendText_Short.transform.localPosition = f_initTextPos;
		}
	}
}
