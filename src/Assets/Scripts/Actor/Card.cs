/*
 * Holds one card's master data: ID, prefab name, title, description, reality and number in box.
 * Each value is kept in a CryptString or CryptInt object and read and written through its value
 * member. The constants give the sheet, first row and column indexes used to read these fields
 * from the Excel master table.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// カードデータ
	/// </summary>
	public class CardData
	{
		// マスタデータ。EXCELの定義
		public const int EXCEL_SHEET_NETA = 0;
		/// <summary>
		/// Card rows begin at row index 1 of the sheet.
		/// </summary>
		public const int EXCEL_CARD_RAW_START = 1;
		public const int EXCEL_CARD_ID = 0;
		public const int EXCEL_CARD_PREFAB_NAME = 1;
		public const int EXCEL_CARD_TITLE = 2;
		public const int EXCEL_CARD_DESCRIPTION = 3;
		/// <summary>
		/// Column index 4 is skipped; reality is read from column 5.
		/// </summary>
		public const int EXCEL_CARD_REALITY = 5;
		public const int EXCEL_CARD_NUM_IN_BOX = 6;

		// ID
		private CryptString f_id = new CryptString();
		public string Id { get{ return f_id.value; } set{ f_id.value = value; } }

		// Prefab名
		private CryptString f_prefabName = new CryptString();
		public string PrefabName { get{ return f_prefabName.value; } set{ f_prefabName.value = value; } }

		// タイトル
		private CryptString f_title = new CryptString();
		public string Title { get{ return f_title.value; } set{ f_title.value = value; } }

		// 説明
		private CryptString f_description = new CryptString();
		public string Description { get{ return f_description.value; } set{ f_description.value = value; } }

		// 現実性
		private CryptInt f_reality = new CryptInt();
		public int Reality { get{ return f_reality.value; } set{ f_reality.value = value; } }

		// Box内数
		private CryptInt f_numInBox = new CryptInt();
		public int NumInBox { get{ return f_numInBox.value; } set{ f_numInBox.value = value; } }
	}
}
