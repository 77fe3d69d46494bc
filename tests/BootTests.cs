/*
 * Boots the game in the engine's frame loop and checks how it starts. It covers the logo splash
 * handing over to the title and its BGM, the title's quit popup and main menu, saved coins and
 * bonus dates across a restart, and master data read from the sheets.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Evlelia.Tests
{
	public class BootTests
	{
		[Fact]
		public void LogoSplashEndsAndTitleRunsWithItsBgm()
		{
			using Game game = new Game();
			// Once the title task exists, the splash's sound is already in the captured log and
			// the splash task has been cleared; two more frames later, no object named CI remains.
			game.WaitUntil(() => null != GlobalData.TaskTitle, "title");
			Assert.Contains("[Audio] one shot Sounds/se_ci_pririmex", game.Log);
			Assert.Null(GlobalData.TaskCI);
			game.Wait(2);
			Assert.Null(GameObject.Find("CI"));
			Assert.True(Sound.GetInstance().stream.IsPlaying(Main.BgmChannel));
		}

		[Fact]
		public void TitleHouseAdQuitPopupMainMenuAndQuit()
		{
			using Game game = new Game();
			game.ToTitle();
			// ToTitle waited for a second scene and then pressed back, so a count of 1 shows that
			// the house ad's scene was unloaded.
			Assert.Equal(1, SceneManager.sceneCount);

			// back: the quit popup; button_game: back to the title
			game.Back();
			game.Press("button_game");
			game.Wait(1);
			Assert.False(game.CanPress("button_end"));
			Assert.True(game.CanPress("button_twitter"));

			// a tap: the main menu; back there: the title again
			game.TapIntoMenu();
			Assert.NotNull(GlobalData.TaskMainMenu);
			game.Back();
			game.WaitUntil(() => null != GlobalData.TaskTitle, "title again");
			Assert.Null(GlobalData.TaskMainMenu);

			// back, button_end: the app quits
			game.ToTitle();
			game.Back();
			game.Press("button_end");
			game.Wait(1);
			Assert.True(PlayerLoop.QuitRequested);
		}

		[Fact]
		public void CoinsAndBonusDatesSurviveARestart()
		{
			using Game game = new Game();
			game.ToMenu();
			int coins = game.Save.CoinNum;
			long loginDate = game.Save.LonginBonusDate;
			// The first run pays the first-boot bonus and the first day's login bonus. Start keeps
			// the save folder, so restarting on the same day reloads these values and pays nothing
			// new.
			Assert.Equal(SystemData.Logbo0Pt + SystemData.Logbo1Pt, coins);

			game.Start();
			game.Wait(1);
			Assert.Equal(coins, game.Save.CoinNum);
			Assert.Equal(loginDate, game.Save.LonginBonusDate);
			Assert.True(game.Save.GotBonus);
			Assert.False(GlobalData.TutorialFlag);
		}

		[Fact]
		public void MasterDataIsReadFromTheShippedSheets()
		{
			using Game game = new Game();
			game.Wait(1);
			Assert.Equal(300, SystemData.Logbo0Pt);
			Assert.Equal(100, SystemData.Logbo7Pt);
			Assert.Equal(10, SystemData.PtRecoverTime);
			Assert.Equal(new[] { 10, 20, 30, 50, 100 }, SystemData.GameWinPt);
			Assert.Equal(72, SystemData.PushTime03);
			Assert.Equal(3, GlobalData.CardDataList.Count);
			CardData card = GlobalData.CardDataList[1];
			Assert.Equal(("002", "card_002", "ブラウン管テレビ", 2, 2), (card.Id, card.PrefabName, card.Title, card.Reality, card.NumInBox));
			Assert.StartsWith("昭和", GlobalData.MessageDict["mes008"]);
		}
	}
}
