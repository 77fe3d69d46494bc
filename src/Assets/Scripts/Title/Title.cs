/*
 * Drives the title screen as a Task phase machine. Loading requests the prefabs and the BGM,
 * builds the menu sprites and starts the BGM if it is not already playing. It then loads the
 * HouseAd scene additively and waits in that phase. Idle routes input: the back key opens the quit
 * popup, the share buttons start a share task whose exit callback brings this task back to idle,
 * the banner opens a store page, and a touch release fades out and exits with EXIT_CODE_END.
 * OnBackKey only sets a flag; phases read that flag and clear it with ResetBackKey once they act
 * on it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Evlelia {
	// ---------------------------------------------------------------
	// ゲームエンジン
	public class Title : Task {
		// ---------------------------------------
		// プライベート変数
		// フェーズ定義
		private const int PHASE_LOAD         = 0;   // リソースロード
		private const int PHASE_IDLE         = 1;   // アイドル
		private const int PHASE_SHARE        = 2;   // シェア
		private const int PHASE_EXIT         = 3;   // 終了
		private const int PHASE_QUIT_IDLE    = 4;   // 終了確認開始
		private const int PHASE_QUIT         = 5;   // 終了
		private const int PHASE_HOUSEAD      = 6;   // ハウスアド

		// プレハブデータ
		public static readonly string[] TitlePrefabDataNames = {
			"MenuPrefabs/Title/title_bg",
			"MenuPrefabs/Title/title_button",
			"MenuPrefabs/Title/title_entry",
			"MenuPrefabs/Title/title_logo",
			"MenuPrefabs/Title/title_text",
			"MenuPrefabs/Common/popup3",
		};

		// サウンドデータ
		public static readonly string[] TitleSoundDataNames = {
			"Sounds/bgm_common",
		};

        // 画像生成
        private MenuSprite f_bgSprite;
		private MenuSprite f_buttonSprite;
		private MenuSprite f_entrySprite;
		private MenuSprite f_logoSprite;
		private MenuSprite f_textSprite;
		private MenuSprite f_quitPopupSprite;
        private bool f_isBackKey;

		// ---------------------------------------
		// パブリック変数
		public const int EXIT_CODE_END    = 1;			// 終了
		public const int EXIT_CODE_APPQUIT = 2;			// アプリ終了
		// ---------------------------------------
		// プロテクト関数
		public Title() {}	// コンストラクタ
        // ---------------------------------------
        // プライベート関数
        private bool IsBackKeyDecide
        {
            get
            {
                return f_isBackKey;
            }
        }
        private void ResetBackKey()
        {
            f_isBackKey = false;
        }

        // ---------------------------------------
        // 開始
        override public void OnAwake() {
			SetName("Title");

			ResetBackKey();
            // The back key stays disabled while loading; _Load enables it once the sprites exist.
            SetBackKeyGroup(Task.BackKeyGroup.A);
			DisableBackKey(GetBackKeyGroup());
		}
		override public void OnStart() {

			// サウンド設定を適用する
			float volume = GameData.GetInstance().SoundOn ? 1.0f : 0.0f;
			sound.stream.SetMasterVolume(volume);
			sound.effect.SetMasterVolume(volume);

			// The banner is requested and then hidden at once, so it does not show on the title
			// screen.
			GlobalData.TaskAdMobManager.RequestBanner();

			GlobalData.TaskAdMobManager.HideBanner();

			GlobalData.TaskTransition.FadeIn(15, Color.white);
		}

		// ---------------------------------------
		// 更新
		override public void OnUpdate() {
			switch(GetPhase()) {
			case PHASE_LOAD:         _Load();         break;
			case PHASE_IDLE:         _Idle();         break;
			case PHASE_SHARE:        _Share();        break;
			case PHASE_EXIT:         _Exit();         break;
			case PHASE_QUIT_IDLE:    _QuitIdle();     break;
			case PHASE_QUIT:         _Quit();         break;
			case PHASE_HOUSEAD:      _HouseAd();      break;
			}
		}
		override public void OnDestroy() {}
		// ---------------------------------------
		// プライベート関数
		private void _Load() {
			
			int time = GetPhaseTime();
			if(time == 0) {
				resourceLoader.LoadRsPrefab(TitlePrefabDataNames, null);
				resourceLoader.LoadRsSound(TitleSoundDataNames, null);
			}
			else {
				// Sprites are built only after the loader finishes, because SetData refers to the
				// prefabs requested on the first frame.
				if(false == resourceLoader.IsLoading()) {
                    // 画像生成
                    f_bgSprite = graphic.AddMenuSprite(typeof(MenuSprite));
                    f_bgSprite.SetData(Title.TitlePrefabDataNames[0]);

                    f_buttonSprite = graphic.AddMenuSprite(typeof(MenuSprite));
                    f_buttonSprite.SetData(Title.TitlePrefabDataNames[1]);

                    f_entrySprite = graphic.AddMenuSprite(typeof(MenuSprite));
                    f_entrySprite.SetData(Title.TitlePrefabDataNames[2]);

                    f_logoSprite = graphic.AddMenuSprite(typeof(MenuSprite));
                    f_logoSprite.SetData(Title.TitlePrefabDataNames[3]);

                    f_textSprite = graphic.AddMenuSprite(typeof(MenuSprite));
                    f_textSprite.SetData(Title.TitlePrefabDataNames[4]);

                    f_quitPopupSprite = graphic.AddMenuSprite(typeof(MenuSprite));
					f_quitPopupSprite.SetData(Title.TitlePrefabDataNames[5]);
					f_quitPopupSprite.SetButtonSound("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_game");
					f_quitPopupSprite.Hide();

					// The BGM starts only when the stored channel is not already playing, so
					// coming back to the title keeps the current track going.
					if(false == sound.stream.IsPlaying(Main.BgmChannel)) {
						Main.BgmChannel = sound.stream.Play(TitleSoundDataNames[0], 0.0f, true, 0, GlobalData.BGM_MASTER_VOLUME, 1.0f, 0.0f, Sound.Stream.Channel.Error);
					}
					
					EnableBackKey(GetBackKeyGroup());
                    // The title buttons stay disabled while the house ad is up; _Idle turns them
                    // on in its first frame.
                    f_buttonSprite.DisableButton();

                    SceneManager.LoadScene("HouseAd", LoadSceneMode.Additive);
                    SetPhase(PHASE_HOUSEAD);
				}
			}
		}
		private void _Idle() {
			if(GetPhaseTime() == 0) {
				EnableBackKey(GetBackKeyGroup());
				f_buttonSprite.EnableButton();
			}
			else {
				// Inputs are checked in a fixed order: back key, share buttons, banner, then touch
				// release. Because of the else-if chain, a frame in which a button is pressed
				// never also starts the fade-out.
				if(IsBackKeyDecide) {
					// ボタン無効
					f_buttonSprite.DisableButton();
					DisableBackKey(GetBackKeyGroup());
					ResetBackKey();

					SetPhase(PHASE_QUIT_IDLE);
					
				} else 	if(f_buttonSprite.IsButtonDecided("button_facebook")) {
					// ボタン無効
					f_buttonSprite.DisableButton();
					
					GlobalData.ShareFacebook = null;
					// The exit callback is the only way out of PHASE_SHARE, since _Share does
					// nothing; it returns this task to idle, which turns the buttons back on.
					GlobalData.ShareFacebook = AddTask(typeof(ShareFacebook)) as ShareFacebook;
					GlobalData.ShareFacebook.SetCallBackExit(()=>{ SetPhase(PHASE_IDLE); });
					DisableBackKey(GetBackKeyGroup());
					
					SetPhase(PHASE_SHARE);

					this.DebugPrint("--- Press Facebook Button ---");
				} else 	if(f_buttonSprite.IsButtonDecided("button_twitter")) {
					// ボタン無効
					f_buttonSprite.DisableButton();
					
					GlobalData.ShareTwitter = null;
					GlobalData.ShareTwitter = AddTask(typeof(ShareTwitter)) as ShareTwitter;
					GlobalData.ShareTwitterType = GlobalData.SNS_TWITTER_TYPE_NORMAL;
					GlobalData.ShareTwitter.SetCallBackExit(()=>{ SetPhase(PHASE_IDLE); });
					DisableBackKey(GetBackKeyGroup());
					
					SetPhase(PHASE_SHARE);

					this.DebugPrint("--- Press Twitter Button ---");
				} else 	if(f_buttonSprite.IsButtonDecided("button_line")) {
					// ボタン無効
					f_buttonSprite.DisableButton();

					GlobalData.ShareLine = null;
					GlobalData.ShareLine = AddTask(typeof(ShareLine)) as ShareLine;
					GlobalData.ShareLine.SetCallBackExit(() => { SetPhase(PHASE_IDLE); });
					DisableBackKey(GetBackKeyGroup());

					SetPhase(PHASE_SHARE);

					this.DebugPrint("--- Press LINE Button ---");
				} else if (f_buttonSprite.IsButtonDecided("button_banner")) {
					DisableBackKey(GetBackKeyGroup());
					Application.OpenURL("https://store.example/developer");
					// ストアから戻ったらアイドルをやり直す(戻るキーを有効に)
					SetPhase(PHASE_IDLE);
				} else if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended) {
					sound.effect.PlayOneShot("Sounds/se_decision", 0, 1.0f, 1.0f, 0.0f);

					DisableBackKey(GetBackKeyGroup());
					SetPhase(PHASE_EXIT);
					GlobalData.TaskTransition.FadeOut(15, Color.white);
				}
			}
		}
		private void _Share() {}
		private void _Exit() {
			// Waits for the fade-out started in _Idle to finish before exiting.
			if(false == GlobalData.TaskTransition.IsPlaying()) {
				Exit(EXIT_CODE_END);
			}
		}
		private void _QuitIdle() {
			if(GetPhaseTime() == 0) {
				f_buttonSprite.EnableButton();
				EnableBackKey(GetBackKeyGroup());

				f_quitPopupSprite.Show();

				f_quitPopupSprite.PlayTweenAnimation("popup3_bg");
				f_quitPopupSprite.PlayTweenAnimation("popup3_window");
				f_quitPopupSprite.PlayTweenAnimation("popup3_text");
				f_quitPopupSprite.PlayTweenAnimation("popup3_button");

				f_quitPopupSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
			}

			// The end button leads to PHASE_QUIT, which exits with EXIT_CODE_APPQUIT. The game
			// button or another back press closes the popup and returns to idle.
			if(f_quitPopupSprite.IsButtonDecided("button_end")) {
				f_quitPopupSprite.Hide();
				DisableBackKey(GetBackKeyGroup());

				SetPhase(PHASE_QUIT);
			} 
			else if(f_quitPopupSprite.IsButtonDecided("button_game") || IsBackKeyDecide) {
				f_quitPopupSprite.Hide();
				DisableBackKey(GetBackKeyGroup());
				ResetBackKey();

				SetPhase(PHASE_IDLE);
			}
		}
		private void _Quit() {
			Exit(EXIT_CODE_APPQUIT);
		}
        private void _HouseAd() {
            int sceneCount = SceneManager.sceneCount;
            // A count of two means the title plus the house ad. The ad stays until the back key is
            // pressed, which unloads it and goes to idle; any other count goes to idle at once.
            if(sceneCount == 2) {
                if (IsBackKeyDecide)
                {
                    DisableBackKey(GetBackKeyGroup());
                    ResetBackKey();

                    SceneManager.UnloadScene("HouseAd");
                    SetPhase(PHASE_IDLE);

                }
            }
            else
            {
                SetPhase(PHASE_IDLE);
            }
        }
        /// <summary>
        /// Only records the press. The cancel sound plays only on the first press, and further
        /// presses keep the flag true until a phase calls ResetBackKey.
        /// </summary>
        protected override void OnBackKey()
        {
            if (!f_isBackKey)
            {
                sound.effect.PlayOneShot("Sounds/se_cancel", 0, 1.0f, 1.0f, 0.0f);
            }

            f_isBackKey = true;

        }
    }
}
