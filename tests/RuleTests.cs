/*
 * Unit tests that drive the game's rules through a disposable Game harness: login bonus and coin
 * recovery against saved timestamps, task phase timing, back-key groups, task exit, menu buttons,
 * digit display and fades. Each test builds its own Game in a using declaration and loads master
 * and game data where the rules need them. Elapsed time is simulated by moving saved ticks
 * backward or by waiting frames. ProbeTask is the shared instrument: it records phase times and
 * callbacks so the assertions can read what the framework delivered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Evlelia.Tests
{
	/// <summary>
	/// A task that records what the framework gives it.
	/// </summary>
	public class ProbeTask : Task
	{
		/// <summary>
		/// One entry per OnUpdate call; the phase-time test compares the whole sequence, so any
		/// extra or skipped update changes it.
		/// </summary>
		public List<int> PhaseTimes = new List<int>();
		public int BackKeys = 0;
		/// <summary>
		/// -1 means no child has exited yet; the exit test expects the code passed to child.Exit to
		/// replace it.
		/// </summary>
		public int ChildExitCode = -1;

		/// <summary>
		/// On the third recorded update the task switches itself to phase 1, so the recorded times
		/// restart at 0 after 0, 1, 2.
		/// </summary>
		public override void OnUpdate()
		{
			PhaseTimes.Add(GetPhaseTime());
			if (3 == PhaseTimes.Count)
			{
				SetPhase(1);
			}
		}

		protected override void OnBackKey()
		{
			BackKeys++;
		}

		protected override void OnExitChild(Task child, int code)
		{
			ChildExitCode = code;
		}
	}

	public class RuleTests
	{
		[Fact]
		public void LoginBonusCoinGivesOneBonusADayForSevenDays()
		{
			using Game game = new Game(false);
			MasterData.Load();
			GameData.Load();
			Assert.True(LoginBonusCoin.Check());
			Assert.Equal(SystemData.Logbo1Pt, GlobalData.LoginBonusCoin);
			// A second Check on the same day pays nothing and resets the announced amount to 0.
			Assert.False(LoginBonusCoin.Check());
			Assert.Equal(0, GlobalData.LoginBonusCoin);

			foreach (int bonus in new[] { SystemData.Logbo2Pt, SystemData.Logbo3Pt, SystemData.Logbo4Pt, SystemData.Logbo5Pt, SystemData.Logbo6Pt, SystemData.Logbo7Pt })
			{
				// Moving the saved date back one day makes the next Check see a new day; the loop
				// walks days two through seven, each paying that day's SystemData amount.
				game.Save.LonginBonusDate -= TimeSpan.TicksPerDay;
				Assert.True(LoginBonusCoin.Check());
				Assert.Equal(bonus, GlobalData.LoginBonusCoin);
			}
			// An eighth day pays nothing once LoginBonusCount has reached LOGIN_BONUS_COUNT; Setup
			// then restarts the cycle at the day-one amount.
			game.Save.LonginBonusDate -= TimeSpan.TicksPerDay;
			Assert.False(LoginBonusCoin.Check());
			Assert.Equal(GlobalData.LOGIN_BONUS_COUNT, game.Save.LoginBonusCount);

			LoginBonusCoin.Setup();
			Assert.True(LoginBonusCoin.Check());
			Assert.Equal(SystemData.Logbo1Pt, GlobalData.LoginBonusCoin);
		}

		[Fact]
		public void RecoverCoinStartsTheClockThenRecoversWithinItsCaps()
		{
			using Game game = new Game(false);
			MasterData.Load();
			GameData.Load();
			// The first Check only stamps RecoverDate and recovers nothing.
			Assert.False(RecoverCoin.Check());
			Assert.NotEqual(0, game.Save.RecoverDate);

			// 25 minutes: two recoveries, the 5 minutes left count on
			game.Save.RecoverDate -= TimeSpan.FromMinutes(25).Ticks;
			Assert.True(RecoverCoin.Check());
			Assert.Equal(2 * SystemData.PtRecoverAmount, game.Save.CoinNum);
			// Five more minutes complete a third recovery only because the remainder from the
			// 25-minute gap was kept.
			game.Save.RecoverDate -= TimeSpan.FromMinutes(5).Ticks;
			Assert.True(RecoverCoin.Check());
			Assert.Equal(3 * SystemData.PtRecoverAmount, game.Save.CoinNum);

			// a long time: at most PtRecoverAmountMax at once
			game.Save.RecoverDate -= TimeSpan.FromDays(1).Ticks;
			Assert.True(RecoverCoin.Check());
			// GlobalData.RecoverCoin reports what this one Check recovered, clipped to the cap
			// after a day away.
			Assert.Equal(SystemData.PtRecoverAmountMax, GlobalData.RecoverCoin);

			// never past PtMax held
			game.Save.CoinNum = SystemData.PtMax - 4;
			game.Save.RecoverDate -= TimeSpan.FromMinutes(30).Ticks;
			Assert.True(RecoverCoin.Check());
			Assert.Equal(SystemData.PtMax, game.Save.CoinNum);
			game.Save.RecoverDate -= TimeSpan.FromMinutes(30).Ticks;
			Assert.False(RecoverCoin.Check());
			Assert.Equal(SystemData.PtMax, game.Save.CoinNum);
		}

		[Fact]
		public void PhaseTimeCountsFromZeroAfterEverySetPhase()
		{
			using Game game = new Game(false);
			ProbeTask task = new GameObject("probe").AddComponent<ProbeTask>();
			game.Wait(5);
			task.SetPhase(2);
			game.Wait(2);
			// Trace: five frames give 0, 1, 2, then 0, 1 after the task's own SetPhase(1); the
			// test's SetPhase(2) and two more frames add 0, 1.
			Assert.Equal(new[] { 0, 1, 2, 0, 1, 0, 1 }, task.PhaseTimes);
			Assert.Equal(2, task.GetPhase());
		}

		[Fact]
		public void BackKeyReachesATaskOnlyWhileItsGroupIsEnabled()
		{
			using Game game = new Game(false);
			ProbeTask task = new GameObject("probe").AddComponent<ProbeTask>();
			ProbeTask other = new GameObject("other").AddComponent<ProbeTask>();
			// Only task joins group A; other is never assigned and must never receive the key.
			task.SetBackKeyGroup(Task.BackKeyGroup.A);
			// The first press comes before group A is enabled and the last after it is disabled,
			// so only the middle one is counted.
			game.Back();
			Task.EnableBackKey(Task.BackKeyGroup.A);
			game.Back();
			Task.DisableBackKey(Task.BackKeyGroup.A);
			game.Back();
			Assert.Equal(1, task.BackKeys);
			Assert.Equal(0, other.BackKeys);
		}

		[Fact]
		public void ExitEndsTheTaskWithItsChildrenAndSpritesAtTheEndOfTheFrame()
		{
			using Game game = new Game(false);
			ProbeTask parent = new GameObject("parent").AddComponent<ProbeTask>();
			Task child = parent.AddTask(typeof(ProbeTask));
			Task grandChild = child.AddTask(typeof(ProbeTask));
			MenuSprite sprite = grandChild.graphic.AddMenuSprite();
			sprite.SetData("MenuPrefabs/Common/popup0");
			MenuSprite handedOver = grandChild.graphic.AddMenuSprite();
			handedOver.SetData("MenuPrefabs/Common/popup3");
			// Handing popup3 to parent keeps it alive when the grandchild that created it is
			// destroyed.
			handedOver.SetOwner(parent);

			// The parent's OnExitChild runs at once, but the grandchild's own sprite is still in
			// the scene until the frame ends.
			child.Exit(7);
			Assert.Equal(7, parent.ChildExitCode);
			Assert.NotNull(GameObject.Find("button_yes"));
			game.Wait(1);
			// After one frame the grandchild's button_yes is gone while popup3's button_end
			// survives under its new owner.
			Assert.Null(GameObject.Find("ProbeTask"));
			Assert.Null(GameObject.Find("button_yes"));
			Assert.NotNull(GameObject.Find("button_end"));
		}

		[Fact]
		public void ButtonTakesAClickOnlyWhenNormalAndEnabledOncePerClick()
		{
			using Game game = new Game(false);
			MenuSprite sprite = new GameObject("owner").AddComponent<ProbeTask>().graphic.AddMenuSprite();
			sprite.SetData("MenuPrefabs/Common/popup2");
			sprite.SetButtonSound("Sounds/se_cancel", MenuSprite.ButtonStatus.Decided, "button_no");

			// Invalided makes the button non-interactable, and invoking onClick directly still
			// records no decision.
			sprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
			Button yes = sprite.GetGameObject("button_yes").GetComponent<Button>();
			Assert.False(yes.interactable);
			yes.onClick.Invoke();
			Assert.False(sprite.IsButtonDecided("button_yes"));

			sprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
			// Only button_no is disabled; button_yes stays pressable.
			sprite.DisableButton("button_no");
			Assert.False(game.CanPress("button_no"));
			game.Press("button_yes");
			Assert.True(sprite.IsButtonDecided("button_yes"));
			// IsButtonDecided consumes the decision: a second query for the same click returns
			// false.
			Assert.False(sprite.IsButtonDecided("button_yes"));

			// Once button_no is back, its press plays the cancel sound registered for it on
			// Decided.
			sprite.EnableButton();
			game.Press("button_no");
			Assert.True(sprite.IsButtonDecided("button_no"));
			Assert.Contains("[Audio] one shot Sounds/se_cancel", game.Log);
		}

		[Fact]
		public void NumberValueFillsTheDigitsFromTheOnesAndHidesTheRest()
		{
			using Game game = new Game(false);
			MenuSprite sprite = new GameObject("owner").AddComponent<ProbeTask>().graphic.AddMenuSprite();
			sprite.SetData("MenuPrefabs/Common/popup1");
			// Reads the five digit slots from the highest (5) down to the ones (1), giving each
			// shown image's sprite file name or "-" for a hidden slot.
			string Digits()
			{
				string shown = "";
				for (int digit = 5; 1 <= digit; digit--)
				{
					GameObject image = sprite.GetGameObject(digit.ToString(), "number_00_1");
					shown += image.activeSelf ? System.IO.Path.GetFileName(image.GetComponent<Image>().sprite.name) : "-";
				}
				return shown;
			}
			// 305 right-aligned with false fills slots 3 to 1 and hides slots 5 and 4; slot 1
			// holds the ones digit, 5.
			sprite.SetNumberValue(305, MenuSprite.AlignmentType.Right, false, "number_00_1");
			Assert.Equal("--305", Digits());
			Assert.Equal("Texture/Sprites/5", sprite.GetGameObject("1", "number_00_1").GetComponent<Image>().sprite.name);
			// With true as the third argument, 42 pads the unused high slots with zeros.
			sprite.SetNumberValue(42, MenuSprite.AlignmentType.Right, true, "number_00_1");
			Assert.Equal("00042", Digits());
		}

		[Fact]
		public void SetDataDuringAFadeEndsTheOldViewsFade()
		{
			using Game game = new Game(false);
			MenuSprite sprite = new GameObject("owner").AddComponent<ProbeTask>().graphic.AddMenuSprite();
			sprite.SetData("MenuPrefabs/CI/ci_logo");
			// The 10-frame linear fade to 0 is only two frames in when the view is replaced, and
			// the test expects SetData to end it.
			sprite.MoveAlpha(0f, 10, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None);
			game.Wait(2);
			sprite.SetData("MenuPrefabs/Title/title_logo");
			Assert.False(sprite.IsAlphaMoving());
		}
	}
}
