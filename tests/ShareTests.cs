/*
 * End-to-end tests of the title screen's share buttons: a full Game is started, taken to the
 * title, and buttons are pressed while platform behaviour is steered through environment
 * variables. Each scenario waits until the pressed button can be pressed again before checking the
 * save, the log and the image written to the save folder.
 */
using System;
using System.IO;
using Xunit;

namespace Evlelia.Tests
{
	public class ShareTests
	{
		[Fact]
		public void TwitterPostPaysOnceADayUpToTheLimitAndCancelledPaysNothing()
		{
			using Game game = new Game();
			game.ToTitle();
			int coins = game.Save.CoinNum;
			// Each post up to TwitterPostLimit pays TwitterPostPt and shows a popup closed with
			// button_ok; after post n the total is the starting count plus n times that amount.
			for (int post = 1; post <= SystemData.TwitterPostLimit; post++)
			{
				game.Press("button_twitter");
				game.Press("button_ok");
				game.WaitUntil(() => game.CanPress("button_twitter"), "title after the post");
				Assert.Equal(coins + post * SystemData.TwitterPostPt, game.Save.CoinNum);
			}
			string image = Path.Combine(game.SaveFolder, "image.png");
			Assert.Contains("[SocialConnector] post to TWITTER: #昭和あるあるアプリ https://link.example/share image=" + image, game.Log);
			// The first four bytes are the PNG signature, showing that a captured image was
			// written.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(image)[..4]);

			// past the limit: posted, not paid, no popup
			coins = game.Save.CoinNum;
			// No button_ok press follows here because past the limit no popup appears, yet
			// PostedTwitter still counts the post.
			game.Press("button_twitter");
			game.WaitUntil(() => game.CanPress("button_twitter"), "title after the post past the limit");
			Assert.Equal(coins, game.Save.CoinNum);
			Assert.Equal(SystemData.TwitterPostLimit + 1, game.Save.PostedTwitter);

			// a cancelled post pays nothing, even on a day not paid yet
			game.Save.TwitterBonusDate -= TimeSpan.TicksPerDay;
			Environment.SetEnvironmentVariable("SNS_POST", "cancelled");
			game.Press("button_twitter");
			game.WaitUntil(() => game.CanPress("button_twitter"), "title after the cancelled post");
			Assert.Equal(coins, game.Save.CoinNum);
			Assert.False(game.CanPress("button_ok"));
		}

		[Fact]
		public void MissingAppAndRefusedPermissionEndInTheirDialogs()
		{
			using Game game = new Game();
			game.ToTitle();
			// Listing only another app as installed makes the Twitter share stop at the
			// missing-app dialog.
			Environment.SetEnvironmentVariable("ANDROID_INSTALLED_APPS", "com.facebook.katana");
			game.Press("button_twitter");
			game.WaitUntil(() => game.CanPress("button_twitter"), "title after the missing app");
			Assert.Contains("[Permission] dialog: アプリがインストールされていないため投稿できません。", game.Log);
			Assert.DoesNotContain("post to TWITTER", game.Log);

			// Refusing permission ends the Facebook share in its dialog and still records
			// PermissionChecked.
			Environment.SetEnvironmentVariable("ANDROID_PERMISSION", "deny");
			game.Press("button_facebook");
			game.WaitUntil(() => game.CanPress("button_facebook"), "title after the refused permission");
			Assert.Contains("権限が許可されなかったため機能を利用できません。", game.Log);
			Assert.DoesNotContain("post to FACEBOOK", game.Log);
			Assert.True(game.Save.PermissionChecked);

			// allowed when asked: Facebook and LINE post the captured image
			Environment.SetEnvironmentVariable("ANDROID_PERMISSION", "allow");
			// Clearing the variable removes the installed-app restriction set above.
			Environment.SetEnvironmentVariable("ANDROID_INSTALLED_APPS", null);
			game.Press("button_facebook");
			// The LINE press follows without a wait, so the single WaitUntil covers both posts.
			game.Press("button_line");
			game.WaitUntil(() => game.CanPress("button_line"), "title after the posts");
			Assert.Contains("[SocialConnector] post to FACEBOOK:  https://store.example/app image=", game.Log);
			Assert.Contains("[SocialConnector] post to LINE:   image=", game.Log);
		}
	}
}
