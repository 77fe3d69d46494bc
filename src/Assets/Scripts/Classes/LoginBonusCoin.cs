/*
 * Runs a seven-day login bonus. Setup stamps the current time and resets the claimed count. Check
 * decides whether today's bonus is due, adds that day's SystemData amount to the coin total,
 * advances the count and saves. GlobalData.LoginBonusCoin holds the amount granted by the latest
 * Check, or 0 when none was granted.
 */
namespace Evlelia
{
    public static class LoginBonusCoin
    {
        public static void Setup()
        {
            SetDate();

            //  ログインボーナスリセット
            GameData.GetInstance().LoginBonusCount = 0;
            GlobalData.LoginBonusCoin = 0;
        }

        public static bool Check()
        {
            GlobalData.LoginBonusCoin = 0;
            // Once all seven days are claimed, no bonus is granted until Setup resets the count.
            if (GameData.GetInstance().LoginBonusCount == GlobalData.LOGIN_BONUS_COUNT)
            {
                return false;
            }
            // The first day needs no wait. Later days need at least one whole day since the stored
            // date, because TotalDays is cast to int and truncated: 1.9 days gives 1, while 0.9
            // gives 0 and returns false.
            if (GameData.GetInstance().LoginBonusCount != GlobalData.LOGIN_BONUS_DAY1)
            {
                long saveDate = GameData.GetInstance().LonginBonusDate;
                long thisDate = Date.GetTime();
                System.TimeSpan diffTime = Date.GetDiffDateTime(thisDate, saveDate);
                int diffDay = (int)diffTime.TotalDays;
                if (0 >= diffDay)
                {
                    return false;
                }
            }

            int num = 0;
            //  本日付与されるコインを決める
            switch (GameData.GetInstance().LoginBonusCount)
            {
                case GlobalData.LOGIN_BONUS_DAY1:
                    num = SystemData.Logbo1Pt;
                    break;

                case GlobalData.LOGIN_BONUS_DAY2:
                    num = SystemData.Logbo2Pt;
                    break;

                case GlobalData.LOGIN_BONUS_DAY3:
                    num = SystemData.Logbo3Pt;
                    break;

                case GlobalData.LOGIN_BONUS_DAY4:
                    num = SystemData.Logbo4Pt;
                    break;

                case GlobalData.LOGIN_BONUS_DAY5:
                    num = SystemData.Logbo5Pt;
                    break;

                case GlobalData.LOGIN_BONUS_DAY6:
                    num = SystemData.Logbo6Pt;
                    break;

                case GlobalData.LOGIN_BONUS_DAY7:
                    num = SystemData.Logbo7Pt;
                    break;
            }
            GlobalData.LoginBonusCoin                       =   num;
            GameData.GetInstance().CoinNum                  +=  num;

            // The count advances after the amount is chosen. For example, a count of 2 pays
            // Logbo3Pt and leaves the count at 3, and the date is then restamped so the next wait
            // is measured from this claim.
            GameData.GetInstance().LoginBonusCount++;
            //  ログインボーナスをセットしなおす
            if (GameData.GetInstance().LoginBonusCount != GlobalData.LOGIN_BONUS_DAY1)
            {
                SetDate();
            }

            GameData.GetInstance().Save();
            return true;
        }

        public static void SetDate()
        {
            GameData.GetInstance().LonginBonusDate  =   Date.GetTime();
        }
    }
}
