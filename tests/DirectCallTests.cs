/*
 * Calls game code that the screens never reach from the start, and checks the effects: the card
 * popup, the web view's history, stopping tweens by kind, the ad ticker's scroll, and the error
 * from a button animation controller with no animations. Game(false) gives a reset world with no
 * Main.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Evlelia.Tests
{
	/// <summary>
	/// The calls that no screen of the game reaches from its start, made directly.
	/// </summary>
	public class DirectCallTests
	{
		[Fact]
		public void CardIsShownWithItsTextsThenItsPictureThenHidden()
		{
			using Game game = new Game();
			game.ToMenu();
			MenuSprite card = GlobalData.Card;
			// SelectCardId is an index, so 1 is the second card, id 002. ShowCard turns its
			// Reality of 2 into icon_grade's Animator State, and its picture stays hidden until
			// UpdateCard.
			GlobalData.SelectCardId = 1;
			GlobalData.ShowCard();
			Assert.Equal("ブラウン管テレビ", card.GetGameObject("text_title", "window_title").GetComponent<Text>().text);
			Assert.Equal(2, card.GetGameObject("icon_grade").GetComponent<Animator>().GetInteger("State"));
			Assert.False(card.GetGameObject("image_001").activeSelf);

			GlobalData.UpdateCard();
			Assert.True(card.GetGameObject("image_001").activeSelf);
			// Resources names a placeholder asset by its load path, so the texture's name shows
			// which picture was loaded.
			Assert.Equal("Texture/Pictures/card_002", card.GetGameObject("image_001").GetComponent<RawImage>().texture.name);

			GlobalData.HideCard();
			Assert.False(card.GetGameObject().activeSelf);
		}

		[Fact]
		public void WebViewHandsUrlBackAndVisibilityToThePlugin()
		{
			using Game game = new Game(false);
			WebView view = new GameObject("WebView").AddComponent<WebView>();
			view.SetURL("https://a.example/");
			view.SetURL("https://b.example/");
			Assert.True(view.CanGoBack());
			// Two SetURL calls build a history of two, so one GoBack leaves nothing further back.
			view.GoBack();
			Assert.False(view.CanGoBack());
			view.SetVisibility(false);
			Assert.Contains("[WebView] back to https://a.example/", game.Log);
			Assert.Contains("[WebView] visible False", game.Log);
		}

		[Fact]
		public void TweenStopsOnlyTweensOfItsType()
		{
			using Game game = new Game(false);
			GameObject target = new GameObject("tweened");
			iTween move = target.AddComponent<iTween>();
			move.type = "move";
			move.method = "to";
			iTween color = target.AddComponent<iTween>();
			color.type = "color";
			color.method = "to";
			// iTween.Stop matches a case-insensitive prefix of type+method ("moveto" and "colorto"
			// here), so the color tween survives.
			Tween.StopMoveTo(target);
			game.Wait(1);
			Assert.False(Tween.IsPlaying(target, "move"));
			Assert.True(Tween.IsPlaying(target, "color"));
		}

		[Fact]
		public void NendTickerScrollsAndHideResetsIt()
		{
			using Game game = new Game();
			game.ToMenu();
			Transform pr = GameObject.Find("PR").transform;
			GlobalData.TaskNendManager.Hide();
			// Hide runs first so the ticker sits at its resting x, which is taken as the baseline
			// that Hide restores after ten frames of leftward scrolling.
			float start = pr.localPosition.x;
			GlobalData.TaskNendManager.Show();
			game.Wait(10);
			Assert.True(pr.localPosition.x < start);
			GlobalData.TaskNendManager.Hide();
			Assert.Equal(start, pr.localPosition.x);
			Assert.False(GlobalData.TaskNendManager.IsShow());
		}

		[Fact]
		public void ButtonAnimationControllerWithoutAnimationsLogsAnError()
		{
			using Game game = new Game(false);
			new GameObject("button_x").AddComponent<ButtonAnimationController>();
			Assert.Contains("[Error] ButtonAnimationController(button_x)> animationInfos.Size == 0", game.Log);
		}
	}
}
