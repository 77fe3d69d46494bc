/*
 * Drives the main menu through its popups. It covers the first-boot, login, recovery and review
 * bonuses, with save dates moved back before a restart; the menu carousel and the mini game; the
 * option screen's sound, notifications and help pages; the reward movie; interstitials; and a
 * failed interstitial load. Expected coins are sums of SystemData amounts, so they follow the
 * master sheets.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Evlelia.Tests
{
	public class MainMenuTests
	{
		// the OK popup's text animation and number
		private static int _OkPopupState(Game game)
		{
			// The Animator State integer on popup1_text picks which message the OK popup shows;
			// the tests compare it with the POPUP_ANM constants.
			return GlobalData.PopupOkSprite.GetGameObject("popup1_text").GetComponent<Animator>().GetInteger("State");
		}

		[Fact]
		public void BonusesFirstBootLoginRecoverAndReview()
		{
			using Game game = new Game();
			game.ToTitle();
			game.Tap();
			// On a fresh save the first tap shows the tutorial help. Closing it leads to the
			// first-boot bonus and then the login bonus, each on the OK popup.
			game.Press("button_help_close");
			game.WaitUntil(() => game.CanPress("button_ok"), "first boot bonus");
			Assert.Equal(GlobalData.POPUP_ANM_GET_BOOT_COIN, _OkPopupState(game));
			Assert.Equal(SystemData.Logbo0Pt, game.Save.CoinNum);
			game.Press("button_ok");
			game.WaitUntil(() => game.CanPress("button_ok"), "login bonus");
			Assert.Equal(GlobalData.POPUP_ANM_BONUS_GET, _OkPopupState(game));
			Assert.Equal(SystemData.Logbo0Pt + SystemData.Logbo1Pt, game.Save.CoinNum);
			game.Press("button_ok");

			// review: no, not again in this run
			game.Press("button_no");
			game.WaitUntil(() => game.CanPress("button_option"), "menu");
			int coins = game.Save.CoinNum;

			// a later start a day on, 25 minutes after the last recovery: recovered coins, then the next day's bonus
			game.Save.LonginBonusDate -= TimeSpan.TicksPerDay;
			// With PtRecoverTime at 10 minutes, 25 minutes since the last recovery makes two full
			// periods, hence 2 * PtRecoverAmount. The day moved back makes this start a new login
			// day paying Logbo2Pt. Save writes the edits before Start reloads the file.
			game.Save.RecoverDate -= TimeSpan.FromMinutes(25).Ticks;
			game.Save.Save();
			game.Start();
			game.ToTitle();
			game.Tap();
			game.WaitUntil(() => game.CanPress("button_ok"), "recover bonus");
			Assert.Equal(GlobalData.POPUP_ANM_GET_FREE_COIN, _OkPopupState(game));
			Assert.Equal(2 * SystemData.PtRecoverAmount, GlobalData.RecoverCoin);
			game.Press("button_ok");
			game.WaitUntil(() => game.CanPress("button_ok"), "login bonus day 2");
			Assert.Equal(coins + 2 * SystemData.PtRecoverAmount + SystemData.Logbo2Pt, game.Save.CoinNum);
			game.Press("button_ok");

			// review: yes pays and opens the store
			coins = game.Save.CoinNum;
			// The review popup returns on this start because the earlier "no" held for only one
			// run. GameData.Load re-reads the file to show that PostedReview was saved.
			game.Press("button_yes");
			game.WaitUntil(() => game.CanPress("button_option"), "menu after the review");
			Assert.Equal(coins + SystemData.ReviewPt, game.Save.CoinNum);
			Assert.Contains("[Application] open URL market://details?id=com.example.starmenu", game.Log);
			Assert.True(GameData.Load() && GameData.GetInstance().PostedReview);
		}

		[Fact]
		public void ReviewNeverIsSaved()
		{
			using Game game = new Game();
			game.ToTitle();
			game.Tap();
			game.Press("button_help_close");
			game.Press("button_ok");
			game.Press("button_ok");
			game.Press("button_hide");
			game.WaitUntil(() => game.CanPress("button_option"), "menu");
			game.Start();
			game.ToMenu();
			Assert.True(game.Save.PostedReview);
			// The log spans both runs, so a single match means the second start made no review
			// check.
			Assert.Single(Regex.Matches(game.Log, "Check Bonus : Review Bonus"));
		}

		[Fact]
		public void SendButtonsCycleAndALargeButtonStartsItsTask()
		{
			using Game game = new Game();
			game.ToMenu();
			// Right steps 1, 2, 3 and wraps to 1, and left wraps from 1 to 3; each press leaves
			// the menu Animator in its mainmenu state.
			Assert.Equal(1, GlobalData.SelectMainMenu);
			Animator menu = GameObject.Find("mainmenu(Clone)").GetComponent<Animator>();
			foreach (int next in new[] { 2, 3, 1 })
			{
				game.Press("button_send_right");
				Assert.Equal(next, GlobalData.SelectMainMenu);
				Assert.True(menu.GetCurrentAnimatorStateInfo(0).IsName("mainmenu"));
			}
			game.Press("button_send_left");
			Assert.Equal(3, GlobalData.SelectMainMenu);
			game.Press("button_send_left");
			Assert.Equal(2, GlobalData.SelectMainMenu);

			// the large button of the shown one: fade out, Main starts the mini game
			game.Press("button_gacha_large");
			// With 2 shown, the gacha's large button leaves the menu task in place, while the mini
			// game's large button starts the mini game and silences the BGM channel.
			Assert.NotNull(GlobalData.TaskMainMenu);
			game.Press("button_minigame_large");
			game.WaitUntil(() => null != GlobalData.TaskMiniGame, "mini game");
			Assert.Null(GlobalData.TaskMainMenu);
			Assert.False(Sound.GetInstance().stream.IsPlaying(Main.BgmChannel));

			// leaving the mini game: back to the menu on the mini game, its BGM again
			GlobalData.TaskMiniGame.Exit();
			game.WaitUntil(() => game.CanPress("button_minigame_large"), "menu after the mini game");
			Assert.Null(GlobalData.TaskMiniGame);
			Assert.True(Sound.GetInstance().stream.IsPlaying(Main.BgmChannel));
		}

		[Fact]
		public void OptionSoundPushAndHelpPages()
		{
			using Game game = new Game();
			game.ToMenu();
			game.Press("button_option");

			// sound off: the master volume is 0 and saved
			game.Press("button_sound");
			// Load re-reads the save file, which shows the sound setting was written at once. With
			// sound off, the cancel sound still plays, but at volume 0.
			Assert.True(GameData.Load());
			Assert.False(GameData.GetInstance().SoundOn);
			game.Press("button_help");
			game.Press("button_help_close");
			Assert.Contains("[Audio] one shot Sounds/se_cancel volume 0", game.Log);
			game.Press("button_sound");
			Assert.True(game.Save.SoundOn);

			// push off cancels, on schedules the four notifications
			game.Press("button_push");
			Assert.False(game.Save.PushAlertOn);
			Assert.Contains("[Notification] cancel all", game.Log);
			game.Press("button_push");
			string text = GlobalData.MessageDict["mes008"];
			// Turning push on logs four notifications whose text is mes008 twice. The one due in
			// PushTime03 hours is given in milliseconds: with the sheet's 72, that is 72 * 3600000
			// = 259200000.
			Assert.Equal(4, Regex.Matches(game.Log, Regex.Escape("ms: " + text + " / " + text)).Count);
			Assert.Contains("[Notification] in " + SystemData.PushTime03 * 3600000L + " ms", game.Log);

			// help pages: the arrows move the panel, close returns to the option
			game.Press("button_help");
			UIPanel panel = GameObject.Find("scroll view").GetComponent<UIPanel>();
			Assert.False(game.CanPress("button_arrow_l"));
			game.Press("button_arrow_r");
			game.Press("button_arrow_r");
			// Each right arrow moves clipOffset.x by one panel width. After the second press (the
			// third page) the right arrow is gone a frame later, and close resets the offset to 0.
			Assert.Equal(2 * panel.width, panel.clipOffset.x);
			game.Wait(1);
			Assert.False(game.CanPress("button_arrow_r"));
			game.Press("button_arrow_l");
			Assert.Equal(panel.width, panel.clipOffset.x);
			game.Press("button_help_close");
			Assert.Equal(0f, panel.clipOffset.x);
			game.Wait(1);
			Assert.True(game.CanPress("button_sound"));
		}

		[Fact]
		public void RewardMovieNoRecordsTheDateYesPays()
		{
			using Game game = new Game();
			game.ToMenu();
			Animator movie = GameObject.Find("button_movie").GetComponent<Animator>();
			game.WaitUntil(() => movie.GetBool("Active"), "movie button");

			game.Press("button_movie");
			game.Press("button_no");
			// Answering no still records the watch time as now, to within a second, and the
			// button's Active bool turns off. Moving that date back by MovieRecoverPt minutes
			// makes the movie due again.
			Assert.InRange(DateTime.Now.Ticks - game.Save.MovieWatchedDate, 0, TimeSpan.TicksPerSecond);
			game.Wait(2);
			Assert.False(movie.GetBool("Active"));

			// due again after MovieRecoverTime
			game.Save.MovieWatchedDate -= TimeSpan.FromMinutes(SystemData.MovieRecoverPt).Ticks;
			game.WaitUntil(() => movie.GetBool("Active"), "movie button again");
			int coins = game.Save.CoinNum;
			game.Press("button_movie");
			game.Press("button_yes");
			game.WaitUntil(() => GlobalData.CoinGet.GetGameObject().activeSelf, "coin popup");
			Assert.Contains("[AdMob] reward video shown", game.Log);
			Assert.Equal(coins + SystemData.MoviePt, game.Save.CoinNum);
			Assert.True(Sound.GetInstance().stream.IsPlaying(Main.BgmChannel));
		}

		[Fact]
		public void InterstitialEveryInterstitialDisplayThReturnPaysCoins()
		{
			using Game game = new Game();
			game.ToMenu();
			for (int round = 1; round <= 2; round++)
			{
				// InterstitialDisplay - 1 returns through option and close show nothing. The next
				// return, through share, shows one interstitial and pays between InterstitialMinPt
				// and InterstitialMaxPt; the second round repeats the count.
				for (int i = 1; i < SystemData.InterstitialDisplay; i++)
				{
					game.Press("button_option");
					game.Press("button_close");
				}
				int coins = game.Save.CoinNum;
				Assert.Equal(round - 1, Regex.Matches(game.Log, "interstitial shown").Count);
				game.Press("button_share");
				game.Press("button_close");
				Assert.Equal(round, Regex.Matches(game.Log, "interstitial shown").Count);
				Assert.InRange(game.Save.CoinNum - coins, SystemData.InterstitialMinPt, SystemData.InterstitialMaxPt);
			}
		}

		[Fact]
		public void InterstitialThatFailedToLoadIsRequestedAnew()
		{
			using Game game = new Game(false);
			// The variable is set before Start so that the ad manager's first load fails. Once it
			// is cleared, RequestInterstitial loads at once, without stepping a frame.
			Environment.SetEnvironmentVariable("ADMOB_LOAD", "fail");
			game.Start();
			game.Wait(1);
			Assert.False(GlobalData.TaskAdMobManager.IsLoadedInersititial());

			Environment.SetEnvironmentVariable("ADMOB_LOAD", null);
			GlobalData.TaskAdMobManager.RequestInterstitial();
			Assert.True(GlobalData.TaskAdMobManager.IsLoadedInersititial());
		}
	}
}
