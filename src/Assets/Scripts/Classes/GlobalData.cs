/*
 * Holds static state and helpers shared by the game's tasks: constants for card states, share
 * types, login-bonus days and popup animations, plus slots for each task and shared sprite, card
 * and message data, and reward-ad counters. The card viewer works as a small state machine.
 * ShowCard fills the card window and requests a texture, UpdateCard is polled until the loader
 * finishes and then displays it, and HideCard releases it. f_loadCardId and f_isLoading carry that
 * state between these calls. The popup, coin-get and notification helpers read the shared sprites,
 * MessageDict and GameData.
 */
using static Evlelia.Task;

namespace Evlelia
{
    public static class GlobalData
    {
        public const float BGM_MASTER_VOLUME                    =   0.5f;                                //  BGMマスターボリューム

        /// <summary>
        /// Card ownership states: none, newly obtained, already held.
        /// </summary>
        public const byte CARD_STATE_NONE                       =   0;
        public const byte CARD_STATE_NEW                        =   1;
        public const byte CARD_STATE_HAVE                       =   2;
        public const string SNS_TWITTER_TEXT                    =   @"#昭和あるあるアプリ";
        public const string SNS_TWITTER_URL                     =   @"https://share.example/app";
        public const string SNS_FACEBOOK_IOS_URL                =   @"https://itunes.apple.com/jp/app/idYOUR_IOS_APP_ID?mt=8";
        public const string SNS_FACEBOOK_ANDROID_URL            =   @"https://play.google.com/store/apps/details?id=com.example.app";
        /// <summary>
        /// Share text variants; ShareTwitterType holds the one currently selected.
        /// </summary>
        public const int SNS_TWITTER_TYPE_NORMAL                =   0;
        public const int SNS_TWITTER_TYPE_COLLECTION            =   1;
        public const int SNS_TWITTER_TYPE_GACHA                 =   2;
        /// <summary>
        /// Login-bonus day indices run from 0 to 6 and are the switch cases in
        /// LoginBonusCoin.Check. A count equal to LOGIN_BONUS_COUNT means all seven days have been
        /// claimed.
        /// </summary>
        public const int LOGIN_BONUS_COUNT                      =   7;
        public const int LOGIN_BONUS_DAY1                       =   0;
        public const int LOGIN_BONUS_DAY2                       =   1;
        public const int LOGIN_BONUS_DAY3                       =   2;
        public const int LOGIN_BONUS_DAY4                       =   3;
        public const int LOGIN_BONUS_DAY5                       =   4;
        public const int LOGIN_BONUS_DAY6                       =   5;
        public const int LOGIN_BONUS_DAY7                       =   6;
        /// <summary>
        /// These are values for the "State" integer of the OK popup's text animator. ShowOkPopup
        /// rejects anything outside 0 to POPUP_ANM_NUM - 1, so a new popup type must be numbered
        /// below POPUP_ANM_NUM and must raise it.
        /// </summary>
        public const int POPUP_ANM_BONUS_GET                    =   0;
        public const int POPUP_ANM_NOT_ENOUGH                   =   1;
        public const int POPUP_ANM_GET_COIN                     =   2;
        public const int POPUP_ANM_GET_FREE_COIN                =   3;
        public const int POPUP_ANM_GET_BOOT_COIN                =   4;
        public const int POPUP_ANM_GET_REVIEW_COIN              =   5;
        public const int POPUP_ANM_NUM                          =   6;

        /// <summary>
        /// Back-key behaviour for each screen; every screen listed maps to EXIT.
        /// </summary>
        public const BackKeyGroup BACKKEY_TITLE                 =   BackKeyGroup.EXIT;
        public const BackKeyGroup BACKKEY_MAINMENU              =   BackKeyGroup.EXIT;
        public const BackKeyGroup BACKKEY_GACHA                 =   BackKeyGroup.EXIT;
        public const BackKeyGroup BACKKEY_MINIGAME              =   BackKeyGroup.EXIT;
        public const BackKeyGroup BACKKEY_COLLECTION            =   BackKeyGroup.EXIT;

        public const string       SAVE_DATA_FILE_NAME = "i3ew2dkxinq95xzo.bin";           // セーブファイル名

        //  外部
        public static readonly int COLLECTION_MAX               =   200;
        public static readonly int CARD_NUM_IN_PAGE             =   9;
        /// <summary>
        /// Marks that no card texture is loaded. The value is negative, so it falls outside the
        /// CardDataList index range that _unloadCard checks.
        /// </summary>
        private       const int    UNDEF_CARD_ID                =   -1;

        //  リワード広告リロード時間
        public static readonly int REWARD_VIDEO_RELOAD_TIME     =   20;

        /*==========================================================
         * 各ClassのTaskを保存
         *----------------------------------------------------------
         *  Task    Transition
         *  Task    AdMobManager
         *  Task    NendManager
         *  Task    CI
         *  Task    Title
         *  Task    MainMenu
         *  Task    Gacha
         *  Task    MiniGame
         *  Task    Collection
         *  Task    AppsFlyerManager
         */
        public static Transition        TaskTransition           =   null;
        /// <summary>
        /// Task and sprite slots start null and must be assigned before use. The helpers that test
        /// CoinGet or PopupOkSprite for null return early until then.
        /// </summary>
        public static AdMobManager      TaskAdMobManager         =   null;
        public static NendManager       TaskNendManager          =   null;
        public static CI                TaskCI                   =   null;
        public static Title             TaskTitle                =   null;
        public static MainMenu          TaskMainMenu             =   null;
        public static Gacha             TaskGacha                =   null;
        public static MiniGame          TaskMiniGame             =   null;
        public static Collection        TaskCollection           =   null;
        public static AppsFlyerManager  TaskAppsFlyerManager     =   null;
        public static ShareTwitter      ShareTwitter             =   null;
        public static ShareFacebook     ShareFacebook            =   null;
        public static ShareLine         ShareLine                =   null;

        public static int ShareTwitterType                       =   SNS_TWITTER_TYPE_NORMAL;

        public static MenuSprite CoinSprite                      =   null;
        public static MenuSprite PopupYNSprite                   =   null;
        public static MenuSprite PopupOkSprite                   =   null;
        public static MenuSprite CoinGet                         =   null;
        public static MenuSprite Card                            =   null;
        public static int        BoxTotalNum                     =   0;

        public static System.Collections.ArrayList  BoxArrayList =   new System.Collections.ArrayList();

        public static int SelectMainMenu                         =   1;
        public static bool DisplayReview                         =   false;
        public static int RecoverCoin                            =   0;
        public static int LoginBonusCoin                         =   0;

        public static bool TutorialFlag                          =   false;     //  チュートリアル中かどうか

        public static System.Collections.Generic.List<CardData> CardDataList
                                                                 =   new System.Collections.Generic.List<CardData>();

        /// <summary>
        /// Message texts keyed by ID. AddNotification reads "mes008" through the indexer, so that
        /// key must be present, or a KeyNotFoundException is thrown.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> MessageDict
                                                                 =   new System.Collections.Generic.Dictionary<string, string>();

        //  リワード関係
        public static int RewardVideoCount                       =   0;                         // リワード広告再生回数
        public static int RewardVideoFirstWaitTime               =   0;                         // 最初のリロードの待機時間
        public static long RewardVideoErrorDate                  =   0;                         // リワード広告エラー時の日付取得用
        public static bool RewardVideoPreparation                =   false;                     // リワード広告準備フラグ

        /*----------------------------------------------------------
         *  内部
         *----------------------------------------------------------
         *  int     pageNumMax
         */
        public static int PageNumMax                             =   (COLLECTION_MAX / CARD_NUM_IN_PAGE);

        /// <summary>
        /// Index into CardDataList for the card ShowCard displays. ShowCard does not range-check
        /// it, so it must be a valid index.
        /// </summary>
        public static int SelectCardId                           =   0;

        /// <summary>
        /// Index of the card whose texture is currently loaded, or UNDEF_CARD_ID. _unloadCard uses
        /// it to build the path to release.
        /// </summary>
        private   static int f_loadCardId                        =   UNDEF_CARD_ID;
        /// <summary>
        /// True from the load request in ShowCard until UpdateCard displays the texture. HideCard
        /// clears it, so a pending load is not shown after the card closes.
        /// </summary>
        private   static bool f_isLoading                        =   false;

        public static void ShowCard()
        {
            Card.Show();

            Card.SetText(CardDataList[SelectCardId].Id, "text_number", "window_title");
            Card.SetText(CardDataList[SelectCardId].Title, "text_title", "window_title");
            Card.SetText(CardDataList[SelectCardId].Description, "text_contents", "window_text");
            Card.SetAnimationConditionsOfInteger("State", CardDataList[SelectCardId].Reality, "icon_grade", "collection_window");

            // A different card's texture is released before the new one is requested. If the same
            // card is reopened, nothing is unloaded and its texture is requested again.
            if (f_loadCardId != SelectCardId)
            {
                _unloadCard();
            }

            ResourceLoader.GetInstance().LoadRsTexture("Texture/Pictures/" + CardDataList[SelectCardId].PrefabName);
            // The image element stays hidden while the texture loads; UpdateCard reveals it once
            // loading is done.
            Card.Hide("image_001", "colection_contents");

            // This is recorded after the unload, because _unloadCard reads f_loadCardId to find
            // the old texture path and then resets it to UNDEF_CARD_ID.
            f_loadCardId  =   SelectCardId;
            f_isLoading   =   true;
        }

        public static void HideCard()
        {
            Card.Hide();

            // The texture is released here and f_isLoading is cleared afterwards, so UpdateCard
            // cannot apply a texture that was just unloaded. Since f_loadCardId is now
            // UNDEF_CARD_ID, the unload call in a later ShowCard returns without releasing
            // anything.
            _unloadCard();

            f_isLoading   =   false;
        }

        private static void _unloadCard()
        {
            // This bounds check keeps the CardDataList index valid, and it also rejects
            // UNDEF_CARD_ID because that value is negative.
            if (0 > f_loadCardId || CardDataList.Count <= f_loadCardId)
            {
                return;
            }

            if (UNDEF_CARD_ID == f_loadCardId)
            {
                return;
            }

            ResourceLoader.GetInstance().UnloadRsTexture("Texture/Pictures/" + CardDataList[f_loadCardId].PrefabName);
            
            f_loadCardId  =   UNDEF_CARD_ID;
        }

        /// <summary>
        /// Meant to be polled. It does nothing unless a ShowCard load is pending and waits while
        /// the resource loader reports loading. Then it shows the image and applies the texture for
        /// f_loadCardId once, clearing f_isLoading so later calls return early.
        /// </summary>
        public static void UpdateCard()
        {
            if (f_isLoading == false)
            {
                return;
            }

            if (ResourceLoader.GetInstance().IsLoading() == true)
            {
                return;
            }

            Card.Show("image_001", "colection_contents");
            Card.SetTexture("Texture/Pictures/" + CardDataList[f_loadCardId].PrefabName, "image_001");
            f_isLoading   =   false;
        }

        /// <summary>
        /// num is the coin amount shown, and isDuplication drives the Active flag on the
        /// image_coin_get animator. Passing a null sound skips the sound effect.
        /// </summary>
        public static void ShowCoinGetPop(int num, Sound sound, bool isDuplication = false)
        {
            if (null == CoinGet)
            {
                return;
            }

            CoinGet.Show();
            CoinGet.SetAnimationConditionsOfBool("Active", true);
            CoinGet.SetNumberValue(num, MenuSprite.AlignmentType.Right, false, "number_00_0");
            // Counts decimal digits by repeated division by ten. For example, 350 becomes 35 and
            // then 3, so numberDigits is 3. Values below 10, including negatives, count as one
            // digit.
            int numberDigits = 1;
            int temp=num;
            while (10 <= temp)
            {
                temp /= 10;
                numberDigits++;
            }
            // The element named by the digit count plus one is shown and given the plus sprite;
            // for 350 that element is "4". Which element is used therefore depends on the length
            // of the number.
            CoinGet.Show((numberDigits + 1).ToString(), "number_00_0");
            CoinGet.SetSprite("number_0_plus", (numberDigits + 1).ToString(), "number_00_0");
            CoinGet.GetGameObject("image_coin_get").SetActive(true);
            CoinGet.SetAnimationConditionsOfBool("Active", isDuplication, "image_coin_get");
            CoinGet.SetAlpha(0, "image_coin_get");

            if (null != sound)
            {
                sound.effect.PlayOneShot("Sounds/se_money", 0, 1.0f, 1.0f, 0.0f);
            }
        }

        public static void HideCoinGetPop()
        {
            if (null == CoinGet)
            {
                return;
            }

            // Only the animator flag is cleared here; the sprite itself is not hidden by this
            // call.
            CoinGet.SetAnimationConditionsOfBool("Active", false);
        }

        //  Yes/Noポップアップ
        public static void ShowYesNoPopup()
        {
            PopupYNSprite.Show();
            PopupYNSprite.PlayTweenAnimation("popup0_bg");
            PopupYNSprite.PlayTweenAnimation("popup0_window");
            PopupYNSprite.PlayTweenAnimation("popup0_text");
            PopupYNSprite.PlayTweenAnimation("popup0_button");
            PopupYNSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
        }

        //  Okポップアップ
        public static void ShowOkPopup(int anm, int num=0)
        {
            if (null == PopupOkSprite)
            {
                return;
            }

            // anm must lie from 0 to POPUP_ANM_NUM - 1, that is 0 to 5. Out-of-range values return
            // before anything is shown.
            if (0 > anm || POPUP_ANM_NUM <= anm)
            {
                return;
            }

            PopupOkSprite.Show();
            PopupOkSprite.PlayTweenAnimation("popup1_bg");
            PopupOkSprite.PlayTweenAnimation("popup1_window");
            PopupOkSprite.PlayTweenAnimation("popup1_text");
            PopupOkSprite.PlayTweenAnimation("popup1_button");
            PopupOkSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
            PopupOkSprite.SetAnimationConditionsOfInteger("State", anm, "popup1_text");

            // With the default num of 0 the number is still set, showing 0. Only a negative num
            // leaves the number element untouched.
            if (0 <= num)
            {
                PopupOkSprite.SetNumberValue(num, MenuSprite.AlignmentType.Center, false, "number_00_1");
            }
        }

        public static void HideOkPopup()
        {
            if (null == PopupOkSprite)
            {
                return;
            }

            PopupOkSprite.Hide();
        }

        /// <summary>
        /// Returns true when CardBoxCurrentIndex equals the length of CardBoxArray, one past the
        /// last valid index. With 10 boxes, index 10 gives true and index 9 gives false.
        /// </summary>
        public static bool IsThisLastCard()
        {
            GameData gameData               =   GameData.GetInstance();

            int currentBox = gameData.CardBoxCurrentIndex;
            return currentBox == gameData.CardBoxArray.Length;
        }

        /// <summary>
        /// Nothing is scheduled when push alerts are off. By default nothing is scheduled once all
        /// cards are completed either; passing completeCheck as false schedules regardless of
        /// completion.
        /// </summary>
        public static void AddNotification(int hour, int minutes, int second, bool completeCheck=true)
        {
            if (GameData.GetInstance().PushAlertOn == false)
            {
                return;
            }

            if (true == completeCheck)
            {
                if (GameData.GetInstance().CardCompleted == true)
                {
                    return;
                }
            }

            // The hour, minute and second become a span converted to milliseconds; for example,
            // 12, 0, 0 gives 43,200,000. The same mes008 text is passed for both message
            // arguments.
            System.TimeSpan elapsedTime = new System.TimeSpan(hour, minutes, second);
            Notification.Play(MessageDict["mes008"],  MessageDict["mes008"], (long)elapsedTime.TotalMilliseconds);
        }

        public static void AddNotification(bool completeCheck=true)
        {
            // Schedules four notifications, one for each SystemData push hour with zero minutes
            // and seconds. Each one goes through the same alert and completion checks.
            AddNotification(SystemData.PushTime00, 0, 0, completeCheck);
            AddNotification(SystemData.PushTime01, 0, 0, completeCheck);
            AddNotification(SystemData.PushTime02, 0, 0, completeCheck);
            AddNotification(SystemData.PushTime03, 0, 0, completeCheck);
        }

        public static void CancelNotification()
        {
            Notification.Cancel();
        }
    }
}
