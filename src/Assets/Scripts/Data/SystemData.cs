/*
 * Keeps the game's numeric settings in static storage so any code can read them without an
 * instance. The integer constants say where each setting sits in the spreadsheet data: one picks
 * the sheet, one the column, and each EXCEL_DATA_* constant gives a position in the data array.
 * Each scalar setting lives in a private static CryptInt and is exposed as a public int property
 * whose getter and setter only forward to that wrapper's value, so callers work with plain ints.
 * The win points are the one group held as a public int array instead of separate properties.
 */
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// All members are static, so the settings are process-wide state: a value written through a
	/// setter is seen by every later read until something writes it again.
	/// </summary>
	public class SystemData {
		// エクセルシートとSystemData配列との位置インデックス
		public const int EXCEL_SHEET_DATA = 1;
		// エクセルデータ配列の位置インデックス
		public const int EXCEL_DATA_GACHA_NEED_PT			= 1;
		/// <summary>
		/// Positions come in groups with gaps between them (6 and 8, for example, have no
		/// constant), so a new constant must use the position the value actually has in the data
		/// array, not the next free number.
		/// </summary>
		public const int EXCEL_DATA_PT_RECOVER_TIME			= 2;
		public const int EXCEL_DATA_PT_RECOVER_AMOUNT		= 3;
		public const int EXCEL_DATA_PT_RECOVER_AMOUNT_MAX	= 4;		// PtRecoverAmountの最大値
		public const int EXCEL_DATA_PT_MAX					= 5;		// 所持Ptの最大値
		public const int EXCEL_DATA_PT_DUPLICATION			= 7;
		/// <summary>
		/// The five win-point positions are consecutive, so win n sits at 11 + (n - 1); win 3, for
		/// example, is 11 + 2 = 13.
		/// </summary>
		public const int EXCEL_DATA_GAME_BET_PT				= 9;
		public const int EXCEL_DATA_GAME_IN_A_ROW_MAX		= 10;
		public const int EXCEL_DATA_GAME_WIN1_PT			= 11;
		public const int EXCEL_DATA_GAME_WIN2_PT			= 12;
		public const int EXCEL_DATA_GAME_WIN3_PT			= 13;
		public const int EXCEL_DATA_GAME_WIN4_PT			= 14;
		public const int EXCEL_DATA_GAME_WIN5_PT			= 15;
		/// <summary>
		/// The eight login bonus positions follow the same pattern: bonus n is at 19 + n, so bonus
		/// 7 is at 26, matching Logbo0Pt to Logbo7Pt.
		/// </summary>
		public const int EXCEL_DATA_LOGIN0_BONUS_PT			= 19;
		public const int EXCEL_DATA_LOGIN1_BONUS_PT			= 20;
		public const int EXCEL_DATA_LOGIN2_BONUS_PT			= 21;
		public const int EXCEL_DATA_LOGIN3_BONUS_PT			= 22;
		public const int EXCEL_DATA_LOGIN4_BONUS_PT			= 23;
		public const int EXCEL_DATA_LOGIN5_BONUS_PT			= 24;
		public const int EXCEL_DATA_LOGIN6_BONUS_PT			= 25;
		public const int EXCEL_DATA_LOGIN7_BONUS_PT			= 26;
		public const int EXCEL_DATA_REVIEW_PT				= 30;
		public const int EXCEL_DATA_REVIEW_AMOUNT_SPAN		= 31;
		public const int EXCEL_DATA_TWITTER_POST_PT			= 35;
		public const int EXCEL_DATA_TWITTER_POST_LIMIT		= 36;
		public const int EXCEL_DATA_MOVIE_PT				= 40;
		public const int EXCEL_DATA_MOVIE_RECOVER_TIME		= 41;
		public const int EXCEL_DATA_INTERSTITIAL_DISPLAY	= 45;
		public const int EXCEL_DATA_INTERSTITIAL_PT_MIN		= 46;
		public const int EXCEL_DATA_INTERSTITIAL_PT_MAX		= 47;
		/// <summary>
		/// The four push time positions are also consecutive and map in order to PushTime00 to
		/// PushTime03.
		/// </summary>
		public const int EXCEL_DATA_PUSH_TIME_00			= 51;
		public const int EXCEL_DATA_PUSH_TIME_01			= 52;
		public const int EXCEL_DATA_PUSH_TIME_02			= 53;
		public const int EXCEL_DATA_PUSH_TIME_03			= 54;
		// エクセルデータ配列のカラムインデックス
		public const int EXCEL_DATA_COLUMN = 1;
		// エクセルから読み込んだデータ
		private static CryptInt		f_gachaNeedPt			= new CryptInt();
		/// <summary>
		/// Every property below follows this pattern. The backing CryptInt is built in its field
		/// initializer, so a getter never meets a null wrapper, and assigning the property stores
		/// into that same wrapper instead of replacing it.
		/// </summary>
		public static int GachaNeedPt {
			get { return f_gachaNeedPt.value; }
			set { f_gachaNeedPt.value = value; }
		}
		private static CryptInt		f_ptRecoverTime			= new CryptInt();
		public static int PtRecoverTime {
			get { return f_ptRecoverTime.value; }
			set { f_ptRecoverTime.value = value; }
		}
		private static CryptInt		f_ptRecoverAmount		= new CryptInt();
		public static int PtRecoverAmount {
			get { return f_ptRecoverAmount.value; }
			set { f_ptRecoverAmount.value = value; }
		}
		private static CryptInt		f_ptRecoverAmountMax	= new CryptInt();
		public static int PtRecoverAmountMax {
			get { return f_ptRecoverAmountMax.value; }
			set { f_ptRecoverAmountMax.value = value; }
		}
		private static CryptInt		f_ptMax					= new CryptInt();
		public static int PtMax {
			get { return f_ptMax.value; }
			set { f_ptMax.value = value; }
		}
		private static CryptInt		f_duplicationPt			= new CryptInt();
		public static int DuplicationPt {
			get { return f_duplicationPt.value; }
			set { f_duplicationPt.value = value; }
		}
		private static CryptInt		f_gameBetPt				= new CryptInt();
		public static int GameBetPt {
			get { return f_gameBetPt.value; }
			set { f_gameBetPt.value = value; }
		}
		private static CryptInt		f_gameInARowMax			= new CryptInt();
		public static int GameInARowMax {
			get { return f_gameInARowMax.value; }
			set { f_gameInARowMax.value = value; }
		}
		/// <summary>
		/// Unlike the other settings, this is a plain public array with no property in front, so
		/// callers index it directly, and it stays null until something assigns it.
		/// </summary>
		public static int[]			GameWinPt;
		private static CryptArray<CryptInt, int>	f_gameWinPt					= new CryptArray<CryptInt, int>(GameWinPt);
		private static CryptInt		f_logbo0Pt				= new CryptInt();
		public static int Logbo0Pt {
			get { return f_logbo0Pt.value; }
			set { f_logbo0Pt.value = value; }
		}
		private static CryptInt		f_logbo1Pt				= new CryptInt();
		public static int Logbo1Pt {
			get { return f_logbo1Pt.value; }
			set { f_logbo1Pt.value = value; }
		}
		private static CryptInt		f_logbo2Pt				= new CryptInt();
		public static int Logbo2Pt {
			get { return f_logbo2Pt.value; }
			set { f_logbo2Pt.value = value; }
		}
		private static CryptInt		f_logbo3Pt				= new CryptInt();
		public static int Logbo3Pt {
			get { return f_logbo3Pt.value; }
			set { f_logbo3Pt.value = value; }
		}
		private static CryptInt		f_logbo4Pt				= new CryptInt();
		public static int Logbo4Pt {
			get { return f_logbo4Pt.value; }
			set { f_logbo4Pt.value = value; }
		}
		private static CryptInt		f_logbo5Pt				= new CryptInt();
		public static int Logbo5Pt {
			get { return f_logbo5Pt.value; }
			set { f_logbo5Pt.value = value; }
		}
		private static CryptInt		f_logbo6Pt				= new CryptInt();
		public static int Logbo6Pt {
			get { return f_logbo6Pt.value; }
			set { f_logbo6Pt.value = value; }
		}
		private static CryptInt		f_logbo7Pt				= new CryptInt();
		public static int Logbo7Pt {
			get { return f_logbo7Pt.value; }
			set { f_logbo7Pt.value = value; }
		}
		private static CryptInt		f_reviewPt				= new CryptInt();
		public static int ReviewPt {
			get { return f_reviewPt.value; }
			set { f_reviewPt.value = value; }
		}
		private static CryptInt		f_reviewAmountSpan		= new CryptInt();
		public static int ReviewAmountSpan {
			get { return f_reviewAmountSpan.value; }
			set { f_reviewAmountSpan.value = value; }
		}
		private static CryptInt		f_twitterPostPt			= new CryptInt();
		public static int TwitterPostPt {
			get { return f_twitterPostPt.value; }
			set { f_twitterPostPt.value = value; }
		}
		/// <summary>
		/// ShareTwitter.addBonus reads this as the number of bonus-paying posts allowed per
		/// calendar day, and TwitterPostPt as the amount added on each of them.
		/// </summary>
		private static CryptInt		f_twitterPostLimit		= new CryptInt();
		public static int TwitterPostLimit {
			get { return f_twitterPostLimit.value; }
			set { f_twitterPostLimit.value = value; }
		}
		private static CryptInt		f_moviePt				= new CryptInt();
		public static int MoviePt {
			get { return f_moviePt.value; }
			set { f_moviePt.value = value; }
		}
		private static CryptInt		f_movieRecoverPt		= new CryptInt();
		public static int MovieRecoverPt {
			get { return f_movieRecoverPt.value; }
			set { f_movieRecoverPt.value = value; }
		}
		private static CryptInt		f_interstitialDisplay	= new CryptInt();
		public static int InterstitialDisplay {
			get { return f_interstitialDisplay.value; }
			set { f_interstitialDisplay.value = value; }
		}
		private static CryptInt		f_interstitialMinPt		= new CryptInt();
		public static int InterstitialMinPt {
			get { return f_interstitialMinPt.value; }
			set { f_interstitialMinPt.value = value; }
		}
		private static CryptInt		f_interstitialMaxPt		= new CryptInt();
		public static int InterstitialMaxPt {
			get { return f_interstitialMaxPt.value; }
			set { f_interstitialMaxPt.value = value; }
		}

		private static CryptInt		f_pushTime00			= new CryptInt();
		public static int PushTime00 {
			get { return f_pushTime00.value; }
			set { f_pushTime00.value = value; }
		}
		private static CryptInt		f_pushTime01			= new CryptInt();
		public static int PushTime01 {
			get { return f_pushTime01.value; }
			set { f_pushTime01.value = value; }
		}
		private static CryptInt		f_pushTime02			= new CryptInt();
		public static int PushTime02 {
			get { return f_pushTime02.value; }
			set { f_pushTime02.value = value; }
		}
		private static CryptInt		f_pushTime03			= new CryptInt();
		public static int PushTime03 {
			get { return f_pushTime03.value; }
			set { f_pushTime03.value = value; }
		}
	}
}
