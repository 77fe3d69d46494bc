/*
 * Holds the save data as one shared instance whose public fields are written to and read from a
 * JSON file under Application.persistentDataPath. Load replaces the shared instance from the file,
 * or with defaults when there is no file. Save writes the whole object back. Callers get the
 * instance through GetInstance and change fields directly before calling Save.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// セーブデータ
	/// </summary>
	public class GameData
	{
		// 保存形式
		private static readonly JsonSerializerOptions f_options = new JsonSerializerOptions { IncludeFields = true };

		// インスタンス
		private static GameData f_instance = null;

		public int		CoinNum				= 0;		// 所持コイン
		public int		LoginBonusCount		= 0;		// ログインボーナス受取日数
		public long		LonginBonusDate		= 0;		// ログインボーナス受取日時
		public bool		GotBonus			= false;	// 初回起動ボーナス受取済み
		public bool		PostedReview		= false;	// レビュー済み(または二度と表示しない)
		public bool		SoundOn				= true;		// サウンド
		public bool		PushAlertOn			= true;		// プッシュ通知
		public bool		CardCompleted		= false;	// カードコンプリート
		public bool		PermissionChecked	= false;	// 権限確認済み
		public long		TwitterBonusDate	= 0;		// Twitterボーナス受取日時
		public int		PostedTwitter		= 0;		// 本日のTwitter投稿回数
		public long		MovieWatchedDate	= 0;		// 動画視聴日時
		public long		BootDate			= 0;		// 起動日時
		/// <summary>
		/// DateTime ticks from Date.GetTime. 0 means recovery has not started, and
		/// RecoverCoin.Check only records the start point then.
		/// </summary>
		public long		RecoverDate			= 0;		// コイン自動回復日時
		public int		CardBoxCurrentIndex	= 0;		// 現在のボックス
		/// <summary>
		/// The serializer only writes these public fields because the options set IncludeFields.
		/// </summary>
		public int[]	CardBoxArray		= new int[0];

		/// <summary>
		/// インスタンス取得
		/// </summary>
		public static GameData GetInstance()
		{
			if (null == f_instance)
			{
				// Creates defaults if Load has not run. Load later swaps in a new object, so
				// references taken before Load keep pointing at the old one.
				f_instance = new GameData();
			}
			return f_instance;
		}

		/// <summary>
		/// 読み込み。セーブがあったかを返す
		/// </summary>
		public static bool Load()
		{
			string path = _GetPath();
			if (!File.Exists(path))
			{
				f_instance = new GameData();
				return false;
			}
			// The file text is read through the same IncludeFields options, so fields missing from
			// the JSON keep their initializer values.
			f_instance = JsonSerializer.Deserialize<GameData>(File.ReadAllText(path), f_options);
			return true;
		}

		/// <summary>
		/// 保存
		/// </summary>
		public void Save()
		{
			// Overwrites the whole file with every field on each call.
			File.WriteAllText(_GetPath(), JsonSerializer.Serialize(this, f_options));
		}

		private static string _GetPath()
		{
			return Path.Combine(Application.persistentDataPath, GlobalData.SAVE_DATA_FILE_NAME);
		}
	}
}
