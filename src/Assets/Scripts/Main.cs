/*
 * Boots the game as the root task. OnStart loads save and master data and builds the cameras,
 * shared resources, three hidden shared popups and the system tasks, then starts the CI screen
 * last. OnUpdate tells CI to exit once its wait completes, and OnExitChild chains the screens
 * according to which child ended and with what exit code. The GlobalData task fields hold the one
 * live screen of each kind and are nulled when it exits, so the identity checks in OnExitChild
 * match only the current screen.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// ゲームの開始。システムのタスクを立ち上げ、CI -> タイトル -> メインメニュー と画面をつなぐ
	/// </summary>
	public class Main : Task
	{
		// シェアメニューを描くカメラのレイヤー
		public const int SNS_MENU_CAMERA_RENDER_TARGET = 8;

		// BGM再生チャンネル
		public static Sound.Stream.Channel BgmChannel = Sound.Stream.Channel.Error;
		// カメラ
		public static Camera MainCamera = null;
		public static Camera SNSMenuCamera = null;
		// 最初のメインメニューか
		public static bool IsFirstMenu = true;

		// Nendのネイティブ広告
		private const string NEND_PREFAB_NAME = "Nend/NendNativeAd";

		// 共通のPrefab
		public static readonly string[] MainPrefabDataNames = new string[]
		{
			"MenuPrefabs/Common/popup0",
			"MenuPrefabs/Common/popup1",
			"MenuPrefabs/Common/coin_get",
			NEND_PREFAB_NAME,
		};

		// 共通のSE
		public static readonly string[] MainSoundDataNames = new string[]
		{
			"Sounds/se_decision",
			"Sounds/se_cancel",
			"Sounds/se_money",
			"Sounds/se_selection",
		};

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		public override void OnAwake()
		{
			SetName("Main");
		}

		/// <summary>
		/// Raises the start event.
		/// </summary>
		public override void OnStart()
		{
			// セーブとマスタデータ
			bool hasSave = GameData.Load();
			MasterData.Load();
			GameData.GetInstance().BootDate = Date.GetTime();
			// A missing save only turns on the tutorial flag; master data and the boot time are
			// loaded and stamped either way.
			if (!hasSave)
			{
				// 初回起動はチュートリアルから
				GlobalData.TutorialFlag = true;
			}

			// カメラ
			MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
			SNSMenuCamera = new GameObject("SNS Menu Camera").AddComponent<Camera>();
			// Puts the second camera's object on layer SNS_MENU_CAMERA_RENDER_TARGET; its culling
			// mask is not changed here.
			SNSMenuCamera.gameObject.layer = SNS_MENU_CAMERA_RENDER_TARGET;

			// 共通素材
			resourceLoader.LoadRsPrefab(MainPrefabDataNames);
			resourceLoader.LoadRsSound(MainSoundDataNames);
			Object.Instantiate(resourceLoader.GetPrefab(NEND_PREFAB_NAME));

			// Each popup is built hidden by _AddSprite and kept in GlobalData. Its button sounds
			// are attached once here as Decided sounds, so they play on clicks.
			GlobalData.PopupYNSprite = _AddSprite("MenuPrefabs/Common/popup0");
			GlobalData.PopupYNSprite.SetButtonSound("Sounds/se_decision", MenuSprite.ButtonStatus.Decided, "button_yes");
			GlobalData.PopupYNSprite.SetButtonSound("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_no");
			GlobalData.PopupOkSprite = _AddSprite("MenuPrefabs/Common/popup1");
			GlobalData.PopupOkSprite.SetButtonSound("Sounds/se_decision", MenuSprite.ButtonStatus.Decided, "button_ok");
			GlobalData.CoinGet = _AddSprite("MenuPrefabs/Common/coin_get");

			// システムのタスク
			GlobalData.TaskTransition = AddTask(typeof(Transition)) as Transition;
			GlobalData.TaskAdMobManager = AddTask(typeof(AdMobManager)) as AdMobManager;
			GlobalData.TaskNendManager = AddTask(typeof(NendManager)) as NendManager;
			GlobalData.TaskAppsFlyerManager = AddTask(typeof(AppsFlyerManager)) as AppsFlyerManager;

			// インタースティシャルはInterstitialDisplay回に1回
			GlobalData.TaskAdMobManager.RequestInterstitial();
			GlobalData.TaskAdMobManager.SetupInterstitialBorder(SystemData.InterstitialDisplay);

			// CI is added last and is the first screen; the rest of the chain starts from
			// OnExitChild.
			GlobalData.TaskCI = AddTask(typeof(CI)) as CI;
		}

		/// <summary>
		/// Raises the update event.
		/// </summary>
		public override void OnUpdate()
		{
			// CIは表示しきったら終わらせる
			if (null != GlobalData.TaskCI && GlobalData.TaskCI.IsWaitCompleted())
			{
				// This check repeats every frame while TaskCI is set; the field is cleared only in
				// OnExitChild.
				GlobalData.TaskCI.StartExit();
			}
		}

		/// <summary>
		/// 画面の終了コードで次の画面へ
		/// </summary>
		protected override void OnExitChild(Task child, int code)
		{
			if (child == GlobalData.TaskCI)
			{
				// Each branch nulls the finished screen's field before adding the next one, so a
				// stale reference never matches a later child.
				GlobalData.TaskCI = null;
				GlobalData.TaskTitle = AddTask(typeof(Title)) as Title;
			}
			else if (child == GlobalData.TaskTitle)
			{
				GlobalData.TaskTitle = null;
				if (Title.EXIT_CODE_APPQUIT == code)
				{
					// No next screen is added on the quit code.
					Application.Quit();
				}
				else
				{
					GlobalData.TaskMainMenu = AddTask(typeof(MainMenu)) as MainMenu;
				}
			}
			else if (child == GlobalData.TaskMainMenu)
			{
				GlobalData.TaskMainMenu = null;
				// Cleared on the first main menu exit of any kind, so every later main menu sees
				// false.
				IsFirstMenu = false;
				// An exit code not listed here adds no next screen.
				switch (code)
				{
				case MainMenu.EXIT_CODE_TITLE:
					GlobalData.TaskTitle = AddTask(typeof(Title)) as Title;
					break;
				case MainMenu.EXIT_CODE_GACHA:
					GlobalData.TaskGacha = AddTask(typeof(Gacha)) as Gacha;
					break;
				case MainMenu.EXIT_CODE_MINIGAME:
					GlobalData.TaskMiniGame = AddTask(typeof(MiniGame)) as MiniGame;
					break;
				case MainMenu.EXIT_CODE_COLLECTION:
					GlobalData.TaskCollection = AddTask(typeof(Collection)) as Collection;
					break;
				}
			}
			else if (child == GlobalData.TaskGacha || child == GlobalData.TaskMiniGame || child == GlobalData.TaskCollection)
			{
				// ガチャ・ミニゲーム・コレクションからはメインメニューへ戻る
				GlobalData.TaskGacha = null;
				GlobalData.TaskMiniGame = null;
				GlobalData.TaskCollection = null;
				// Any exit code from these three screens returns to the main menu, and all three
				// fields are nulled.
				GlobalData.TaskMainMenu = AddTask(typeof(MainMenu)) as MainMenu;
			}
		}

		// 隠した状態のスプライトを作る
		private MenuSprite _AddSprite(string path)
		{
			MenuSprite sprite = graphic.AddMenuSprite();
			sprite.SetData(path);
			// Hide with no name hides the loaded view, not the sprite object, so a later Show()
			// with no arguments brings it back.
			sprite.Hide();
			return sprite;
		}
	}
}
