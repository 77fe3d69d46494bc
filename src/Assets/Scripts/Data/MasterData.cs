/*
 * Reads tab-separated text sheets from Resources into static game settings. The settings sheet
 * fills SystemData with one number per named row. The card sheet fills GlobalData.CardDataList,
 * and the message sheet fills GlobalData.MessageDict. Load clears both collections before filling
 * them, so it can be called again without duplicates. Any cell that is not a number where one is
 * expected makes int.Parse throw, and the rest of the load does not run.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// マスタデータ(EXCELのシートをタブ区切りのテキストにしたもの)の読み込み
	/// </summary>
	public static class MasterData
	{
		// シートのパス(末尾にシート番号)
		private const string SHEET_PATH = "MasterData/sheet";
		// メッセージのパス
		private const string MESSAGE_PATH = "MasterData/message";

		/// <summary>
		/// SystemData、カード、メッセージを読み込む
		/// </summary>
		public static void Load()
		{
			// Sheet paths are SHEET_PATH with a sheet number appended. Each SystemData constant is
			// a row index, and the value sits in column EXCEL_DATA_COLUMN of that row.
			string[][] data = _LoadSheet(SHEET_PATH + SystemData.EXCEL_SHEET_DATA);
			SystemData.GachaNeedPt			= _GetInt(data, SystemData.EXCEL_DATA_GACHA_NEED_PT);
			SystemData.PtRecoverTime		= _GetInt(data, SystemData.EXCEL_DATA_PT_RECOVER_TIME);
			SystemData.PtRecoverAmount		= _GetInt(data, SystemData.EXCEL_DATA_PT_RECOVER_AMOUNT);
			SystemData.PtRecoverAmountMax	= _GetInt(data, SystemData.EXCEL_DATA_PT_RECOVER_AMOUNT_MAX);
			SystemData.PtMax				= _GetInt(data, SystemData.EXCEL_DATA_PT_MAX);
			SystemData.DuplicationPt		= _GetInt(data, SystemData.EXCEL_DATA_PT_DUPLICATION);
			SystemData.GameBetPt			= _GetInt(data, SystemData.EXCEL_DATA_GAME_BET_PT);
			SystemData.GameInARowMax		= _GetInt(data, SystemData.EXCEL_DATA_GAME_IN_A_ROW_MAX);
			// Array order follows the win levels: index 0 comes from the WIN1 row, up to index 4
			// from WIN5.
			SystemData.GameWinPt			= new int[]
			{
				_GetInt(data, SystemData.EXCEL_DATA_GAME_WIN1_PT),
				_GetInt(data, SystemData.EXCEL_DATA_GAME_WIN2_PT),
				_GetInt(data, SystemData.EXCEL_DATA_GAME_WIN3_PT),
				_GetInt(data, SystemData.EXCEL_DATA_GAME_WIN4_PT),
				_GetInt(data, SystemData.EXCEL_DATA_GAME_WIN5_PT),
			};
			SystemData.Logbo0Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN0_BONUS_PT);
			SystemData.Logbo1Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN1_BONUS_PT);
			SystemData.Logbo2Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN2_BONUS_PT);
			SystemData.Logbo3Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN3_BONUS_PT);
			SystemData.Logbo4Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN4_BONUS_PT);
			SystemData.Logbo5Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN5_BONUS_PT);
			SystemData.Logbo6Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN6_BONUS_PT);
			SystemData.Logbo7Pt				= _GetInt(data, SystemData.EXCEL_DATA_LOGIN7_BONUS_PT);
			SystemData.ReviewPt				= _GetInt(data, SystemData.EXCEL_DATA_REVIEW_PT);
			SystemData.ReviewAmountSpan		= _GetInt(data, SystemData.EXCEL_DATA_REVIEW_AMOUNT_SPAN);
			SystemData.TwitterPostPt		= _GetInt(data, SystemData.EXCEL_DATA_TWITTER_POST_PT);
			SystemData.TwitterPostLimit		= _GetInt(data, SystemData.EXCEL_DATA_TWITTER_POST_LIMIT);
			SystemData.MoviePt				= _GetInt(data, SystemData.EXCEL_DATA_MOVIE_PT);
			SystemData.MovieRecoverPt		= _GetInt(data, SystemData.EXCEL_DATA_MOVIE_RECOVER_TIME);
			SystemData.InterstitialDisplay	= _GetInt(data, SystemData.EXCEL_DATA_INTERSTITIAL_DISPLAY);
			SystemData.InterstitialMinPt	= _GetInt(data, SystemData.EXCEL_DATA_INTERSTITIAL_PT_MIN);
			SystemData.InterstitialMaxPt	= _GetInt(data, SystemData.EXCEL_DATA_INTERSTITIAL_PT_MAX);
			SystemData.PushTime00			= _GetInt(data, SystemData.EXCEL_DATA_PUSH_TIME_00);
			SystemData.PushTime01			= _GetInt(data, SystemData.EXCEL_DATA_PUSH_TIME_01);
			SystemData.PushTime02			= _GetInt(data, SystemData.EXCEL_DATA_PUSH_TIME_02);
			SystemData.PushTime03			= _GetInt(data, SystemData.EXCEL_DATA_PUSH_TIME_03);

			// カード
			string[][] neta = _LoadSheet(SHEET_PATH + CardData.EXCEL_SHEET_NETA);
			// Emptied first, so a reload replaces the cards instead of appending to them.
			GlobalData.CardDataList.Clear();
			// Rows before EXCEL_CARD_RAW_START are skipped as headers.
			for (int i = CardData.EXCEL_CARD_RAW_START; i < neta.Length; i++)
			{
				string[] row = neta[i];
				// A row must have more cells than the NumInBox column index. A blank line splits
				// into one empty cell, so it is skipped whenever that index is at least 1.
				if (CardData.EXCEL_CARD_NUM_IN_BOX >= row.Length)
				{
					continue;
				}
				CardData card		= new CardData();
				card.Id				= row[CardData.EXCEL_CARD_ID];
				card.PrefabName		= row[CardData.EXCEL_CARD_PREFAB_NAME];
				card.Title			= row[CardData.EXCEL_CARD_TITLE];
				card.Description	= row[CardData.EXCEL_CARD_DESCRIPTION];
				// Reality and NumInBox must be integers. The other card fields are kept as raw
				// strings.
				card.Reality		= int.Parse(row[CardData.EXCEL_CARD_REALITY]);
				card.NumInBox		= int.Parse(row[CardData.EXCEL_CARD_NUM_IN_BOX]);
				GlobalData.CardDataList.Add(card);
			}

			// メッセージ(キー、本文)
			GlobalData.MessageDict.Clear();
			// The message sheet has no header skip: every row with a key and a text is used.
			foreach (string[] row in _LoadSheet(MESSAGE_PATH))
			{
				if (2 <= row.Length)
				{
					// A repeated key overwrites the earlier text, and columns after the second are
					// ignored.
					GlobalData.MessageDict[row[0]] = row[1];
				}
			}
		}

		// シートを行と列に分ける
		private static string[][] _LoadSheet(string path)
		{
			// Carriage returns are dropped first, so CRLF and LF files split alike. A missing
			// asset makes Resources.Load return null, and reading .text then throws.
			string[] lines = Resources.Load<TextAsset>(path).text.Replace("\r", "").Split('\n');
			string[][] sheet = new string[lines.Length][];
			for (int i = 0; i < lines.Length; i++)
			{
				// Empty cells between tabs are kept, so column positions stay fixed.
				sheet[i] = lines[i].Split('\t');
			}
			return sheet;
		}

		// 行のEXCEL_DATA_COLUMN列の数値
		private static int _GetInt(string[][] sheet, int row)
		{
			// Throws if the row or column index is out of range, or if the cell is not an integer.
			return int.Parse(sheet[row][SystemData.EXCEL_DATA_COLUMN]);
		}
	}
}
