/*
 * Grants the review bonus once: AddCoin sets PostedReview, which makes Check false from then on.
 */
namespace Evlelia
{
	/// <summary>
	/// レビュー投稿ボーナス
	/// </summary>
	public static class ReviewBonusCoin
	{
		/// <summary>
		/// レビューも「二度と表示しない」もされておらず、この起動中に断られていなければtrue
		/// </summary>
		public static bool Check()
		{
			// Also false while GlobalData.DisplayReview is set.
			return !GameData.GetInstance().PostedReview && !GlobalData.DisplayReview;
		}

		/// <summary>
		/// ボーナス付与
		/// </summary>
		public static void AddCoin()
		{
			GameData gameData = GameData.GetInstance();
			gameData.CoinNum		+=	SystemData.ReviewPt;
			gameData.PostedReview	=	true;
			gameData.Save();
		}
	}
}
