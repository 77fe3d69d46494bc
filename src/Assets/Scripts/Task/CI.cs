using UnityEngine;
using UnityEngine.UI;

namespace Evlelia
{
	/// <summary>
	/// C I.
	/// </summary>
	public class CI : Task
	{
		/// <summary>
		/// 表示する最短時間
		/// </summary>
		private const float CI_MIN_TIME = 0.6f;

		/// <summary>
		/// リソースロード
		/// </summary>
		private const int PHASE_LOAD_CI = 0;

        /// <summary>
        /// SEロード
        /// </summary>
        private const int PHASE_LOAD_SE = 1;

        /// <summary>
        /// フェードイン
        /// </summary>
        private const int PHASE_FADE = 2;

		/// <summary>
		/// 表示
		/// </summary>
		private const int PHASE_SHOW = 3;

		/// <summary>
		/// 待機
		/// </summary>
		private const int PHASE_IDLE = 4;

		/// <summary>
		/// 退場
		/// </summary>
		private const int PHASE_EXIT = 5;

		// 終了コード
		public const int EXIT_CODE_END = 1;

		// Prefabデータ
		public static readonly string[] CIPrefabDataNames = new string[]
		{
			"MenuPrefabs/CI/ci_logo",
		};

        // Prefabデータ
        public static readonly string[] CISoundDataNames = new string[]
        {
            "Sounds/se_ci_pririmex",
        };

        //--------------------------------
        // ■private

        // CIスプライト
        private MenuSprite f_ciSprite;

        // 終わる予定
        private bool f_isExit = false;

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		public override void OnAwake ()
		{
			SetName("CI");
		}

		/// <summary>
		/// Raises the start event.
		/// </summary>
		public override void OnStart () {
		}

		/// <summary>
		/// Raises the update event.
		/// </summary>
		public override void OnUpdate ()
		{
			// Phases run in order: load logo, load SE, wait for fade, minimum display, idle until
			// StartExit, fade out, exit. IsShow depends on this numeric order.
			switch (GetPhase()) {
			case PHASE_LOAD_CI:
				_LoadCI ();
				break;
            case PHASE_LOAD_SE:
                _LoadSE();
                break;
            case PHASE_FADE:
				_Fade ();
				break;
			case PHASE_SHOW:
				_Show ();
				break;
			case PHASE_IDLE:
				_Idle ();
				break;
			case PHASE_EXIT:
				_Exit ();
				break;
			}
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		public override void OnDestroy ()
		{
		}

		/// <summary>
		/// CI画像読み込み
		/// </summary>
		private void _LoadCI()
		{
			int phaseTime = GetPhaseTime ();

			// The load is issued once, on the first update of the phase. Later updates only poll
			// until loading finishes.
			if (phaseTime == 0) {
				// 素材読み込み
				resourceLoader.LoadRsPrefab(CIPrefabDataNames, null);
			} else {
				// 素材読み込みが終わるまでおあずけ
				if (resourceLoader.IsLoading ()) {
					return;
				}

				// ボタンスプライト作成
				f_ciSprite = graphic.AddMenuSprite (typeof(MenuSprite), null);
				f_ciSprite.SetData ("MenuPrefabs/CI/ci_logo");

                // フェードイン
                GlobalData.TaskTransition.FadeIn(5, Color.white);

				// 次のフェーズへ
				SetPhase (PHASE_LOAD_SE);
			}
		}

        /// <summary>
        /// SE読み込み
        /// </summary>
        private void _LoadSE()
        {
            int phaseTime = GetPhaseTime();

            if (phaseTime == 0)
            {
                // 素材読み込み
                resourceLoader.LoadRsSound(CISoundDataNames, null);
            }
            else
            {
                // 素材読み込みが終わるまでおあずけ
                if (resourceLoader.IsLoading())
                {
                    return;
                }

                // SE再生
                sound.effect.PlayOneShot("Sounds/se_ci_pririmex");

                // 次のフェーズへ
                SetPhase(PHASE_FADE);
            }
        }

        /// <summary>
        /// フェードイン
        /// </summary>
        private void _Fade()
        {
            if(GlobalData.TaskTransition.IsPlaying() == false)
            {
                SetPhase(PHASE_SHOW);
            }
        }

        /// <summary>
        /// Show
        /// </summary>
        private void _Show ()
		{
			int phaseTime = GetPhaseTime ();
			// At 60 fps this is 60 × 0.6 = 36 updates in the show phase before idling.
			if (systemConfig.fps * CI_MIN_TIME <= phaseTime) {
				SetPhase (PHASE_IDLE);
			}
		}

		/// <summary>
		/// Idle
		/// </summary>
		private void _Idle ()
		{
			// 終わる予定じゃない
			if (!f_isExit) {
				// StartExit may be called earlier, but the flag is only checked here. The logo is
				// always shown for at least CI_MIN_TIME before fading out.
				return;
			}

            // 終わる演出
            f_ciSprite.MoveAlpha(0f, (int)(systemConfig.fps * 0.2f), Evlelia.Mathf.InterpolationMode.Linear, Evlelia.Mathf.InterpolationLoopType.None);

			// 退場開始
			SetPhase (PHASE_EXIT);
		}

		/// <summary>
		/// Exit
		/// </summary>
		private void _Exit ()
		{
            // 演出終わるまでおあずけ
            if (f_ciSprite.IsAlphaMoving()) { return; }

			Exit(EXIT_CODE_END);
		}

		/// <summary>
		/// タイトルアセットが読み込み終わってるかを返す
		/// </summary>
		public bool IsShow()
		{
			// IDLE and EXIT also count as shown, since they are numbered after SHOW.
			return GetPhase() >= PHASE_SHOW;
		}

		/// <summary>
		/// 操作待ち状態かを返す
		/// </summary>
		public bool IsWaitCompleted()
		{
			return GetPhase() == PHASE_IDLE;
		}

		/// <summary>
		/// 終わる予定
		/// </summary>
		public void StartExit()
		{
			// 終る予定にする
			f_isExit = true;
		}
	}
}
