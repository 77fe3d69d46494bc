/*
 * Runs the main menu as a per-frame phase machine. OnUpdate dispatches on GetPhase() to one
 * handler. _Load builds the sprites, then hands off either to the tutorial help or to a bonus
 * check that shows one pending bonus popup at a time and returns to the check until none remain.
 * It then settles on the idle panel chosen by GlobalData.SelectMainMenu (1 gacha, 2 minigame, 3
 * collection). Option, share and movie overlays remember the idle phase in f_phaseBackup, and ad
 * callbacks registered in OnStart set flags or phases that OnUpdate acts on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/**
 * MainMenu
 * 仕様書 6.2 メインメニュー画面
 * @brief メインメニュー
 */
namespace Evlelia
{
	public class MainMenu : Task
	{
		/// <summary>
		/// Phase numbers passed to SetPhase and compared with GetPhase in OnUpdate; each value maps
		/// to exactly one handler in the dispatch switch.
		/// </summary>
		private const int PHASE_LOAD			= 0;
		private const int PHASE_CHECK_BONUS		= 1;
		private const int PHASE_FIRST_BOOT_BONUS	= 2;
		private const int PHASE_RECOVER_BONUS		= 3;
		private const int PHASE_LOGIN_BONUS		= 4;
		private const int PHASE_REVIEW_BONUS		= 5;
        private const int PHASE_GET_REVIEW_BONUS    = 6;
        private const int PHASE_IDLE_GACHA			= 7;
		private const int PHASE_IDLE_MINIGAME		= 8;
		private const int PHASE_IDLE_COLLECTION		= 9;
		private const int PHASE_IDLE_OPTION		= 10;
		private const int PHASE_IDLE_HELP			= 11;
		private const int PHASE_IDLE_SHARE		= 12;
		private const int PHASE_WAIT_SHARE		= 13;
		private const int PHASE_IDLE_MOVIE		= 14;
		private const int PHASE_PLAY_MOVIE		= 15;
		private const int PHASE_END_MOVIE		= 16;

		/// <summary>
		/// Exit phases wait for the screen fade to finish before calling Exit with the matching
		/// EXIT_CODE.
		/// </summary>
		private const int PHASE_GOTO_GACHA		= 17;
		private const int PHASE_GOTO_MINIGAME		= 18;
		private const int PHASE_GOTO_COLLECTION	= 19;
		private const int PHASE_GOTO_TITLE		= 20;
	        
		/// <summary>
		/// Values handed to Exit so the owning task can tell which screen to open next.
		/// </summary>
		public const int EXIT_CODE_GACHA = 1;
		public const int EXIT_CODE_MINIGAME = 2;
		public const int EXIT_CODE_COLLECTION = 3;
		public const int EXIT_CODE_TITLE = 4;

		// ボーナスの種類(OKポップアップのアニメ番号)
		private enum BONUS
		{
			/// <summary>
			/// Each bonus member is the animation number of the OK popup, so the cast value goes
			/// straight to GlobalData.ShowOkPopup.
			/// </summary>
			FIRST	= GlobalData.POPUP_ANM_GET_BOOT_COIN,
			RECOVER	= GlobalData.POPUP_ANM_GET_FREE_COIN,
			LOGIN	= GlobalData.POPUP_ANM_BONUS_GET,
		}
	        
		/// <summary>
		/// Values written to the menu animator's "State" integer; the first six slide between two
		/// panels, the last three jump straight to one panel on load.
		/// </summary>
		private const int ANM_GACHA_TO_MINIGAME	= 0;
		private const int ANM_MINIGAME_TO_COLLECTION	= 1;
		private const int ANM_COLLECTION_TO_GACHA	= 2;
		private const int ANM_GACHA_TO_COLLECTION	= 3;
		private const int ANM_COLLECTION_TO_MINIGAME	= 4;
		private const int ANM_MINIGAME_TO_GACHA	= 5;
		private const int ANM_GOTO_GACHA		= 6;
		private const int ANM_GOTO_MINIGAME		= 7;
		private const int ANM_GOTO_COLLECTION		= 8;

	        // リソースリスト.
	        public static readonly string[] MainMenuPrefabDataNames = new string[]
	        {"MenuPrefabs/MainMenu/mainmenu", "MenuPrefabs/MainMenu/mainmenu_share",
	         "MenuPrefabs/MainMenu/mainmenu_movie", "MenuPrefabs/MainMenu/option",
	         "MenuPrefabs/MainMenu/help", "MenuPrefabs/Common/popup2",
	         "MenuPrefabs/Collection/collection_card"};
                /// <summary>
                /// Loaded in _Load and unloaded again only when leaving for the minigame or the
                /// collection.
                /// </summary>
                public static readonly string[] MainMenuSoundDataNames = new string[] { "Sounds/bgm_common" };

		// 内部使用.
		//! 呼び出し直前のPHASE.
		private int f_phaseBackup = PHASE_GET_REVIEW_BONUS;
		//! オプションとヘルプはかぶせて表示されるので、メインメニューのやつは隠す
		private MenuSprite f_menuSprite;
		/// <summary>
		/// Overlay sprites; each is created hidden or with buttons invalided in _Load and shown
		/// only by the phase that owns it.
		/// </summary>
		private MenuSprite f_menuSpriteMovie;
		private MenuSprite f_menuSpriteShare;
		private MenuSprite f_optionSprite;
		private MenuSprite f_helpSprite;
		private MenuSprite f_reviewPopupSprite;
		private GameObject f_ScrollView;
		//! ページの情報を持つリスト
		//! 生成したポップアップのゲームオブジェクトを収める、添え字がページ番号
		//! ページ数を集計し、現在ページも把握できるようにする
		private List<GameObject> f_pageList = new List<GameObject>();
		//! バックアップしたBGM再生チャンネル
		private Sound.Stream.Channel f_bgmChannel = Sound.Stream.Channel.Error;
		//! カーソル表示モード
		private bool f_cursorActive = false;

		/// <summary>
		/// True from the moment a reward video is requested or found loaded until it is declined,
		/// fails to load or has finished, so _CheckRewardMovie does not request again every frame.
		/// </summary>
		private bool f_isActiveRewardVideo = false;
		/// <summary>
		/// Set by the rewarded callback and read once by _EndMovie to decide whether the coin popup
		/// is shown.
		/// </summary>
		private bool f_isGetReward = false;
		/// <summary>
		/// Set by hasRewardBasedVideoLoaded and consumed by _SetMovieButton, so the movie button
		/// only appears while an idle phase is running.
		/// </summary>
		private bool f_showMovieButton = false;

		/// <summary>
		/// Set from the interstitial closed callback; OnUpdate grants the coins and clears it on
		/// its next pass.
		/// </summary>
		private bool f_hasInterstitialClosed = false;
		/// <summary>
		/// Coin amount picked in _showInterstitial before the ad is shown and paid out when it
		/// closes.
		/// </summary>
		private int f_intersititialAddCoin = 0;

		/// <summary>
		/// Latched by OnBackKey and stays true until a phase that handles it calls ResetBackKey.
		/// </summary>
		private bool f_isBackKey = false;

		
		private bool IsBackKeyDecide
		{
			get { return f_isBackKey; }
		}
		
		private void ResetBackKey()
		{
			f_isBackKey = false;
		}

		/**
		 * OnAwake
		 *
		 * 初期化処理
		 * @param none
		 * @return
		 */
		public override void OnAwake()
		{
			// The back key group is registered here but left disabled; each idle or overlay phase
			// enables it on entry and disables it again when it leaves.
			SetName("MainMenu");

			SetBackKeyGroup(BackKeyGroup.A);
			DisableBackKey( GetBackKeyGroup() );
			ResetBackKey();
		}
		
		public override void OnStart()
		{
	                // Ad callbacks are bound once here and cleared in OnDestroy; the interstitial
	                // close only sets a flag, while the reward video close switches phase
	                // directly.
	                UnloadUnusedAssets();
			GlobalData.TaskTransition.FadeIn(15, Color.white);
			GlobalData.TaskAdMobManager.SetCallBackClosed(AdMobManager.AdType.Interstitial, hasIntersititialClosed);
			GlobalData.TaskAdMobManager.SetCallBackFailedToLoad(AdMobManager.AdType.Interstitial, hasIntersititialFailedToLoad);
			GlobalData.TaskAdMobManager.SetCallBackLoaded(AdMobManager.AdType.RewardBasedVideo, hasRewardBasedVideoLoaded);
			GlobalData.TaskAdMobManager.SetCallBackRewarded(AdMobManager.AdType.RewardBasedVideo, hasRewardBasedVideoWatched);
			GlobalData.TaskAdMobManager.SetCallBackClosed(AdMobManager.AdType.RewardBasedVideo, hasRewardBasedVideoClosed);
			GlobalData.TaskAdMobManager.SetCallBackFailedToLoad(AdMobManager.AdType.RewardBasedVideo, hasRewardBasedVideoFailedToLoad);
		}

		/**
		 * OnUpdate
		 *
		 * 本体処理
		 * @param none
		 * @return
		 */
		public override void OnUpdate()
		{
			// Setup work in most handlers runs while GetPhaseTime() is 0, which the help comment
			// treats as the first frame after SetPhase.
			switch(GetPhase()) 
			{
			case PHASE_LOAD:
				_Load();
				break;
			case PHASE_CHECK_BONUS:
				_CheckBonus();
				break;
			case PHASE_FIRST_BOOT_BONUS:
				_FirstBootBonus();
				break;
			case PHASE_RECOVER_BONUS:
				_RecoverBonus();
				break;
			case PHASE_LOGIN_BONUS:
				_LoginBonus();
				break;
			case PHASE_REVIEW_BONUS:
				_ReviewBonus();
				break;
	                case PHASE_GET_REVIEW_BONUS:
	                        _GetReviewBonus();
                                break;
			case PHASE_IDLE_GACHA:
				_IdleGacha();
				break;
			case PHASE_IDLE_MINIGAME:
				_IdleMiniGame();
				break;
			case PHASE_IDLE_COLLECTION:
				_IdleCollection();
				break;
			case PHASE_IDLE_OPTION:
				_IdleOption();
				break;
			case PHASE_IDLE_HELP:
				_IdleHelp();
				break;
			case PHASE_IDLE_SHARE:
				_IdleShare();
				break;
			case PHASE_WAIT_SHARE:
				_WaitShare();
				break;
			case PHASE_IDLE_MOVIE:
				_IdleMovie();
				break;
			case PHASE_PLAY_MOVIE:
				_PlayMovie();
				break;
			case PHASE_END_MOVIE:
				_EndMovie();
				break;
			case PHASE_GOTO_GACHA:
				_GoToGacha();
				break;
			case PHASE_GOTO_MINIGAME:
				_GoToMiniGame();
				break;
			case PHASE_GOTO_COLLECTION:
				_GoToCollection();
				break;
			case PHASE_GOTO_TITLE:
				_GoToTitle();
				break;
			}

			// Handled after the phase switch so the coin grant and popup happen on the update loop
			// rather than inside the ad callback.
			if (f_hasInterstitialClosed) {
				_IntersititialClosed();
				f_hasInterstitialClosed = false;
			}

			// Checks the phase after the switch has run, so a handler that just left an idle phase
			// skips the shared button, movie and reward checks this frame.
			if (GetPhase() == PHASE_IDLE_GACHA
				|| GetPhase() == PHASE_IDLE_MINIGAME
				|| GetPhase() == PHASE_IDLE_COLLECTION)
			{
				_AnyState();
				_SetMovieButton();
				_CheckRewardMovie();
			}
		}
		
		public override void OnDestroy()
		{
			// Removes the callbacks bound in OnStart so the ad manager no longer calls into this
			// task after it is destroyed.
			GlobalData.TaskAdMobManager.ClearCallBack(AdMobManager.AdType.RewardBasedVideo);
			GlobalData.TaskAdMobManager.ClearCallBack(AdMobManager.AdType.Interstitial);
		}

		/**
		 * _Load
		 *
		 * ロード処理
		 * @param none
		 * @return none
		 */
		void _Load()
		{
			// The first frame only starts loading; later frames poll IsLoading and build the menu
			// once everything is in.
			if (GetPhaseTime() == 0)
			{
				resourceLoader.LoadRsPrefab(MainMenuPrefabDataNames);
                                resourceLoader.LoadRsSound(MainMenuSoundDataNames);
			}
			else
			{
				if (!resourceLoader.IsLoading())
				{
					// The idle phase set here is always replaced at the end of this branch by
					// either the help phase or the bonus check.
					_SelectMainMenuIdle();
					// The shared collection card sprite is created here and kept in GlobalData
					// with the parent task as owner, hidden until another screen uses it.
					GlobalData.Card = graphic.AddMenuSprite();
					GlobalData.Card.SetData("MenuPrefabs/Collection/collection_card");
					GlobalData.Card.Hide();
					GlobalData.Card.SetOwner(f_parentTask);
					GlobalData.Card.SetButtonSound ("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_back");

					//スプライトを取得
					f_menuSprite = graphic.AddMenuSprite();
					f_menuSprite.SetData("MenuPrefabs/MainMenu/mainmenu");
					//スプライトの状態
					f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
					f_menuSprite.Show();
					
					f_menuSpriteMovie = graphic.AddMenuSprite();
					f_menuSpriteMovie.SetData("MenuPrefabs/MainMenu/mainmenu_movie");
					//スプライトの状態
					f_menuSpriteMovie.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
					f_menuSpriteMovie.Hide();

					// (u) スプライトを取得
					f_menuSpriteShare = graphic.AddMenuSprite();
					// The share panel is rendered through the SNS menu camera's target instead of
					// the main menu camera.
					f_menuSpriteShare.SetRenderTarget(Main.SNS_MENU_CAMERA_RENDER_TARGET, true);
					f_menuSpriteShare.SetParent(Main.SNSMenuCamera); 
					f_menuSpriteShare.SetData("MenuPrefabs/MainMenu/mainmenu_share");
					// (u) スプライトの状態
					f_menuSpriteShare.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
					f_menuSpriteShare.Hide();

					//スプライトを取得
					f_optionSprite = graphic.AddMenuSprite();
					f_optionSprite.SetData("MenuPrefabs/MainMenu/option");
					//スプライトの状態
					f_optionSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
					f_optionSprite.Hide();

					f_helpSprite = graphic.AddMenuSprite();
					f_helpSprite.SetData("MenuPrefabs/MainMenu/help");
					
					f_reviewPopupSprite = graphic.AddMenuSprite();
					f_reviewPopupSprite.SetData("MenuPrefabs/Common/popup2");
					f_reviewPopupSprite.SetButtonSound ("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_no");
					f_reviewPopupSprite.Hide();
					
					// 配下にある"HelpPage"タグのゲームオブジェクトを検索し、ページ数を把握する
					GameObject[] pages = GameObject.FindGameObjectsWithTag("HelpPage");
					// The help sprite has data loaded but is still active at this point;
					// FindGameObjectsWithTag only returns active objects, so the search has to
					// come before f_helpSprite.Hide(). Sorting by name makes list index equal to
					// page number for _GetPage and _SetPage.
					var sortPages = pages.OrderBy(n => n.name).ToArray<GameObject>();
					// リストに入れて管理
					f_pageList.AddRange(sortPages); //Add()の場合は配列になってしまう
					
					f_helpSprite.Hide();

					// An interstitial is shown on every return to the menu except the first menu
					// of the run.
					if (!Main.IsFirstMenu) {
						_showInterstitial();
					}

					// バナーを表示するが、オプションを開くと消える
					GlobalData.TaskAdMobManager.ShowBanner();
					GlobalData.TaskNendManager.Show();

					f_menuSprite.SetButtonSound ("Sounds/se_selection", MenuSprite.ButtonStatus.Decided, "button_send_right");
					f_menuSprite.SetButtonSound ("Sounds/se_selection", MenuSprite.ButtonStatus.Decided, "button_send_left");
					f_helpSprite.SetButtonSound ("Sounds/se_selection", MenuSprite.ButtonStatus.Decided, "button_arrow_l");
					f_helpSprite.SetButtonSound ("Sounds/se_selection", MenuSprite.ButtonStatus.Decided, "button_arrow_r");
					f_optionSprite.SetButtonSound ("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_close");
					f_menuSpriteShare.SetButtonSound ("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_close");
					f_helpSprite.SetButtonSound ("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_help_close");
					f_reviewPopupSprite.SetButtonSound ("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_no");

					// Once all cards are collected the push toggle is forced off, drawn black and
					// invalided; _IdleOption repeats this every time the option screen opens.
					if (GameData.GetInstance().CardCompleted){
						GameData.GetInstance().PushAlertOn = false;
						f_optionSprite.SetButtonColor(Color.black, MenuSprite.ButtonStatus.Invalided, "button_push");
						f_optionSprite.SetColor(Color.black, "button_push");
						f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_push");
						f_optionSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided, "button_push");
					}

					// Plays the slide-in animation for the remembered panel; coming back from the
					// minigame or collection also restarts the common BGM if it is no longer
					// playing, since those exits stop it.
					switch (GlobalData.SelectMainMenu)
					{
					case 1:
						f_menuSprite.SetAnimationConditionsOfInteger("State", ANM_GOTO_GACHA);
						break;
					case 2:
						if(!sound.stream.IsPlaying(Main.BgmChannel)){
							Main.BgmChannel = sound.stream.Play("Sounds/bgm_common", 0f, true, 0, GlobalData.BGM_MASTER_VOLUME, 1f);
						}
						f_menuSprite.SetAnimationConditionsOfInteger("State", ANM_GOTO_MINIGAME);
						break;
					case 3:
						if(!sound.stream.IsPlaying(Main.BgmChannel)){
							Main.BgmChannel = sound.stream.Play("Sounds/bgm_common", 0f, true, 0, GlobalData.BGM_MASTER_VOLUME, 1f);
						}
						f_menuSprite.SetAnimationConditionsOfInteger("State", ANM_GOTO_COLLECTION);
						break;
					}
					
					f_menuSprite.PlayAnimation();

					// A video prepared during an earlier visit is reused only if the ad manager
					// still reports it loaded; otherwise the preparation flag is dropped so
					// _CheckRewardMovie can start over.
					if (GlobalData.RewardVideoPreparation) {
						if (GlobalData.TaskAdMobManager.IsLoadedRewardBasedVideo()) {
							f_isActiveRewardVideo = true;
							hasRewardBasedVideoLoaded();
						}
						else {
							GlobalData.RewardVideoPreparation = false;
						}
					}

					// In the tutorial the main buttons stay invalided and help opens directly;
					// closing help clears the flag and then runs the bonus check.
					if(GlobalData.TutorialFlag)
					{
						f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
						_GotoIdleHelp();
					}
					else
					{
						SetPhase(PHASE_CHECK_BONUS);
					}
				}
			}
		}
		
		/**
		 * _CheckBonus
		 *
		 * _CheckBonus処理
		 * @param none
		 * @return none
		 */
		void _CheckBonus()
		{
			// Bonuses are tested in fixed priority: first boot, time recovery, login, review. Each
			// bonus phase returns here, so several pending bonuses show one after another, and
			// main buttons are only re-enabled when none is left.
			if(!GameData.GetInstance().GotBonus)
			{
				//初回起動判定
				f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
				SetPhase(PHASE_FIRST_BOOT_BONUS);
				DebugPrint("Check Bonus : First Boot");
			}
			else if(RecoverCoin.Check())
			{
				//自動回復判定
				f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
				SetPhase(PHASE_RECOVER_BONUS);
				DebugPrint("Check Bonus : Time Recover");
			}
			else if(LoginBonusCoin.Check())
			{
				//ログインボーナス判定
				f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
				SetPhase(PHASE_LOGIN_BONUS);
				DebugPrint("Check Bonus : Login Bonus");
			}
			else if(ReviewBonusCoin.Check() && !GlobalData.DisplayReview) // 1度起動したらこない
			{
				//レビュー投稿ボーナス判定
				f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
				SetPhase(PHASE_REVIEW_BONUS);
				DebugPrint("Check Bonus : Review Bonus");
			}
			else
			{
				//それ以外は通常通りスタート
				_SelectMainMenuIdle();
				f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
			}
		}
		
		/**
		 * _FirstBootBonus
		 *
		 * _FirstBootBonus処理
		 * @param none
		 * @return none
		 */
		void _FirstBootBonus()
		{
			if(GetPhaseTime() == 0)
			{
				// Coins are added and GotBonus saved on the entry frame, before the player presses
				// OK, so the first boot bonus cannot be granted twice.
				GlobalData.ShowOkPopup((int)BONUS.FIRST, SystemData.Logbo0Pt);
				GameData.GetInstance().CoinNum += SystemData.Logbo0Pt;
                                sound.effect.PlayOneShot("Sounds/se_money");
				GameData.GetInstance().GotBonus = true;
				GameData.GetInstance().Save();
			}
			else if(GlobalData.PopupOkSprite.IsButtonDecided("button_ok"))
			{
				GlobalData.HideOkPopup();
				SetPhase(PHASE_CHECK_BONUS);
			}
		}
		
		/**
		 * _RecoverBonus
		 *
		 * _RecoverBonus処理
		 * @param none
		 * @return none
		 */
		void _RecoverBonus()
		{
			if(GetPhaseTime() == 0)
			{
                                sound.effect.PlayOneShot("Sounds/se_money");
				// Only shows the amount held in GlobalData.RecoverCoin; no coins are added in this
				// method.
				GlobalData.ShowOkPopup((int)BONUS.RECOVER, GlobalData.RecoverCoin);
			}
			else if(GlobalData.PopupOkSprite.IsButtonDecided("button_ok"))
			{
				GlobalData.HideOkPopup();
				SetPhase(PHASE_CHECK_BONUS);
			}
		}
		
		/**
		 * _LoginBonus
		 *
		 * _LoginBonus処理
		 * @param none
		 * @return none
		 */
		void _LoginBonus()
		{
			if(GetPhaseTime() == 0)
			{
                                sound.effect.PlayOneShot("Sounds/se_money");
				// Only shows the amount held in GlobalData.LoginBonusCoin; no coins are added in
				// this method.
				GlobalData.ShowOkPopup((int)BONUS.LOGIN, GlobalData.LoginBonusCoin);
			}
			else if(GlobalData.PopupOkSprite.IsButtonDecided("button_ok")){
				GlobalData.HideOkPopup();
				SetPhase(PHASE_CHECK_BONUS);
			}
		}

		/**
		 * _ReviewBonus
		 *
		 * _ReviewBonus処理
		 * @param none
		 * @return none
		 */
		void _ReviewBonus()
		{
			if(GetPhaseTime() == 0)
			{
                                sound.effect.PlayOneShot("Sounds/se_money");
				// The popup is tweened in and its buttons made Normal on entry; the yes, no and
				// hide buttons are polled on later frames.
				f_reviewPopupSprite.Show();
				f_reviewPopupSprite.PlayTweenAnimation("popup2_bg");
				f_reviewPopupSprite.PlayTweenAnimation("popup2_window");
				f_reviewPopupSprite.PlayTweenAnimation("popup2_text");
				f_reviewPopupSprite.PlayTweenAnimation("popup2_button");
				f_reviewPopupSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
			}
			else if(f_reviewPopupSprite.IsButtonDecided("button_yes"))
			{
	                        // アプリ評価へ誘導
				Application.OpenURL("market://details?id=com.example.starmenu");

				// コイン付与
				ReviewBonusCoin.AddCoin();

				// After granting the review coin the flow passes through PHASE_GET_REVIEW_BONUS,
				// which goes straight back to the bonus check.
				f_reviewPopupSprite.Hide();
				SetPhase(PHASE_GET_REVIEW_BONUS);

			}
			else if(f_reviewPopupSprite.IsButtonDecided("button_no"))
			{
				// ひとまずしない
				f_reviewPopupSprite.Hide();
				// Setting DisplayReview makes _CheckBonus skip the review branch, so the check
				// falls through to the idle panel.
				GlobalData.DisplayReview = true;

				SetPhase(PHASE_CHECK_BONUS);
			}
			else if(f_reviewPopupSprite.IsButtonDecided("button_hide"))
			{
				// 2度と表示しない
				f_reviewPopupSprite.Hide();
				GlobalData.DisplayReview = true;
				
// Unlike "no", this also saves PostedReview to the game data.
GameData.GetInstance().PostedReview = true;
GameData.GetInstance().Save();
				
				SetPhase(PHASE_CHECK_BONUS);
			}
			
		}

		/**
		 * _GetReviewBonus
		 *
		 * _GetReviewBonus処理
		 * @param none
		 * @return none
		 */
		void _GetReviewBonus()
		{
			// ひとまず何もせずメニューに戻る
			SetPhase(PHASE_CHECK_BONUS);
		}
		
		/**
		 * _IdleGacha
		 *
		 * _IdleGacha処理
		 * @param none
		 * @return none
		 */
		void _IdleGacha()
		{
			// On entry the back key is enabled and f_cursorActive cleared so buttons are
			// re-enabled only after the panel animation stops. Returning here avoids reading
			// clicks on the entry frame.
			if(GetPhaseTime() == 0)
			{
				EnableBackKey(GetBackKeyGroup());
				f_cursorActive = false;
				return;
			}
			
			// The back key takes priority over any button and sends the menu to the title fade.
			if(IsBackKeyDecide)
			{
				_DisableButtonAll();
				ResetBackKey();
				SetPhase(PHASE_GOTO_TITLE);
			}
			else if(!f_menuSprite.IsAnimating(0))
			{
				//操作可能状態
				if(!f_cursorActive)
				{
					// Enables the arrow and large buttons once per arrival, after IsAnimating(0)
					// turns false.
					_SetMainButtonEnable(true);
					f_cursorActive = true;
				}
				//遷移先選択
				if(f_menuSprite.IsButtonDecided("button_send_right"))
				{
					// Right from gacha slides to the minigame panel, left to collection;
					// _PushCursorButton also records the new panel.
					_PushCursorButton(ANM_GACHA_TO_MINIGAME, PHASE_IDLE_MINIGAME);
				}
				else if(f_menuSprite.IsButtonDecided("button_send_left"))
				{
					_PushCursorButton(ANM_GACHA_TO_COLLECTION, PHASE_IDLE_COLLECTION);
				}
				else if(f_menuSprite.IsButtonDecided("button_gacha_large"))
				{
					// The large button disables every button and starts the fade; _GoToGacha exits
					// once the fade has finished.
					_DisableButtonAll();
					SetPhase(PHASE_GOTO_GACHA);
					GlobalData.TaskTransition.FadeOut(15, Color.white);
				}
			}
		}
		
		/**
		 * _IdleMiniGame
		 *
		 * _IdleMiniGame処理
		 * @param none
		 * @return none
		 */
		void _IdleMiniGame()
		{
			// Same entry and input pattern as _IdleGacha, with minigame as the centre panel.
			if(GetPhaseTime() == 0)
			{
				EnableBackKey(GetBackKeyGroup());
				f_cursorActive = false;
				return;
			}

			if(IsBackKeyDecide)
			{
				_DisableButtonAll();
				ResetBackKey();
				SetPhase(PHASE_GOTO_TITLE);
			}
			else if(!f_menuSprite.IsAnimating(0))
			{
				//操作可能状態
				if(!f_cursorActive)
				{
					_SetMainButtonEnable(true);
					f_cursorActive = true;
				}
				//遷移先選択
				if(f_menuSprite.IsButtonDecided("button_send_right"))
				{
					// Right from minigame goes to collection and left goes to gacha, matching the
					// ANM numbers.
					_PushCursorButton(ANM_MINIGAME_TO_COLLECTION, PHASE_IDLE_COLLECTION);
				}
				else if(f_menuSprite.IsButtonDecided("button_send_left"))
				{
					_PushCursorButton(ANM_MINIGAME_TO_GACHA, PHASE_IDLE_GACHA);
				}
				else if(f_menuSprite.IsButtonDecided("button_minigame_large"))
				{
					_DisableButtonAll();
					SetPhase(PHASE_GOTO_MINIGAME);
					GlobalData.TaskTransition.FadeOut(15, Color.white);
				}
			}
		}
		
		/**
		 * _IdleCollection
		 *
		 * _IdleCollection処理
		 * @param none
		 * @return none
		 */
		void _IdleCollection()
		{
			// Same entry and input pattern as _IdleGacha, with collection as the centre panel.
			if(GetPhaseTime() == 0)
			{
				EnableBackKey(GetBackKeyGroup());
				f_cursorActive = false;
				return;
			}

			if(IsBackKeyDecide)
			{
				_DisableButtonAll();
				ResetBackKey();
				SetPhase(PHASE_GOTO_TITLE);
			}
			else if(!f_menuSprite.IsAnimating(0))
			{
				//操作可能状態
				if(!f_cursorActive)
				{
					_SetMainButtonEnable(true);
					f_cursorActive = true;
				}
				//遷移先選択
				if(f_menuSprite.IsButtonDecided("button_send_right"))
				{
					// Right from collection wraps around to gacha and left goes to minigame.
					_PushCursorButton(ANM_COLLECTION_TO_GACHA, PHASE_IDLE_GACHA);
				}
				else if(f_menuSprite.IsButtonDecided("button_send_left"))
				{
					_PushCursorButton(ANM_COLLECTION_TO_MINIGAME, PHASE_IDLE_MINIGAME);
				}
				else if(f_menuSprite.IsButtonDecided("button_collection_large"))
				{
					_DisableButtonAll();
					SetPhase(PHASE_GOTO_COLLECTION);
					GlobalData.TaskTransition.FadeOut(15, Color.white);
				}
			}
		}

		void _GotoIdleHelp()
		{
			// Help is drawn over the option screen, which is left visible but with its buttons
			// invalided. It starts on page 0, so only the right arrow is shown.
			f_optionSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
			f_helpSprite.Show();
			f_helpSprite.Hide("button_arrow_l");
			f_helpSprite.Show("button_arrow_r");
			GlobalData.TaskNendManager.Hide();
			SetPhase(PHASE_IDLE_HELP);
		}

		/**
		 * _IdleOption
		 *
		 * _IdleOption処理
		 * @param none
		 * @return none
		 */
        void _IdleOption()
        {
			// On entry the toggle animations are resynced with the saved sound and push settings,
			// since they may have changed outside this screen.
			if(GetPhaseTime() == 0)
			{
                                EnableBackKey(GetBackKeyGroup());
				f_optionSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
				if(GameData.GetInstance().SoundOn)
				{
					f_optionSprite.SetAnimationConditionsOfBool("Active", true, "button_sound");
				}else{
					f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_sound");
				}
				if(GameData.GetInstance().PushAlertOn)
				{
					f_optionSprite.SetAnimationConditionsOfBool("Active", true, "button_push");
				}else{
					f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_push");
				}
				if (GameData.GetInstance().CardCompleted){
					GameData.GetInstance().PushAlertOn = false;
					f_optionSprite.SetButtonColor(Color.black, MenuSprite.ButtonStatus.Invalided, "button_push");
					f_optionSprite.SetColor(Color.black, "button_push");
					f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_push");
					f_optionSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided, "button_push");
				}
			}

			// Closing restores the main buttons, shows an interstitial and returns to the idle
			// panel saved in f_phaseBackup by _AnyState.
			if(f_optionSprite.IsButtonDecided("button_close") || IsBackKeyDecide)
			{
                        	f_optionSprite.Hide();
				f_optionSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
				f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
				Task.DisableBackKey( GetBackKeyGroup() );
				ResetBackKey();

				_showInterstitial();

                                SetPhase(f_phaseBackup);
			}
			else if(f_optionSprite.IsButtonDecided("button_sound"))
			{
				_ChangeSoundMode();
			}
			else if(f_optionSprite.IsButtonDecided("button_push"))
			{
				_ChangePushAlertMode();
			}
			else if(f_optionSprite.IsButtonDecided("button_help"))
			{
				// Help is entered from here, so its non-tutorial close comes back to this phase,
				// which re-runs the entry step and re-enables the option buttons.
				_GotoIdleHelp();
			}
		}

		/**
		 * _IdleHelp
		 *
		 * _IdleHelp処理
		 * @param none
		 * @return none
		 */
		void _IdleHelp()
		{
			if(GetPhaseTime() == 0)
			{
				// The scroll view is looked up once on entry and used by _GetPage and the close
				// handler.
				f_ScrollView = GameObject.Find("scroll view");
				f_helpSprite.EnableButton();
                                EnableBackKey(GetBackKeyGroup());
			}

			//ページ番号によってボタン表示切り替え
			if(_GetPage()==0){
				f_helpSprite.Hide("button_arrow_l");
				f_helpSprite.Show("button_arrow_r");
			}
			else if(f_pageList.Count-1 == _GetPage()){
				f_helpSprite.Show("button_arrow_l");
				f_helpSprite.Hide("button_arrow_r");
			}
			else {
				f_helpSprite.Show("button_arrow_l");
				f_helpSprite.Show("button_arrow_r");
			}

			// Actions are skipped on the entry frame so the press that opened help is not read as
			// a press inside help.
			if(GetPhaseTime() == 0) return; //1フレ目だけ動作させない

			if(f_helpSprite.IsButtonDecided("button_help_close") || IsBackKeyDecide)
			{
				// ScrollViewを初期位置に戻す
				UIScrollView sv = f_ScrollView.GetComponent<UIScrollView>();
				// GetComponent returns null when the component is missing, so the reset is skipped
				// rather than failing.
				if (null != sv) {
					sv.ResetPosition();
				}
				
				f_helpSprite.Hide();
				f_helpSprite.DisableButton();
				GlobalData.TaskNendManager.Show();
                                Task.DisableBackKey( GetBackKeyGroup() );
                                ResetBackKey();
				
				// The tutorial path has no option screen underneath, so it goes to the bonus check
				// instead of PHASE_IDLE_OPTION.
				if(GlobalData.TutorialFlag)
				{
					GlobalData.TutorialFlag = false;
					SetPhase(PHASE_CHECK_BONUS);
				}else{
					SetPhase(PHASE_IDLE_OPTION);
				}
			}
			else if (f_helpSprite.IsButtonDecided("button_arrow_l"))
			{
				// Bounds checks keep _SetPage inside 0 to Count-1 even if a press arrives while
				// the arrow is hidden.
				if (_GetPage() > 0)
				{
					_SetPage(_GetPage() - 1);
				}
			}
			else if (f_helpSprite.IsButtonDecided("button_arrow_r"))
			{
				if (_GetPage() < f_pageList.Count-1)
				{
					_SetPage(_GetPage() + 1);
				}
			}
		}

		/**
		 * _IdleShare
		 *
		 * _IdleShare処理
		 * @param none
		 * @return none
		 */
		void _IdleShare()
		{
			if(GetPhaseTime() == 0)
			{
				// Re-enabling buttons on entry also covers the return from a share task, whose
				// exit callback sets this phase again.
				f_menuSpriteShare.EnableButton();
				EnableBackKey(GetBackKeyGroup());
			}
			
			if(f_menuSpriteShare.IsButtonDecided("button_close") || IsBackKeyDecide)
			{
				// Closing mirrors the option close: restores the main buttons, shows an
				// interstitial and returns to the saved idle phase.
				f_menuSpriteShare.Hide();
				f_menuSpriteShare.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
				f_menuSprite.EnableButton();
				Task.DisableBackKey( GetBackKeyGroup() );
				ResetBackKey();
				
				_showInterstitial();

				SetPhase(f_phaseBackup);
			}
			else if(f_menuSpriteShare.IsButtonDecided("button_facebook"))
			{
				// Share buttons follow one pattern: disable this panel, spawn the share task, have
				// its exit callback return to PHASE_IDLE_SHARE, and park in PHASE_WAIT_SHARE until
				// then.
				f_menuSpriteShare.DisableButton();
				GlobalData.ShareFacebook = null;
				GlobalData.ShareFacebook = AddTask(typeof(ShareFacebook)) as ShareFacebook;
				GlobalData.ShareFacebook.SetCallBackExit(() => SetPhase(PHASE_IDLE_SHARE));
				Task.DisableBackKey( GetBackKeyGroup() );
                                
				SetPhase(PHASE_WAIT_SHARE);
				DebugPrint("--- Press Facebook Button ---");
			}
			else if(f_menuSpriteShare.IsButtonDecided("button_twitter"))
			{
				f_menuSpriteShare.DisableButton();
				GlobalData.ShareTwitter = null;
				GlobalData.ShareTwitter = AddTask(typeof(ShareTwitter)) as ShareTwitter;
				GlobalData.ShareTwitterType = (int)ShareTwitter.SHARE_BONUS.DEFAULT;
				// (u) ボーナス画面表示対策
				GlobalData.ShareTwitter.SetCallBackAddBonusStart(() => f_menuSpriteShare.Hide());
				GlobalData.ShareTwitter.SetCallBackAddBonusEnd(() => f_menuSpriteShare.Show()); 
				GlobalData.ShareTwitter.SetCallBackExit(() => SetPhase(PHASE_IDLE_SHARE));
				Task.DisableBackKey( GetBackKeyGroup() );
                                
				SetPhase(PHASE_WAIT_SHARE);
				DebugPrint("--- Press Twitter Button ---");
			}
			else if(f_menuSpriteShare.IsButtonDecided("button_line"))
			{
				f_menuSpriteShare.DisableButton();
				GlobalData.ShareLine = null;
				GlobalData.ShareLine = AddTask(typeof(ShareLine)) as ShareLine;
				GlobalData.ShareLine.SetCallBackExit(() => SetPhase(PHASE_IDLE_SHARE));
				Task.DisableBackKey( GetBackKeyGroup() );
                                
				SetPhase(PHASE_WAIT_SHARE);
				DebugPrint("--- Press LINE Button ---");
			}


		}
		
		
		/**
		 * _WaitShare
		 *
		 * _WaitShare処理
		 * @param none
		 * @return none
		 */
		void _WaitShare()
		{
		}

		/**
		 * _IdleMovie
		 *
		 * _IdleMovie処理
		 * @param none
		 * @return none
		 */
		void _IdleMovie() // 動画を見るか確認
		{
			// The yes/no popup is shown once on entry; later frames poll its buttons and the back
			// key.
			if(GetPhaseTime() == 0)
			{
				GlobalData.ShowYesNoPopup();
                                EnableBackKey(GetBackKeyGroup());
			}
			else if(GlobalData.PopupYNSprite.IsButtonDecided("button_yes"))
			{
				// Banners and BGM are stopped before the video; _PlayMovie then shows it and the
				// closed callback moves to PHASE_END_MOVIE.
				GlobalData.PopupYNSprite.Hide();
				GlobalData.TaskAdMobManager.HideBanner();
				GlobalData.TaskNendManager.Hide();
				sound.stream.Stop(Main.BgmChannel, 0f, SoundObject.FadeMode.OutStop);
				f_menuSpriteMovie.SetAnimationConditionsOfBool("Active", false, "button_movie");
                                Task.DisableBackKey( GetBackKeyGroup() );
                                ResetBackKey();
				SetPhase(PHASE_PLAY_MOVIE);
			}
			else if(GlobalData.PopupYNSprite.IsButtonDecided("button_no") || IsBackKeyDecide)
			{
				GlobalData.PopupYNSprite.Hide();
				// Declining counts as a view: the watched date is stamped and RewardVideoCount
				// raised, so _CheckRewardMovie waits the normal minute interval before offering
				// again.
				GameData.GetInstance().MovieWatchedDate = Date.GetTime();
				GlobalData.RewardVideoCount += 1;
				f_isActiveRewardVideo = false;
				GlobalData.RewardVideoPreparation = false;
                                Task.DisableBackKey( GetBackKeyGroup() );
                                ResetBackKey();
				f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
				_SelectMainMenuIdle();
			}
		}

		/**
		 * _PlayMovie
		 *
		 * _PlayMovie処理
		 * @param none
		 * @return none
		 */
		void _PlayMovie()
		{
			// Polled every frame while in this phase until the closed callback changes the phase.
			if (GlobalData.TaskAdMobManager.IsLoadedRewardBasedVideo()) {
				GlobalData.TaskAdMobManager.ShowRewardBasedVideo();
			}
		}

		/**
		 * _EndMovie
		 *
		 * _EndMovie処理
		 * @param none
		 * @return none
		 */
		void _EndMovie()
		{
			// Runs once; the coins were already added in hasRewardBasedVideoWatched, this only
			// shows the popup. The watched date is stamped whether or not the reward was granted.
			if (f_isGetReward) {
				GlobalData.ShowCoinGetPop(SystemData.MoviePt, sound);
			}

			GlobalData.TaskAdMobManager.ShowBanner();
			GlobalData.TaskNendManager.Show();
			GameData.GetInstance().MovieWatchedDate = Date.GetTime();
			f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
			// Restarts the BGM that _IdleMovie stopped before the video.
			Main.BgmChannel = sound.stream.Play("Sounds/bgm_common", 0f, true, 0, GlobalData.BGM_MASTER_VOLUME, 1f);

			f_isActiveRewardVideo = false;
			f_isGetReward = false;
			_SelectMainMenuIdle();
		}


		/**
		 * _GoToGacha
		 *
		 * _GoToGacha処理
		 * @param none
		 * @return none
		 */
		void _GoToGacha()
		{
			// Waits for the fade started by the button press; SelectMainMenu is recorded so the
			// next menu visit opens on this panel.
			if (!GlobalData.TaskTransition.IsPlaying())
			{
				GlobalData.SelectMainMenu = 1;
				Exit(EXIT_CODE_GACHA);
			}
		}
		
		/**
		 * _GoToMiniGame
		 *
		 * _GoToMiniGame処理
		 * @param none
		 * @return none
		 */
		void _GoToMiniGame()
		{
			if (!GlobalData.TaskTransition.IsPlaying())
			{
				// Unlike the gacha exit, BGM is stopped and the menu sound unloaded here.
				sound.stream.Stop(Main.BgmChannel, 0f, SoundObject.FadeMode.OutStop);
                                resourceLoader.UnloadRsSound(MainMenuSoundDataNames);
				GlobalData.SelectMainMenu = 2;
				Exit(EXIT_CODE_MINIGAME);
			}
		}
		
		/**
		 * _GoToCollection
		 *
		 * _GoToCollection処理
		 * @param none
		 * @return none
		 */
		void _GoToCollection()
		{
			if (!GlobalData.TaskTransition.IsPlaying())
			{
				// Same as the minigame exit, and also hides the second ad manager's view.
				GlobalData.TaskNendManager.Hide();
				sound.stream.Stop(Main.BgmChannel, 0f, SoundObject.FadeMode.OutStop);
                                resourceLoader.UnloadRsSound(MainMenuSoundDataNames);
				GlobalData.SelectMainMenu = 3;
				Exit(EXIT_CODE_COLLECTION);
			}
		}
		
		/**
		 * _GoToTitle
		 *
		 * _GoToTitle処理
		 * @param none
		 * @return none
		 */
		void _GoToTitle()
		{
			// The title exit starts its own fade on entry, as the back key paths only disable
			// buttons before setting this phase.
			if(GetPhaseTime() == 0)
			{
				GlobalData.TaskTransition.FadeOut(15, Color.white);
			}
			else if (!GlobalData.TaskTransition.IsPlaying()){
				GlobalData.TaskNendManager.Hide();
				GlobalData.TaskAdMobManager.HideBanner();
				Exit(EXIT_CODE_TITLE);
			}
		}
		
		/**
		 * _AnyState
		 *
		 * どの状態でも実行する処理
		 * @param none
		 * @return none
		 */
    void _AnyState()
    {
    	//オプションが押されたら設定変更を呼ぶ
    	if(f_menuSprite.IsButtonDecided("button_option"))
      {
      	//直前のフェイズを記憶したら、オプションに遷移する
      	f_phaseBackup = GetPhase();
      	// Called only from the three idle phases. f_phaseBackup records which panel to return to
      	// when option or share closes.
      	f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
      	f_optionSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
      	f_optionSprite.Show();
                        Task.DisableBackKey( GetBackKeyGroup() );
        if(GameData.GetInstance().SoundOn)
				{
					f_optionSprite.SetAnimationConditionsOfBool("Active", true, "button_sound");
				}else{
					f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_sound");
				}
				if(GameData.GetInstance().PushAlertOn)
				{
					f_optionSprite.SetAnimationConditionsOfBool("Active", true, "button_push");
				}else{
					f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_push");
				}
      	SetPhase(PHASE_IDLE_OPTION);
      }
      // (u) シェアが押されたら
      else if(f_menuSprite.IsButtonDecided("button_share"))
      {
      	//直前のフェイズを記憶したら、シェアに遷移する
      	f_phaseBackup = GetPhase();
      	f_menuSprite.DisableButton();
      	f_menuSpriteShare.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
      	f_menuSpriteShare.Show();
		f_menuSpriteShare.PlayTweenAnimation("share_bg");
		f_menuSpriteShare.PlayTweenAnimation("mainmenu_share_window");
		f_menuSpriteShare.PlayTweenAnimation("mainmenu_share_text");
		f_menuSpriteShare.PlayTweenAnimation("mainmenu_share_button");
                Task.DisableBackKey( GetBackKeyGroup() );
      	SetPhase(PHASE_IDLE_SHARE);
      }
      else if(f_menuSpriteMovie.IsButtonDecided("button_movie"))
      {
      	//動画確認に遷移する
      	f_menuSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
      	f_menuSpriteMovie.SetAnimationConditionsOfBool("Active", false, "button_movie");
        Task.DisableBackKey( GetBackKeyGroup() );
      	SetPhase(PHASE_IDLE_MOVIE);
      }		
			//押されてるボタンをチェック
			else if(f_menuSprite.IsButtonDecided("button_gacha"))
			{
				_DisableButtonAll();
				SetPhase(PHASE_GOTO_GACHA);
				GlobalData.TaskTransition.FadeOut(15, Color.white);
			}
			else if(f_menuSprite.IsButtonDecided("button_minigame"))
			{
				_DisableButtonAll();
				SetPhase(PHASE_GOTO_MINIGAME);
				GlobalData.TaskTransition.FadeOut(15, Color.white);
			}
			else if(f_menuSprite.IsButtonDecided("button_collection"))
			{
				_DisableButtonAll();
				SetPhase(PHASE_GOTO_COLLECTION);
				GlobalData.TaskTransition.FadeOut(15, Color.white);
			}
    }

		/**
		 * _SelectMainMenuIdle
		 *
		 * メインメニュー選択時に呼び出す処理
		 * @param none
		 * @return none
		 */
	void _SelectMainMenuIdle()
		{
			// Maps SelectMainMenu 1 to 3 onto the idle phases; any other value leaves the current
			// phase unchanged.
			switch (GlobalData.SelectMainMenu)
			{
			case 1:
				SetPhase(PHASE_IDLE_GACHA);
				break;
			case 2:
				SetPhase(PHASE_IDLE_MINIGAME);
				break;
			case 3:
				SetPhase(PHASE_IDLE_COLLECTION);
				break;
			}
		}

		/**
		 * _ChangeSoundMode
		 *
		 * 音ON・OFF切り替え処理
		 * @param none
		 * @return none
		 */
		void _ChangeSoundMode()
		{
			// 音が出ている場合は、音を止める
			// 音が出ていない場合は、音が出るようにする
			if(GameData.GetInstance().SoundOn)
			{
				// The mute applies both master volumes at once and is saved right away.
				GameData.GetInstance().SoundOn = false;
                                sound.stream.SetMasterVolume(0);
                                sound.effect.SetMasterVolume(0);
				f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_sound");
			}
			else
			{
				GameData.GetInstance().SoundOn = true;
                                sound.stream.SetMasterVolume(1);
                                sound.effect.SetMasterVolume(1);
				f_optionSprite.SetAnimationConditionsOfBool("Active", true, "button_sound");
			}
			GameData.GetInstance().Save();
		}

		void _ChangePushAlertMode()
		{
			// 通知がONの場合は、通知を取り消す
			// 通知がOFFの場合は、通知を登録し直す
			if(GameData.GetInstance().PushAlertOn)
			{
				// Turning off only cancels scheduled notifications.
				GameData.GetInstance().PushAlertOn = false;
				GlobalData.CancelNotification();
				f_optionSprite.SetAnimationConditionsOfBool("Active", false, "button_push");
			}
			else
			{
				GameData.GetInstance().PushAlertOn = true;
				// Turning on cancels first and then adds, so the notifications are rebuilt from
				// scratch.
				GlobalData.CancelNotification();
				GlobalData.AddNotification(true);
				f_optionSprite.SetAnimationConditionsOfBool("Active", true, "button_push");
			}
			GameData.GetInstance().Save();
		}
		
		/**
		 * _DisableButtonAll
		 *
		 * ボタン全無効設定プロシージャ
		 * @param none
		 * @return none
		 */
		void _DisableButtonAll()
		{
			// Used before every exit so no further press can change the phase while the fade runs;
			// also disables the back key group.
			f_menuSprite.DisableButton();
			f_menuSpriteMovie.DisableButton(); // (u)
			f_menuSpriteShare.DisableButton(); // (u)
			f_optionSprite.DisableButton();
			f_helpSprite.DisableButton();
			Task.DisableBackKey( GetBackKeyGroup() );
		}

		/**
		 * _SetMainButtonEnable
		 *
		 * メインボタン有効設定プロシージャ
		 * @param enable	有効設定
		 * @return none
		 */
		void _SetMainButtonEnable(bool enable)
		{
			if(enable)
			{
				// Only the arrows and large buttons are toggled here; option, share and the small
				// panel buttons keep their own state.
				f_menuSprite.EnableButton("button_send_left", "mainmenu_button");
				f_menuSprite.EnableButton("button_send_right", "mainmenu_button");
				f_menuSprite.EnableButton("button_gacha_large");
				f_menuSprite.EnableButton("button_minigame_large");
				f_menuSprite.EnableButton("button_collection_large");
			}else{
				f_menuSprite.DisableButton("button_send_left", "mainmenu_button");
				f_menuSprite.DisableButton("button_send_right", "mainmenu_button");
				f_menuSprite.DisableButton("button_gacha_large");
				f_menuSprite.DisableButton("button_minigame_large");
				f_menuSprite.DisableButton("button_collection_large");
			}
		}

		/**
		 * _PushCursorButton
		 *
		 * 十字キー押下プロシージャ
		 * @param anmNo	呼び出したいアニメーション番号
		 * @param phase	遷移したいフェイズ番号
		 * @return none
		 */
		void _PushCursorButton(int anmNo,int phase)
		{
			// Buttons stay disabled during the slide; the target idle phase's entry clears
			// f_cursorActive and re-enables them once IsAnimating(0) is false.
			_SetMainButtonEnable(false);
			f_menuSprite.SetAnimationConditionsOfInteger("State", anmNo);
			f_menuSprite.PlayAnimation();
			SetPhase(phase);

			// Keeps SelectMainMenu in step with the visible panel so _SelectMainMenuIdle and the
			// next visit return to it.
			switch(phase){
			case PHASE_IDLE_GACHA:
				GlobalData.SelectMainMenu = 1;
				break;
			case PHASE_IDLE_MINIGAME:
				GlobalData.SelectMainMenu = 2;
				break;
			case PHASE_IDLE_COLLECTION:
				GlobalData.SelectMainMenu = 3;
				break;
			}
		}

		/**
		 * _GetPage
		 *
		 * ページ番号の取得処理
		 * @param none
		 * @return none
		 */
		int _GetPage()
		{
			//現在表示しているポップアップからページ番号を算出
			int pageWidth = (int)f_ScrollView.GetComponent<UIPanel>().width;									// ページ横幅
			// Half a page is added before the integer division, so a page counts as current once
			// it is more than half in view. Example: width 600, offset 850 gives (850+300)/600 =
			// 1; offset 250 gives 550/600 = 0.
			int clipOffset = (int)f_ScrollView.GetComponent<UIPanel>().clipOffset.x;					// ScrollViewの移動分距離
			
			if ( pageWidth == 0 ) { DebugError("ILLEGAL: _GetPage value(zero divide).") ; }
			
			clipOffset += pageWidth / 2;	// 半分ページをめくったら次のページとして処理する
			
			int page = clipOffset / pageWidth;
			
			// Clamped to the list range, so an offset past the last page or a negative result maps
			// to the last page or 0.
			page = Mathf.Clamp ( page, 0, f_pageList.Count - 1 );
			
			return page;
		}

		/**
		 * _SetPage
		 *
		 * ページ番号の設定処理
		 * @param page
		 * @return none
		 */
		void _SetPage(int page)
		{
			// 指定のページへ移動する
			if ( page < 0 || f_pageList.Count <= page ) { DebugError("ILLEGAL: Set Page Num -> " + page) ; }
			// Centres the chosen page with UICenterOnChild; _GetPage then reads the new position
			// from the panel's clip offset.
			GameObject target = f_pageList[page];
			
			// ページ送り用オブジェクトを検索
			GameObject scrollView = GameObject.Find("scroll view");
			
			// Targetのページを中央に移動
			scrollView.GetComponent<UICenterOnChild>().CenterOn ( target.transform );
		}

		void _IntersititialClosed()
		{
			// Pays the amount fixed in _showInterstitial, saves, then shows the coin popup.
			GameData.GetInstance().CoinNum += f_intersititialAddCoin;
			GameData.GetInstance().Save();
			GlobalData.ShowCoinGetPop(f_intersititialAddCoin, sound);
		}
		
		void hasIntersititialClosed()
		{
			f_hasInterstitialClosed = true;
		}

		void hasIntersititialFailedToLoad(string msg)
		{
			Debug.LogWarning("hasIntersititialFailedToLoad : " + msg);
		}
		
		void hasRewardBasedVideoLoaded()
		{
			// Clears the error date so _CheckRewardMovie stops waiting on the reload delay. The
			// button itself is shown later by _SetMovieButton.
			GlobalData.RewardVideoErrorDate = 0;
			f_showMovieButton = true;
			GlobalData.RewardVideoPreparation = true;
		}
		
		void hasRewardBasedVideoWatched()
		{
			// Coins are granted and saved as soon as the reward callback fires, before the video
			// is closed.
			GameData.GetInstance().CoinNum += SystemData.MoviePt;
			GameData.GetInstance().Save();
			GlobalData.RewardVideoCount += 1;
			f_isGetReward = true;
		}
		
		void hasRewardBasedVideoClosed()
		{
			// Moves straight to PHASE_END_MOVIE from the callback, ending the polling in
			// _PlayMovie.
			GlobalData.RewardVideoPreparation = false;
			SetPhase(PHASE_END_MOVIE);
		}
		
		void hasRewardBasedVideoFailedToLoad(string msg)
		{
			DebugWarning(msg);
			// Clearing f_isActiveRewardVideo and stamping the error date lets _CheckRewardMovie
			// retry after REWARD_VIDEO_RELOAD_TIME seconds.
			GlobalData.RewardVideoErrorDate = Date.GetTime();
			f_isActiveRewardVideo = false;
		}

		void _SetMovieButton()
		{
			// Runs each idle frame but acts once per load notice, then clears the flag.
			if (!f_showMovieButton) return;

			f_menuSpriteMovie.Show();
			f_menuSpriteMovie.SetAnimationConditionsOfBool("Active", true, "button_movie");
			f_showMovieButton = false;
		}
		
		void _CheckRewardMovie()
		{
			// Three exclusive waits: after a load error, the reload delay from the error time;
			// before any view, RewardVideoFirstWaitTime seconds from boot; otherwise
			// SystemData.MovieRecoverPt whole minutes since the last view. Example: 29.9 minutes
			// casts to 29, so a limit of 30 still returns.
			if (f_isActiveRewardVideo) return;
			
			long now_date = Date.GetTime();
			
			// 読み込み失敗した場合は、再チャレンジまでの時間を計算する
			if (GlobalData.RewardVideoErrorDate != 0)
			{
				if (Date.GetDiffDateTime(now_date, GlobalData.RewardVideoErrorDate).TotalSeconds < GlobalData.REWARD_VIDEO_RELOAD_TIME)
				{
					return; // 再チャレンジ元の時間に来ていない場合は、抜ける
				}
			}
			else if (GlobalData.RewardVideoCount == 0)
			{
				if (Date.GetDiffDateTime(now_date, GameData.GetInstance().BootDate).TotalSeconds < GlobalData.RewardVideoFirstWaitTime)
				{
					return; // 初回まで時間になってない場合は、抜ける
				}
			}
			else
			{
				// 動画を見てから 規定分(minute) 経過しているか
				if (((int)Date.GetDiffDateTime(now_date, GameData.GetInstance().MovieWatchedDate).TotalMinutes) < SystemData.MovieRecoverPt)
				{
					return; // 規定時間になっていない場合は、抜ける
				}
			}
		
			//------------------------
			// 動画を見れるように設定
			//------------------------
			f_isActiveRewardVideo = true;
			
			// リロード済の場合
			if (GlobalData.TaskAdMobManager.IsLoadedRewardBasedVideo())
			{
				hasRewardBasedVideoLoaded();
				return;
			}

			// リロードチャレンジ
			GlobalData.TaskAdMobManager.RequestRewardBasedVideo();
		}

		void _showInterstitial() {
			// 広告を見たときに加算されるコインを決める
			f_intersititialAddCoin = SystemData.InterstitialMinPt;
			if (SystemData.InterstitialMaxPt != SystemData.InterstitialMinPt) {
				f_intersititialAddCoin = Random.NextInt(SystemData.InterstitialMaxPt , SystemData.InterstitialMinPt);
			}
			GlobalData.TaskAdMobManager.ShowInterstitial();
		}

		protected override void OnBackKey()
		{
			// The cancel sound plays only on the first press; repeated presses before a phase
			// resets the flag stay silent.
			if(!f_isBackKey)
				sound.effect.PlayOneShot("Sounds/se_cancel");
				
			f_isBackKey = true;
		}
	}
}
