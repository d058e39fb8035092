using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Races, played from a gate click as a user types them into the host; each asserts on
/// what `screen` prints. Runs are in game time, so a route of waits and key holds always drives the
/// same way.
/// </summary>
public class RaceTests
{
	const string Skip = "introShowed=1 tutorialDone=1 tutorialCoinsDone=1 tutorialCar1Done=1";
	const string Gate1 = "click StartPage/PlayButton; click ChoosePage/EasyPanel/Gate1/gateBtn; ";
	// Gate 1 at the top of the tube, where its obstacles (the lower half) leave room.
	const string Top = "wait 3.5; hold Left; wait 1; release Left; ";
	// Then down for the shield at 745 and through the obstacle at 862.
	const string Shield = Top + "wait 7.9; hold Right; wait 1; release Right; wait 4; ";
	const string Dead = "\"Your car was destroyed!\"";

	static string Play(string commands, string prefs = Skip)
	{
		using (HostRunner host = new HostRunner(prefs))
			return host.Run(commands);
	}

	static int[] Scores(string output)
	{
		MatchCollection m = Regex.Matches(output, "text IngamePage/Score \"(\\d+)\"");
		int[] scores = new int[m.Count];
		for (int i = 0; i < scores.Length; i++)
			scores[i] = int.Parse(m[i].Groups[1].Value);
		return scores;
	}

	[Fact]
	public void IntroThenRaceWithSteeringTurboAndDistanceScore()
	{
		string[] s = Play(Gate1 + "wait 1; screen; click TutorialHelpPopup/ResumeButton; wait 1; screen; wait 1.5; hold Left; wait 1; release Left; wait 1; screen; "
			+ "hold X; wait 1; screen; release X; wait 1; screen", "introShowed=1 tutorialCoinsDone=1").Split("page ");
		Assert.Contains("popups TutorialHelpPopup", s[1]);
		Assert.Contains("text IngamePage/Score \"0\"", s[2]);
		// Steered to the top in time for the first block's upper coins.
		Assert.Contains("text IngamePage/CoinFlyer(Clone)/tf \"10\"", s[3]);
		Assert.Contains("text IngamePage/Turbo/txt \"Turbo x2\"", s[4]);
		Assert.DoesNotContain("Turbo", s[5]);
		int[] score = Scores(string.Join("", s));
		Assert.True(score[3] - score[2] > 2 * (score[4] - score[3]), string.Join(" ", score));
		Assert.Contains("text IngamePage/Turbo/txt \"Turbo x3\"", Play(Gate1 + "wait 4; hold X; wait 0.5; screen", Skip + " carUnlocked4=1"));
	}

	[Fact]
	public void CoinsChainThenChainLostAndDiamondsWithTheTutorialOnce()
	{
		const string gate2 = "click StartPage/PlayButton; click ChoosePage/EasyPanel/Gate2/gateBtn; ";
		using (HostRunner host = new HostRunner("introShowed=1 tutorialDone=1 levelsUnlocked1=1"))
		{
			string[] s = host.Run(gate2 + "wait 5.5; screen; click TutorialCoinsPopup/CloseButton; wait 0.5; screen; wait 1.5; screen; wait 3; screen").Split("page ");
			Assert.Contains("popups TutorialCoinsPopup", s[1]);
			Assert.Contains("text IngamePage/CoinFlyer(Clone)/tf \"10\"", s[1]);
			Assert.Contains("text IngamePage/CoinFlyer(Clone)/tf \"14\"", s[2]);
			Assert.Contains("text IngamePage/ChainLostFlyer(Clone)/tf \"Chain lost\"", s[3]);
			Assert.Contains("text IngamePage/Diamonds \"1\"", s[4]);
			Assert.Contains("tutorialCoinsDone=1", host.Prefs);
			Assert.DoesNotContain("TutorialCoinsPopup", host.Run(gate2 + "wait 6; screen"));
		}
	}

	[Theory]
	[InlineData(1, "Magnet car: its power pulls the coins to you.", true)]
	[InlineData(2, "Laser car: its power fires at the obstacles ahead.", false)]
	[InlineData(3, "EMP car: its power freezes the obstacles around you.", true)]
	public void JunctionSwapsTheCarWhoseSpecialsGiveItsPower(int car, string power, bool destroyedAtTheNextObstacles)
	{
		// Gate 9: the shield special (car 0) carries the car to the junction, which swaps to the only
		// other car; the special after it, at the bottom, gives that car's power; its missiles
		// clear the two obstacles that follow at the bottom.
		string s = Play("click StartPage/PlayButton; click ChoosePage/MediumButton; click ChoosePage/MediumPanel/Gate9/gateBtn; "
			+ "wait 3.5; hold Left; wait 1; release Left; wait 3.5; hold Right; wait 0.25; release Right; wait 2.5; hold Right; wait 0.6; release Right; "
			+ "wait 7.1; hold Right; wait 0.5; release Right; wait 2.4; hold Left; wait 0.33; release Left; wait 2.4; hold Left; wait 0.2; release Left; "
			+ "wait 2; screen; click TutorialBoostPopup/CloseButton; wait 4; screen",
			Skip + " mediumUnlocked=1 levelsUnlocked8=1 carUnlocked" + car + "=1");
		Assert.Contains("popups TutorialBoostPopup\n", s);
		Assert.Contains("text TutorialBoostPopup/Text \"" + power + "\"", s);
		Assert.Equal(destroyedAtTheNextObstacles, s.Contains(Dead));
	}

	[Fact]
	public void ObstacleKillsButTheShieldDrivesOnForItsBoostLevel()
	{
		string bottom = Play(Gate1 + "wait 16; screen");
		Assert.Contains("page RewardPage", bottom);
		Assert.Contains(Dead, bottom);

		// The shield (5 s at level 0) takes the car through the obstacle at 862 but not the one
		// at 1162; at level 8 it lasts 25 s.
		string[] shortShield = Play(Gate1 + Shield + "wait 4; screen; wait 6; screen").Split("page ");
		Assert.StartsWith("IngamePage", shortShield[1]);
		Assert.StartsWith("RewardPage", shortShield[2]);
		Assert.Contains(Dead, shortShield[2]);
		Assert.Contains("page IngamePage", Play(Gate1 + Shield + "wait 10; screen", Skip + " carLevel0=8"));
	}

	[Fact]
	public void InversionThenReturnTripThenFinishToTheReward()
	{
		string[] s = Play(Gate1 + Top + "wait 28.5; screen; wait 1.5; screen; wait 22; screen; wait 6; screen").Split("page ");
		Assert.Contains("text IngamePage/Inversion/txt1 \"Purple charge loaded!\"", s[1]);
		Assert.Contains("text IngamePage/Danger/txt \"Danger! The obstacles are still on the way back!\"", s[2]);
		Assert.Contains("text IngamePage/LevelCompletedFlyer(Clone)/tf \"Gate completed!\"", s[3]);
		Assert.StartsWith("RewardPage", s[4]);
		Assert.Contains("text RewardPage/NewRecord/txt \"New record!\"", s[4]);
		Assert.Contains("text RewardPage/Tank \"1\"", s[4]);
		Assert.Contains("button RewardPage/ContinueButton Normal \"Continue\"", s[4]);
	}

	[Fact]
	public void PauseContinuesRestartsAndExitsWithConfirmations()
	{
		string[] s = Play(Gate1 + "wait 5; press P; wait 2; screen; click PausePopup/ContinueButton; wait 1; screen; "
			+ "click IngamePage/PauseButton; click PausePopup/RestartButton; screen; click ConfirmRestartPopup/YesButton; wait 1; screen; "
			+ "click IngamePage/PauseButton; click PausePopup/ExitButton; screen; click ExitPopup/YesButton; wait 1; screen").Split("page ");
		Assert.Contains("popups PausePopup\n", s[1]);
		Assert.Contains("button PausePopup/ContinueButton Normal \"Resume\"", s[1]);
		int[] score = Scores(s[1] + s[2] + s[4]);
		Assert.Contains("popups -", s[2]);
		Assert.True(score[1] > score[0]);
		Assert.Contains("popups PausePopup ConfirmRestartPopup", s[3]);
		Assert.Equal(0, score[2]);
		Assert.Contains("popups PausePopup ExitPopup", s[5]);
		Assert.StartsWith("ChoosePage", s[6]);
	}
}
