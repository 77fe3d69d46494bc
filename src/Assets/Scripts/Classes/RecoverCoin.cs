/*
 * Adds coins for real time that has passed. Each whole PtRecoverTime minutes since the saved
 * RecoverDate counts once. The start point moves forward by exactly those minutes, so partial time
 * carries over. The amount is capped, saved, and also published in GlobalData.RecoverCoin.
 */
namespace Evlelia
{
	/// <summary>
	/// 時間経過によるコイン自動回復
	/// </summary>
	public static class RecoverCoin
	{
		/// <summary>
		/// PtRecoverTime分ごとにPtRecoverAmount回復する(一度にPtRecoverAmountMaxまで、所持はPtMaxまで)
		/// 回復したらtrue
		/// </summary>
		public static bool Check()
		{
			GameData gameData = GameData.GetInstance();
			long thisDate = Date.GetTime();
			// Reset first, so callers read 0 on every early return.
			GlobalData.RecoverCoin = 0;

			// 初回は回復の起点を記録するだけ
			if (0 == gameData.RecoverDate)
			{
				gameData.RecoverDate = thisDate;
				gameData.Save();
				return false;
			}

			int count = (int)(Date.GetDiffDateTime(thisDate, gameData.RecoverDate).TotalMinutes / SystemData.PtRecoverTime);
			// With PtRecoverTime 10 and 35 minutes elapsed, count is 3 and the start point moves
			// 30 minutes, keeping 5. A clock set backwards gives a negative count and ends here.
			if (0 >= count)
			{
				return false;
			}

			// 回復した回数分だけ起点を進める
			gameData.RecoverDate += System.TimeSpan.FromMinutes((double)count * SystemData.PtRecoverTime).Ticks;

			int num = System.Math.Min(count * SystemData.PtRecoverAmount, SystemData.PtRecoverAmountMax);
			// The start point has already moved, so recovery cut off by the PtMax room is not
			// carried to a later call.
			num = System.Math.Min(num, System.Math.Max(0, SystemData.PtMax - gameData.CoinNum));

			GlobalData.RecoverCoin	=	num;
			gameData.CoinNum		+=	num;
			gameData.Save();

			return 0 < num;
		}
	}
}
