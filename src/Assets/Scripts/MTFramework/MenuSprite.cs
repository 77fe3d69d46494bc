/*
 * Wraps one instantiated view prefab under this GameObject and lets callers drive its parts by
 * object name: visibility, text, textures, sprites, colors, alpha, digit-image numbers, animator
 * playback and buttons. SetData must run before the other calls, because every lookup goes through
 * _Find, which logs an error and returns null while no view exists. SetData also walks the new
 * view once and wraps each Button in a ButtonInfo. _ApplyButton pushes that ButtonInfo's status,
 * enabled flag and per-status color to the Button. A click sets a decided flag that
 * IsButtonDecided reads and clears. Update drives the single view-wide alpha fade started by
 * MoveAlpha, one step per frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evlelia
{
	/// <summary>
	/// メニュー用スプライト: 読み込んだビュー(プレハブ)をひとつ表示して操作する
	/// name(と parentName)でビューの中のオブジェクトを指す。name なしはビュー全体
	/// </summary>
	public class MenuSprite : MonoBehaviour
	{
		/// <summary>
		/// ボタンの状態
		/// </summary>
		public enum ButtonStatus { Normal, Decided, Invalided }

		/// <summary>
		/// 数字の揃え方
		/// </summary>
		public enum AlignmentType { Center, Right }

		/// <summary>
		/// ボタンひとつの情報
		/// </summary>
		private class ButtonInfo
		{
			public Button button;
			/// <summary>
			/// Any status other than Normal makes the button non-interactable (see
			/// _IsInteractable).
			/// </summary>
			public ButtonStatus status = ButtonStatus.Normal;
			public bool enabled = true;
			/// <summary>
			/// Set by _OnClick and cleared when IsButtonDecided reads it, so each click is reported
			/// once.
			/// </summary>
			public bool decided = false;
			// 状態ごとの音と色
			public string[] sounds = new string[3];
			/// <summary>
			/// Both arrays are indexed by (int)ButtonStatus: 0 Normal, 1 Decided, 2 Invalided. A
			/// null entry means no sound, or that the Image color is left as it is.
			/// </summary>
			public Color?[] colors = new Color?[3];
		}

		// 名前ごとのスプライト画像(数字など)
		private static Dictionary<string, Sprite> f_spriteDict = new Dictionary<string, Sprite>();
		// スプライト画像の置き場所(Resources)
		private const string SPRITE_FOLDER = "Texture/Sprites/";

		// 表示しているビュー
		private GameObject f_view;
		/// <summary>
		/// Set only by a successful SetData; used as the prefix of error messages.
		/// </summary>
		private string f_viewPath;
		// ビューの中のボタン
		private List<ButtonInfo> f_buttonList = new List<ButtonInfo>();
		// 数字の桁の元の位置(中央揃え用)
		private Dictionary<Transform, Vector3> f_digitPositionDict = new Dictionary<Transform, Vector3>();

		// 描画レイヤー(-1 = 指定なし)
		private int f_renderLayer = -1;
		/// <summary>
		/// When true, the layer goes to this object and every descendant, the view included; when
		/// false, only to this object.
		/// </summary>
		private bool f_renderIncludeChildren = false;

		// アルファ移動
		private CanvasGroup f_alphaGroup;
		private float f_alphaFrom;
		private float f_alphaTo;
		/// <summary>
		/// Frames elapsed since MoveAlpha. Update adds one per frame and ends the fade once it
		/// reaches f_alphaFrames.
		/// </summary>
		private int f_alphaTime;
		private int f_alphaFrames;
		private Mathf.InterpolationMode f_alphaMode;
		private bool f_isAlphaMoving = false;

		/// <summary>
		/// 持ち主のグラフィック
		/// </summary>
		internal Graphic owner { get; set; }

		/// <summary>
		/// Becomes true in OnDestroy and stays true.
		/// </summary>
		internal bool isDestroyed { get; private set; }

		// ---------------------------------------
		// データ・持ち主・親

		/// <summary>
		/// ビューを読み込んで(未読み込みならここで)、このスプライトの下に作る
		/// </summary>
		public void SetData(string path)
		{
			// The prefab is fetched before the current view is touched, so a bad path logs an
			// error and leaves the old view, its buttons and its fade as they were.
			GameObject prefab = ResourceLoader.GetInstance().GetPrefab(path);
			if (prefab == null) {
				_DebugError("SetData: no view " + path);
				return;
			}

			if (f_view != null) {
				Destroy(f_view);
				// The old ButtonInfos and saved digit positions refer to objects of the destroyed
				// view, so they are dropped before the new view is collected.
				f_buttonList.Clear();
				f_digitPositionDict.Clear();
				// 消えるビューのアルファ移動は止める
				f_isAlphaMoving = false;
			}

			f_viewPath = path;
			f_view = Instantiate(prefab);
			f_view.transform.SetParent(transform);

			// Walks the new view depth-first, its root included, and wraps each Button it finds.
			_CollectButtons(f_view.transform);
			// Re-applies any layer set earlier by SetRenderTarget; with includeChildren the fresh
			// view objects get it too.
			_ApplyRenderTarget();
		}

		/// <summary>
		/// 持ち主のタスクを変える(そのタスクと一緒に消える)
		/// </summary>
		public void SetOwner(Task task)
		{
			if (task == null) {
				_DebugError("SetOwner: no task");
				return;
			}
			task.graphic._AddSprite(this);
		}

		/// <summary>
		/// カメラの下に移す
		/// </summary>
		public void SetParent(Camera camera)
		{
			if (camera == null) {
				_DebugError("SetParent: no camera");
				return;
			}
			transform.SetParent(camera.transform);
		}

		/// <summary>
		/// 描画レイヤーを設定する(後からSetDataしたビューにも)
		/// </summary>
		public void SetRenderTarget(int layer, bool includeChildren)
		{
			f_renderLayer = layer;
			f_renderIncludeChildren = includeChildren;
			_ApplyRenderTarget();
		}

		// ---------------------------------------
		// 表示

		public void Show(string name = null, string parentName = null)
		{
			GameObject obj = _Find(name, parentName);
			if (obj != null) {
				// With no name the whole view is toggled, not this sprite's own GameObject, so
				// this component's Update keeps running while the view is hidden.
				obj.SetActive(true);
			}
		}

		public void Hide(string name = null, string parentName = null)
		{
			GameObject obj = _Find(name, parentName);
			if (obj != null) {
				obj.SetActive(false);
			}
		}

		public GameObject GetGameObject(string name = null, string parentName = null)
		{
			return _Find(name, parentName);
		}

		public void SetText(string text, string name = null, string parentName = null)
		{
			Text component = _GetComponent<Text>(name, parentName);
			if (component != null) {
				component.text = text;
			}
		}

		/// <summary>
		/// 読み込んだテクスチャを貼る
		/// </summary>
		public void SetTexture(string path, string name = null, string parentName = null)
		{
			RawImage component = _GetComponent<RawImage>(name, parentName);
			if (component != null) {
				component.texture = ResourceLoader.GetInstance().GetTexture(path);
			}
		}

		public void SetSprite(string spriteName, string name = null, string parentName = null)
		{
			Image component = _GetComponent<Image>(name, parentName);
			if (component != null) {
				// _GetSprite returns null for an unknown name, which clears the Image's sprite.
				component.sprite = _GetSprite(spriteName);
			}
		}

		public void SetColor(Color color, string name = null, string parentName = null)
		{
			Image component = _GetComponent<Image>(name, parentName);
			if (component != null) {
				component.color = color;
			}
		}

		public void SetAlpha(float alpha, string name = null, string parentName = null)
		{
			GameObject obj = _Find(name, parentName);
			if (obj != null) {
				// Adds a CanvasGroup on first use; its alpha then covers the object and all of its
				// children.
				_GetCanvasGroup(obj).alpha = alpha;
			}
		}

		/// <summary>
		/// 数字を表示する。桁の画像は子の "1"(一の位), "2"(十の位)...
		/// 使わない桁は隠す(zeroFillなら0)
		/// </summary>
		public void SetNumberValue(int value, AlignmentType alignment, bool zeroFill, string name = null, string parentName = null)
		{
			GameObject obj = _Find(name, parentName);
			if (obj == null) {
				return;
			}

			List<Transform> digitList = new List<Transform>();
			while (true) {
				// Transform.Find with a plain name checks only direct children, and the scan stops
				// at the first missing number. Digits must therefore be named 1, 2, 3... without
				// gaps, directly under obj.
				Transform digit = obj.transform.Find((digitList.Count + 1).ToString());
				if (digit == null) {
					break;
				}
				digitList.Add(digit);
			}
			if (digitList.Count == 0) {
				_DebugError("SetNumberValue: no digits in " + obj.name);
				return;
			}

			// 桁あふれは全部9
			string text = Mathf.Clamp(value, 0, int.MaxValue).ToString();
			// Example with three digit objects: 1234 becomes "999". A negative value was clamped
			// to 0 and shows as "0".
			if (text.Length > digitList.Count) {
				text = new string('9', digitList.Count);
			}

			// Digit i shows the i-th character from the right. For 42 on four digits, "1" gets '2'
			// and "2" gets '4'; "3" and "4" are hidden, or set to '0' with zeroFill.
			for (int i = 0; i < digitList.Count; i++) {
				GameObject digit = digitList[i].gameObject;
				if (i < text.Length) {
					_SetDigit(digit, text[text.Length - 1 - i]);
				} else if (zeroFill) {
					_SetDigit(digit, '0');
				} else {
					// A hidden digit is reactivated by _SetDigit when a later, longer value needs
					// it.
					digit.SetActive(false);
				}
			}

			// 中央揃えなら、使っていない桁の半分だけ左へずらす
			int emptyCount = 0;
			// Right alignment or zeroFill keeps emptyCount at 0. _AlignDigits still runs and puts
			// the digits back at their saved positions after an earlier centered value. Centered
			// 42 on four digits gives emptyCount 2.
			if (alignment == AlignmentType.Center && !zeroFill) {
				emptyCount = digitList.Count - text.Length;
			}
			_AlignDigits(digitList, emptyCount);
		}

		// ---------------------------------------
		// アニメーション

		public void SetAnimationConditionsOfInteger(string param, int value, string name = null, string parentName = null)
		{
			Animator animator = _GetComponent<Animator>(name, parentName);
			if (animator != null) {
				animator.SetInteger(param, value);
			}
		}

		public void SetAnimationConditionsOfBool(string param, bool value, string name = null, string parentName = null)
		{
			Animator animator = _GetComponent<Animator>(name, parentName);
			if (animator != null) {
				animator.SetBool(param, value);
			}
		}

		/// <summary>
		/// ビュー全体のアニメーションを最初から再生する
		/// </summary>
		public void PlayAnimation()
		{
			// Uses the Animator on the view root; _Replay restarts the state named after that
			// object.
			Animator animator = _GetComponent<Animator>(null, null);
			if (animator != null) {
				_Replay(animator);
			}
		}

		/// <summary>
		/// ビュー全体のアニメーションが再生中か
		/// </summary>
		public bool IsAnimating(int layer)
		{
			if (f_view == null) {
				return false;
			}
			Animator animator = f_view.GetComponent<Animator>();
			if (animator == null) {
				return false;
			}
			// The integer part of normalizedTime counts completed passes, so this turns false once
			// the current state on that layer has played through once. A missing view or Animator
			// also gives false, without logging.
			return animator.GetCurrentAnimatorStateInfo(layer).normalizedTime < 1f;
		}

		/// <summary>
		/// そのオブジェクトの演出を最初から(Animatorがあれば)
		/// </summary>
		public void PlayTweenAnimation(string name, string parentName = null)
		{
			GameObject obj = _Find(name, parentName);
			if (obj == null) {
				return;
			}
			Animator animator = obj.GetComponent<Animator>();
			if (animator != null) {
				_Replay(animator);
			}
		}

		/// <summary>
		/// ビュー全体のアルファをframesフレームかけて変える
		/// </summary>
		public void MoveAlpha(float alpha, int frames, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType)
		{
			// loopTypeはNone(ループなし)のみ
			if (f_view == null) {
				_DebugError("MoveAlpha: no view");
				return;
			}

			// The fade always works on the view root's CanvasGroup and starts from its current
			// alpha. A new fade started midway therefore continues from where the old one left
			// off.
			f_alphaGroup = _GetCanvasGroup(f_view);
			f_alphaFrom = f_alphaGroup.alpha;
			f_alphaTo = alpha;
			f_alphaTime = 0;
			f_alphaFrames = frames;
			f_alphaMode = mode;
			f_isAlphaMoving = true;

			// With zero or negative frames the target alpha is set at once and Update does
			// nothing.
			if (frames <= 0) {
				f_alphaGroup.alpha = alpha;
				f_isAlphaMoving = false;
			}
		}

		public bool IsAlphaMoving()
		{
			return f_isAlphaMoving;
		}

		// ---------------------------------------
		// ボタン(name なしは全部のボタン)

		public void SetButtonStatus(ButtonStatus status, string name = null, string parentName = null)
		{
			foreach (ButtonInfo info in _GetButtons(name, parentName)) {
				// その状態になったときの音
				string path = info.sounds[(int)status];
				// The sound for the new status plays only on an actual change and only if a sound
				// was set, so setting the same status again is silent.
				if (info.status != status && path != null) {
					Sound.GetInstance().effect.PlayOneShot(path);
				}
				info.status = status;
				_ApplyButton(info);
			}
		}

		public void EnableButton(string name = null, string parentName = null)
		{
			foreach (ButtonInfo info in _GetButtons(name, parentName)) {
				info.enabled = true;
				_ApplyButton(info);
			}
		}

		public void DisableButton(string name = null, string parentName = null)
		{
			foreach (ButtonInfo info in _GetButtons(name, parentName)) {
				info.enabled = false;
				_ApplyButton(info);
			}
		}

		/// <summary>
		/// 押されたか(一度読むと消える)
		/// </summary>
		public bool IsButtonDecided(string name, string parentName = null)
		{
			bool decided = false;
			foreach (ButtonInfo info in _GetButtons(name, parentName)) {
				// With no name this reads and clears the flags of every button in the view. It is
				// true if any of them was clicked since the last read.
				decided |= info.decided;
				info.decided = false;
			}
			return decided;
		}

		/// <summary>
		/// その状態になったときの音(Decided = 押されたとき)
		/// </summary>
		public void SetButtonSound(string path, ButtonStatus status, string name = null, string parentName = null)
		{
			foreach (ButtonInfo info in _GetButtons(name, parentName)) {
				// Only stores the path. SetButtonStatus plays it on a change to that status, and
				// _OnClick plays the Decided one on a click.
				info.sounds[(int)status] = path;
			}
		}

		/// <summary>
		/// その状態のあいだのボタン画像の色
		/// </summary>
		public void SetButtonColor(Color color, ButtonStatus status, string name = null, string parentName = null)
		{
			foreach (ButtonInfo info in _GetButtons(name, parentName)) {
				info.colors[(int)status] = color;
				// Applied at once, but the Image changes only if the button is already in that
				// status.
				_ApplyButton(info);
			}
		}

		// ---------------------------------------
		// エンジンから呼ばれる

		private void Update()
		{
			if (!f_isAlphaMoving) {
				return;
			}

			f_alphaTime++;
			// Example: a fade from 0 to 1 over 4 frames gives 0.25, 0.5, 0.75, then 1 on the
			// fourth Update, after which it stops.
			f_alphaGroup.alpha = Mathf.Interpolate(f_alphaFrom, f_alphaTo, f_alphaTime, f_alphaFrames, f_alphaMode);
			if (f_alphaTime >= f_alphaFrames) {
				f_isAlphaMoving = false;
			}
		}

		private void OnDestroy()
		{
			isDestroyed = true;
			if (owner != null) {
				// Lets the owning graphic drop this sprite however it was destroyed.
				owner._RemoveSprite(this);
			}
		}

		// ---------------------------------------
		// プライベート関数

		/// <summary>
		/// ビューの中のオブジェクトを探す。name なしはビュー(parentNameがあればその親)
		/// </summary>
		private GameObject _Find(string name, string parentName)
		{
			if (f_view == null) {
				_DebugError("no view (" + name + ")");
				return null;
			}

			GameObject root = f_view;
			// parentName is searched anywhere under the view, then name is searched under that
			// object. Both searches take the first depth-first match, inactive objects included.
			if (!string.IsNullOrEmpty(parentName)) {
				root = Object.FindChildObject(parentName, f_view);
				if (root == null) {
					_DebugError("not found: " + parentName);
					return null;
				}
			}
			if (string.IsNullOrEmpty(name)) {
				return root;
			}

			GameObject obj = Object.FindChildObject(name, root);
			if (obj == null) {
				_DebugError("not found: " + name + (string.IsNullOrEmpty(parentName) ? "" : " in " + parentName));
			}
			return obj;
		}

		private T _GetComponent<T>(string name, string parentName) where T : Component
		{
			GameObject obj = _Find(name, parentName);
			if (obj == null) {
				return null;
			}
			T component = obj.GetComponent<T>();
			if (component == null) {
				_DebugError(typeof(T).Name + " not found on " + obj.name);
			}
			return component;
		}

		private static CanvasGroup _GetCanvasGroup(GameObject obj)
		{
			CanvasGroup group = obj.GetComponent<CanvasGroup>();
			if (group == null) {
				group = obj.AddComponent<CanvasGroup>();
			}
			return group;
		}

		private static Sprite _GetSprite(string spriteName)
		{
			Sprite sprite;
			// Sprites are cached by name in a static dictionary shared by all MenuSprites. A
			// failed load is not cached, so it is retried and logged on every call.
			if (!f_spriteDict.TryGetValue(spriteName, out sprite)) {
				// 未読み込みならResourcesから読む
				sprite = Resources.Load<Sprite>(SPRITE_FOLDER + spriteName);
				if (sprite == null) {
					Debug.LogError("[MenuSprite] Sprite not found: " + spriteName);
					return null;
				}
				f_spriteDict[spriteName] = sprite;
			}
			return sprite;
		}

		private static void _SetDigit(GameObject digit, char number)
		{
			Image image = digit.GetComponent<Image>();
			if (image != null) {
				// The digit character is used as the sprite name, so sprites named 0 to 9 are
				// looked up under SPRITE_FOLDER.
				image.sprite = _GetSprite(number.ToString());
			}
			digit.SetActive(true);
		}

		/// <summary>
		/// 桁を元の位置から emptyCount 桁の半分だけ左へずらす
		/// </summary>
		private void _AlignDigits(List<Transform> digitList, int emptyCount)
		{
			// With fewer than two digits there is no width to measure, so nothing moves and no
			// position is saved.
			if (digitList.Count < 2) {
				return;
			}
			foreach (Transform digit in digitList) {
				// Each digit's position is saved the first time it is seen, and every shift starts
				// from that position, so repeated calls do not add up.
				if (!f_digitPositionDict.ContainsKey(digit)) {
					f_digitPositionDict[digit] = digit.localPosition;
				}
			}

			// 桁の幅("1" と "2" の間)
			float width = f_digitPositionDict[digitList[0]].x - f_digitPositionDict[digitList[1]].x;
			foreach (Transform digit in digitList) {
				Vector3 position = f_digitPositionDict[digit];
				// Example: digits 30 apart (x of "1" minus x of "2" is 30) with two unused digits
				// move 30 to the left.
				position.x -= width * emptyCount / 2f;
				digit.localPosition = position;
			}
		}

		/// <summary>
		/// アニメーションを最初から(オブジェクトと同じ名前のステート。Instantiateで付いた"(Clone)"は除く)
		/// </summary>
		private static void _Replay(Animator animator)
		{
			// Layer -1 lets the Animator find the layer that holds a state of that name, and time
			// 0 starts it from the beginning.
			animator.Play(animator.gameObject.name.Replace("(Clone)", ""), -1, 0f);
		}

		/// <summary>
		/// ビューの中のボタンを全部集める
		/// </summary>
		private void _CollectButtons(Transform parent)
		{
			Button button = parent.GetComponent<Button>();
			if (button != null) {
				ButtonInfo info = new ButtonInfo();
				info.button = button;
				// The lambda captures this info, so each listener reports its own button. Because
				// Button.onClick.Invoke also runs while a button is non-interactable, _OnClick
				// checks the state itself.
				button.onClick.AddListener(() => _OnClick(info));
				f_buttonList.Add(info);
				// A fresh ButtonInfo leaves the Button interactable and its color untouched.
				_ApplyButton(info);
			}

			for (int i = 0; i < parent.childCount; i++) {
				_CollectButtons(parent.GetChild(i));
			}
		}

		/// <summary>
		/// 指定のボタン(name なしは全部)
		/// </summary>
		private List<ButtonInfo> _GetButtons(string name, string parentName)
		{
			if (string.IsNullOrEmpty(name)) {
				// Returns the stored list itself rather than a copy; callers here only iterate
				// over it.
				return f_buttonList;
			}

			List<ButtonInfo> list = new List<ButtonInfo>();
			GameObject obj = _Find(name, parentName);
			if (obj == null) {
				return list;
			}
			foreach (ButtonInfo info in f_buttonList) {
				// Only a Button on exactly the found object matches; a button nested under that
				// object does not.
				if (info.button.gameObject == obj) {
					list.Add(info);
				}
			}
			if (list.Count == 0) {
				_DebugError("not a button: " + name);
			}
			return list;
		}

		private static bool _IsInteractable(ButtonInfo info)
		{
			// Decided or Invalided status, or a cleared enabled flag, makes the button
			// non-interactable.
			return info.status == ButtonStatus.Normal && info.enabled;
		}

		/// <summary>
		/// ボタンの状態を Button と Image に映す
		/// </summary>
		private static void _ApplyButton(ButtonInfo info)
		{
			info.button.interactable = _IsInteractable(info);

			// 色の決まっていない状態ではそのまま
			Color? color = info.colors[(int)info.status];
			// Without a color for the current status the Image keeps its last color. For example,
			// returning to Normal with only a Decided color set leaves the Decided color showing.
			if (color.HasValue) {
				Image image = info.button.GetComponent<Image>();
				if (image != null) {
					image.color = color.Value;
				}
			}
		}

		/// <summary>
		/// ボタンが押された(押せる状態のときだけ数える)
		/// </summary>
		private void _OnClick(ButtonInfo info)
		{
			if (!_IsInteractable(info)) {
				return;
			}
			info.decided = true;

			string path = info.sounds[(int)ButtonStatus.Decided];
			if (path != null) {
				Sound.GetInstance().effect.PlayOneShot(path);
			}
		}

		private void _ApplyRenderTarget()
		{
			if (f_renderLayer < 0) {
				return;
			}
			if (f_renderIncludeChildren) {
				_SetLayer(transform, f_renderLayer);
			} else {
				// Without includeChildren only this sprite's own object changes; the view and its
				// children keep their layers.
				gameObject.layer = f_renderLayer;
			}
		}

		private static void _SetLayer(Transform parent, int layer)
		{
			parent.gameObject.layer = layer;
			for (int i = 0; i < parent.childCount; i++) {
				_SetLayer(parent.GetChild(i), layer);
			}
		}

		private void _DebugError(string message)
		{
			// Before any successful SetData, f_viewPath is null, which concatenates as an empty
			// string.
			Debug.LogError("[MenuSprite " + f_viewPath + "] " + message);
		}
	}
}
