/*
 * Runs one social-share attempt as a Task state machine, advancing one phase step each time
 * OnUpdate runs. The flow first checks through Android JNI that the target app is installed, then
 * checks or requests the storage permission. It then captures the main camera, reads the capture
 * back and copies it to image.png in persistent storage, and finally posts and exits, calling the
 * exit callback. A missing app or a refused permission shows a dialog and goes to exit once it is
 * confirmed. ShareFacebook and ShareLine add only a package name and a _Post that hands
 * SocialConnector the image path, or null when reading the capture failed.
 */
using UnityEngine;
using System;
using System.IO;

namespace Evlelia {
	// ---------------------------------------------------------------
	// ベースとなるシェアクラス

	public abstract class ShareBase : Task {
		/// <summary>
		/// Called by the exit phase right before Exit(). Title uses it to put itself back into its
		/// idle phase.
		/// </summary>
		public delegate void CallBackExit();
		// ---------------------------------------
		// プライベート変数
		private const string _PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";
		private const string _DIALOG_NO_PACKAGE = "アプリがインストールされていないため投稿できません。";
		private const string _DIALOG_MSG_CHECK_PERMISSION = "ゲーム画面を撮影してSNS等で共有するために権限の設定が必要です。機能を利用するため権限の設定を許可してください。";
		private const string _DIALOG_MSG_DISABLE_PERMISSION = "ゲーム画面を撮影してSNS等で共有するために権限の設定が必要です。権限が許可されなかったため機能を利用できません。";
		// フェーズ定義
		protected const int PHASE_PACKAGE_CHECK	= 0;
		protected const int PHASE_CHECK			= 1;
		protected const int PHASE_NOT_PERMIT	= 2;
		protected const int PHASE_CAPTURE		= 3;
		protected const int PHASE_FILE_SAVE		= 4;
		protected const int PHASE_POST			= 5;
		protected const int PHASE_EXIT			= 6;
		// ---------------------------------------
		// プロテクト変数
		protected ScreenCapture			f_screenCapture;		// 画面キャプチャー
		protected bool					f_success;				// 投稿成功したかのフラグ
		// ---------------------------------------
		// プライベート変数
		private WWW						f_www;					// キャプチャー画像ロードに使用する変数
		// ---------------------------------------
		// パーミッション
		const int PERMIT_UNDEF	= -1;		// 未定義
		const int PERMIT_WAIT	= 0;		// パーミッション認証待ち
		const int PERMIT_YES	= 1;		// 許可された
		/// <summary>
		/// PERMIT_OK has the same value, 1, as PERMIT_YES. PERMIT_OK is compared only with the
		/// dialog state and PERMIT_YES only with the permission state, so the two never meet in one
		/// comparison.
		/// </summary>
		const int PERMIT_OK		= 1;		// ダイアログOKボタン
		const int PERMIT_NO		= 2;		// 許可されなかった
		// ---------------------------------------
		// 投稿終了後のコールバック
		private CallBackExit		f_cbExit;
		
		// ---------------------------------------
		// プロテクト関数
		protected ShareBase() {}	// コンストラクタ
		
		// ---------------------------------------
		// 更新
		override public void OnAwake() {
			_Init();
		}
		override public void OnUpdate() {
			switch(GetPhase()) {
			case PHASE_PACKAGE_CHECK:	_PackageCheck();	break;
			case PHASE_CHECK:			_Check();			break;
			case PHASE_NOT_PERMIT:		_NotPermit();		break;
			case PHASE_CAPTURE:			_Capture();			break;
			case PHASE_FILE_SAVE:		_FileSave();		break;
			case PHASE_POST:			_Post();			break;
			case PHASE_EXIT:			_Exit();			break;
			}
		}
		/// <summary>
		/// Releases the capture component whether the flow finished or was cut short, and drops the
		/// exit callback so this object no longer holds it.
		/// </summary>
		override public void OnDestroy() {
			if(f_screenCapture != null) {
				Destroy(f_screenCapture);
			}
			
			f_cbExit = null;
		}
		
		// ---------------------------------------
		// コールバックセット
		public void SetCallBackExit(CallBackExit func) { f_cbExit = func; }
		// ---------------------------------------
		// プライベート関数
		private void _PackageCheck() {
			// The installed check runs only on the phase's first frame. When the app is missing,
			// the dialog opens and this same call falls through to poll it; later frames only poll
			// until OK, then exit without capturing.
			if(GetPhaseTime() == 0) {
				if(_CheckInstalledPackage() == true) {
					SetPhase(PHASE_CHECK, false);
					return;
				}
				else {
					PermissionController.OpenSystemDialog(null, null, _DIALOG_NO_PACKAGE);
				}
			}
			if(PermissionController.GetDialogState() != PERMIT_OK) {
				return;
			}
			SetPhase(PHASE_EXIT, false);
		}
		private void _Check() {
			// If the permission is already held, the flow skips straight to capture. If the player
			// was asked before and the request should no longer be shown, it goes to the refusal
			// dialog without asking again; otherwise it makes a request and later frames poll the
			// result.
			if(GetPhaseTime() == 0) {
				// 権限があるのかの確認
				if(PermissionController.HasPermission(_PERMISSION) == true) {
					SetPhase(PHASE_CAPTURE, false);
				}
				else {
					// パーミッションの要求が禁止されているかの確認
					if(GameData.GetInstance().PermissionChecked && PermissionController.ShouldShowRequest(_PERMISSION) == false) {
						SetPhase(PHASE_NOT_PERMIT, false);
					}
					else {
						// 権限を要求する
						PermissionController.RequestPremission(_PERMISSION, _OnPermitCallback, _NotPermitCallback, null, _DIALOG_MSG_CHECK_PERMISSION);
					}
				}
			}
			else {
				// Wait and undefined states return early, so PermissionChecked is set and saved
				// only after a yes or no answer, and only the first time. That flag is what lets a
				// later attempt skip the request.
				switch(PermissionController.GetState()) {
				case PERMIT_WAIT:
				case PERMIT_UNDEF:	// 権限取得出来ないまま終了する
					return;
				case PERMIT_YES:
					SetPhase(PHASE_CAPTURE, false);
					break;
				case PERMIT_NO:
					SetPhase(PHASE_NOT_PERMIT, false);
					break;
				}
				
				if(GameData.GetInstance().PermissionChecked == false) {
					GameData.GetInstance().PermissionChecked = true;
					GameData.GetInstance().Save();
				}
			}
		}
		private void _NotPermit() {
			if(GetPhaseTime() == 0) {
				PermissionController.OpenSystemDialog(_DialogClickedCallback, null, _DIALOG_MSG_DISABLE_PERMISSION);
			}
			if(PermissionController.GetDialogState() != PERMIT_OK) {
				return;
			}
			SetPhase(PHASE_EXIT, false);
		}
		private void _OnPermitCallback() {}
		private void _NotPermitCallback() {}
		private void _DialogClickedCallback() {}
		
		/// <summary>
		/// The capture object itself marks progress here, not phase time. _Init clears it, so the
		/// first call starts a capture and later calls wait for IsCaptured, save it and move on.
		/// </summary>
		private void _Capture() {
			if(f_screenCapture == null) {
				// 全画面をキャプチャーする
				// 全画面はSingleは使用不可
				f_screenCapture = ScreenCapture.Capture(Main.MainCamera, 1);
			}
			else {
				// キャプチャー完了待ち
				if(f_screenCapture.IsCaptured()) {
					// ファイルを保存する
					f_screenCapture.Save("image");
					
					SetPhase(PHASE_FILE_SAVE, false);
				}
			}
		}
		/// <summary>
		/// The phase moves to posting even when the read fails. f_success is set only on a clean
		/// read, and it decides whether subclasses pass the image path or null.
		/// </summary>
		private void _FileSave() {
			if(GetPhaseTime() == 0) {
				// ファイルを取得する
				f_www = new WWW("file://" + f_screenCapture.GetFilePath());
			}
			if(f_www.isDone == true) {
				// ファイルがあるかの確認
				if(f_www.error == null) {
					f_success = true;
					// 次のファイル転送が行なえるように画像を永続的保存領域に置いておく
					File.WriteAllBytes(Application.persistentDataPath + "/image.png", f_www.bytes);
				}
				f_www.Dispose();
				
				SetPhase(PHASE_POST, false);
			}
		}
		/// <summary>
		/// The base version never changes phase, so every override must set PHASE_EXIT itself or
		/// the task stays in this phase.
		/// </summary>
		protected virtual void _Post() {
		}
		private void _Exit() {
			if(f_cbExit != null) {
				f_cbExit();
			}
			
			Exit();
		}
		private void _Init() {
			if(f_screenCapture != null) {
				Destroy(f_screenCapture);
			}
			f_screenCapture = null;

			f_success = false;
		}

		protected virtual bool _CheckInstalledPackage() { return true; }

		/// <summary>
		/// Walks the whole installed application list and stops at the first exact package name
		/// match. A Java exception is logged and leaves the result as it was, false unless a match
		/// was already found; the local JNI frame is popped in finally either way.
		/// </summary>
		protected bool _CheckInstalledPackage(string packageName) {
			bool isMatch = false;

			AndroidJNI.AttachCurrentThread();
			AndroidJNI.PushLocalFrame(0);
			try {
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
						using (AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager")) {
							using (AndroidJavaObject appInfoList = pm.Call<AndroidJavaObject>("getInstalledApplications", 0)) {
								int count = appInfoList.Call<int>("size");
								for (int i = 0; i < count; i++) {
									string pack = _GetPackageName(appInfoList, i);
									if (!string.IsNullOrEmpty(pack) && packageName.Equals(pack)) {
										isMatch = true;
										break;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex) {
				Debug.Log(ex.Message);
			}
			finally {
				AndroidJNI.PopLocalFrame(IntPtr.Zero);
			}

			return isMatch;
		}

		/// <summary>
		/// Returns an empty string when the Java call throws, which the caller treats as no match.
		/// </summary>
		private string	_GetPackageName(AndroidJavaObject joApplicationInfoList, int index) {
			string packageName = string.Empty;

			AndroidJNI.AttachCurrentThread();
			AndroidJNI.PushLocalFrame(0);
			try {
				using (AndroidJavaObject joApplicationInfo = joApplicationInfoList.Call<AndroidJavaObject>("get", index)) {
					packageName = joApplicationInfo.Get<string>("packageName");
				}
			}
			catch(Exception) {
				return string.Empty;
			}
			finally {
				AndroidJNI.PopLocalFrame(IntPtr.Zero);
			}

			return packageName;
		}
	}

	// ---------------------------------------------------------------
	// Facebook投稿クラス
	
	// ---------------------------------------------------------------
	// ゲームエンジン
	public class ShareFacebook : ShareBase {
		// ---------------------------------------
		// パッケージ名
		private static readonly string PACKAGE_NAME = "com.facebook.katana";

		// ---------------------------------------
		// プロテクト関数
		public ShareFacebook() {}
		
		// ---------------------------------------
		// 開始
		override public void OnAwake() {
			base.OnAwake();
			SetName("ShareFacebook");
		}
		
		// ---------------------------------------
		// パッケージ確認
		override protected bool _CheckInstalledPackage() {
			return _CheckInstalledPackage(PACKAGE_NAME);
		}
		
		/// <summary>
		/// Posts an empty message with a link and the image path, or null if the capture was not
		/// read, then exits at once without waiting for the post to finish.
		/// </summary>
		override protected void _Post() {
			string imgPath = string.Empty;
			if(f_success == true) {
				imgPath = Application.persistentDataPath + "/image.png";
			}
			else {
				imgPath = null;
			}
			
			SocialConnector.PostMessage(SocialConnector.ServiceType.FACEBOOK, string.Empty, "https://store.example/app", imgPath);
			
			SetPhase(PHASE_EXIT, false);
		}
	}


	// ---------------------------------------------------------------
	// LINE投稿クラス

	// ---------------------------------------------------------------
	// ゲームエンジン
	public class ShareLine : ShareBase {
		// ---------------------------------------
		// パッケージ名
		private static readonly string PACKAGE_NAME = "jp.naver.line.android";

		// ---------------------------------------
		// プロテクト関数
		public ShareLine() { }

		// ---------------------------------------
		// 開始
		override public void OnAwake() {
			base.OnAwake();
			SetName("ShareLine");
		}

		// ---------------------------------------
		// パッケージ確認
		override protected bool _CheckInstalledPackage() {
			return _CheckInstalledPackage(PACKAGE_NAME);
		}

		override protected void _Post() {
			string imgPath = string.Empty;
			if (f_success == true) {
				imgPath = Application.persistentDataPath + "/image.png";
			}
			else {
				imgPath = null;
			}

			// LINE gets no text and no link, only the image path or null.
			SocialConnector.PostMessage(SocialConnector.ServiceType.LINE, null, null, imgPath);

			SetPhase(PHASE_EXIT, false);
		}
	}
}
