/*
 * Drives the game through HostRunner as typed command lines and asserts on the text that each
 * "screen" prints and on the saved prefs. Each test seeds prefs as space-separated key=value pairs
 * near the rule it checks. It races a gate, or crashes in one, and then clicks through the reward,
 * popup, extraction, boost and completion pages. Play runs one session and returns both the output
 * and the prefs. Trips and AllButOneTrip build the trip counts that the unlock rules count.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The steps after a race, played as a user types them into the host: a gate raced to its finish
/// (or into an obstacle) from saved progress seeded close to the rule under test, then the reward,
/// unlock and ending pages clicked through; each asserts on what `screen` prints and on the prefs
/// file the game keeps.
/// </summary>
public class ProgressTests
{
	/// <summary>
	/// Marks the intro and two tutorials as done, so their popups don't interrupt the scripted
	/// routes.
	/// </summary>
	const string Seen = "introShowed=1 tutorialDone=1 tutorialCoinsDone=1";
	// Gate 1 along the top of the tube, clear of its obstacles (the lower half), to the reward
	// page's clip end.
	const string Gate1 = "click StartPage/PlayButton; click ChoosePage/EasyPanel/Gate1/gateBtn; wait 3.5; hold Left; wait 1; release Left; wait 59; ";
	// Gate 2 along the bottom for its diamond, then along the top.
	const string Gate2 = "click StartPage/PlayButton; click ChoosePage/EasyPanel/Gate2/gateBtn; wait 10.25; hold Left; wait 1.2; release Left; wait 55; ";
	// Gate 1 at the bottom, into its first obstacle.
	const string Crash = "click ChoosePage/EasyPanel/Gate1/gateBtn; wait 16; ";
	const string Dead = "\"Your car was destroyed!\"";

	/// <summary>
	/// Runs the commands on a host seeded with prefs and disposes it afterwards. A newline is put
	/// in front of the saved prefs, so a "\nkey=value\n" search also matches the first line.
	/// </summary>
	static string Play(string commands, string prefs, out string saved)
	{
		using (HostRunner host = new HostRunner(prefs))
		{
			string output = host.Run(commands);
			saved = "\n" + host.Prefs;
			return output;
		}
	}

	/// <summary>
	/// Trips seeded in the hard gates (7 each), away from the gates raced.
	/// </summary>
	static string Trips(int total)
	{
		string prefs = "";
		// Fills gates from levelsTank17 downward, 7 per gate, with the remainder on the last one.
		// Example: Trips(18) gives levelsTank17=7, levelsTank16=7 and levelsTank15=4. Trips(0)
		// gives an empty string.
		for (int i = 17; total > 0; i--, total -= 7)
			prefs += " levelsTank" + i + "=" + Math.Min(7, total);
		return prefs;
	}

	/// <summary>
	/// Every gate's trips full but gate 1's, one short: 107 of 108.
	/// </summary>
	static string AllButOneTrip()
	{
		// Index 0 is Gate 1, as the Gate1 route shows when it raises levelsTank0. It is seeded at
		// 4 so that one more finish makes the total 108.
		string prefs = " mediumUnlocked=1 hardUnlocked=1 carUnlocked1=1 carUnlocked2=1 carUnlocked3=1 levelsTank0=4";
		for (int i = 1; i < 18; i++)
			prefs += " levelsTank" + i + "=" + (i < 6 ? 5 : i < 12 ? 6 : 7);
		return prefs;
	}

	[Fact]
	public void FinishUnlocksTheNextGateScoresBanksTheDiamondsAndIsKeptAcrossRestarts()
	{
		// Gate 2 (index 1) is unlocked with 2 trips, a best of 100 and 3 diamonds, so the race
		// should beat the best, add a trip and bank a diamond.
		using (HostRunner host = new HostRunner(Seen + " levelsUnlocked1=1 carUnlocked1=1 diamonds=3 levelsTank1=2 levelsBestScore1=100"))
		{
			// Splitting on "\npage " gives s[1] as the reward screen and s[2] as the screen after
			// Space.
			string[] s = host.Run(Gate2 + "screen; press Space; screen; quit").Split("\npage ");
			string score = Regex.Match(s[1], "text RewardPage/Score \"(\\d+)\"").Groups[1].Value;
			// The score is read from the reward page itself and must beat the seeded 100 for "New
			// record!" to apply.
			Assert.True(int.Parse(score) > 100, s[1]);
			Assert.Contains("RewardPage\npopups -\ntext RewardPage/Title \"Gate 2\"", s[1]);
			Assert.Contains("text RewardPage/BestScore \"" + score + "\"\ntext RewardPage/NewRecord/txt \"New record!\"", s[1]);
			Assert.Contains("text RewardPage/OverallScore \"" + score + "\"", s[1]);
			// Expected results: trips go from 2 to 3 out of 5, and diamonds from 3 to 4 from the
			// route's diamond.
			Assert.Contains("text RewardPage/Tank \"3\"\ntext RewardPage/TankTotal \"5\"\ntext RewardPage/Diamonds \"4\"", s[1]);
			Assert.Contains("button RewardPage/SubmitButton Normal \"Submit score\"\nbutton RewardPage/RestartButton Normal \"Play again\"\nbutton RewardPage/ContinueButton Normal \"Continue\"", s[1]);

			// Space continues to the gates; a new start shows the same.
			string gates = s[2];
			Assert.StartsWith("ChoosePage", gates);
			Assert.Contains("text ChoosePage/Diamonds \"4\"\ntext ChoosePage/ScoreLabel \"Overall score\"\ntext ChoosePage/Score \"" + score + "\"", gates);
			Assert.Contains("button ChoosePage/EasyPanel/Gate2/gateBtn Normal \"Gate 2    3/5\"\nbutton ChoosePage/EasyPanel/Gate3/gateBtn Normal \"Gate 3    0/5\"", gates);
			// After the race the saved prefs must hold levelToPlay=2.
			Assert.Contains("\nlevelToPlay=2\n", "\n" + host.Prefs);
			// A second Run on the same host, through Play, must print exactly the gates screen
			// shown before.
			Assert.EndsWith("\npage " + gates, host.Run("click StartPage/PlayButton; screen"));
		}
	}

	[Fact]
	public void TripsStopAtTheRegionCapAndALowerScoreKeepsTheBest()
	{
		string saved;
		// Gate 1 already has 5 trips and an unbeatable best, so the finish must neither add a trip
		// nor replace the best.
		string s = Play(Gate1 + "screen", Seen + " levelsTank0=5 levelsBestScore0=99999", out saved);
		Assert.Contains("text RewardPage/BestScore \"99999\"", s);
		Assert.DoesNotContain("NewRecord", s);
		Assert.Contains("text RewardPage/Tank \"5\"\ntext RewardPage/TankTotal \"5\"", s);
		Assert.Contains("\nlevelsTank0=5\n", saved);
		// levelsUnlocked1=1 is still saved from the finish, even though the trip count didn't
		// change.
		Assert.Contains("\nlevelsUnlocked1=1\n", saved);
	}

	[Fact]
	public void RewardPageButtonsSubmitSoundPortalHelpBoostRestartAndHome()
	{
		string saved;
		string[] s = Play(Gate1 + "click RewardPage/SubmitButton; click RewardPage/SoundOnButton; click RewardPage/NavBar/NorronorButton; "
			+ "click RewardPage/NavBar/HelpButton; screen; click HelpPage/ResumeButton; click RewardPage/NavBar/BoostButton; screen; click BoostPage/BackButton; screen; "
			+ "click RewardPage/RestartButton; wait 1; screen; wait 2.5; hold Left; wait 1; release Left; wait 59; click RewardPage/NavBar/HomeButton; screen",
			Seen + " levelsBestScore5=500", out saved).Split("\npage ");
		// The expected submit value is the seeded 500 for index 5 plus the race score shown on
		// s[3]. The submit happens before the first screen, so it is searched for in s[0].
		Assert.Contains("[page] getGameInstance().invokeService(\"saveHighscore\", \"" + (500 + int.Parse(Regex.Match(s[3], "RewardPage/Score \"(\\d+)\"").Groups[1].Value)) + "\")", s[0]);
		Assert.Contains("[page] window.open('http://www.norronor.com','_blank')\n[www] http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_norronorlogo_button", s[0]);
		Assert.StartsWith("HelpPage", s[1]);
		Assert.StartsWith("BoostPage", s[2]);
		// Back on the page as it was, submitted once and the sound off.
		Assert.StartsWith("RewardPage", s[3]);
		Assert.Contains("text RewardPage/Tank \"1\"", s[3]);
		Assert.DoesNotContain("SubmitButton", s[3]);
		Assert.Contains("button RewardPage/SoundOffButton Normal", s[3]);
		Assert.StartsWith("IngamePage", s[4]);
		Assert.Contains("text IngamePage/Level \"Gate 1\"", s[4]);
		Assert.StartsWith("StartPage", s[5]);
		// The restart raced Gate 1 a second time, so its trips reach 2.
		Assert.Contains("\nlevelsTank0=2\n", saved);
	}

	[Fact]
	public void AfterADeathNothingIsSavedThenTryAgainSpaceOrTheGates()
	{
		const string prefs = Seen + " levelsTank0=2 diamonds=3";
		string saved;
		// The crash ends on the reward page. Try again and Space each restart a race, and the back
		// button leads to the gates.
		string[] s = Play("click StartPage/PlayButton; " + Crash + "screen; click RewardPage/TryAgainButton; wait 1; screen; wait 15; press Space; wait 1; screen; wait 15; click RewardPage/BackToHangarButton; screen",
			prefs, out saved).Split("\npage ");
		Assert.Contains("RewardPage\npopups -\ntext RewardPage/Title \"Gate 1\"\ntext RewardPage/Negative/txt " + Dead, s[1]);
		Assert.Contains("text RewardPage/Tank \"2\"\ntext RewardPage/TankTotal \"5\"\ntext RewardPage/Diamonds \"3\"\nbutton RewardPage/TryAgainButton Normal \"Try again\"\nbutton RewardPage/BackToHangarButton Normal \"Back to the gates\"", s[1]);
		Assert.DoesNotContain("ContinueButton", s[1]);
		Assert.StartsWith("IngamePage", s[2]);
		// Space on the crash reward page also restarts the race.
		Assert.StartsWith("IngamePage", s[3]);
		Assert.Contains("button ChoosePage/EasyPanel/Gate1/gateBtn Normal \"Gate 1    2/5\"\nbutton ChoosePage/EasyPanel/Gate2/gateBtn Disabled", s[4]);
		// The saved prefs must equal the seeds line by line, plus currentLevel=0 only. Replacing
		// spaces with newlines rebuilds them, which works because no seeded value contains a
		// space.
		Assert.Equal("\n" + prefs.Replace(' ', '\n') + "\ncurrentLevel=0\n", saved);
	}

	[Fact]
	public void UnlockRulesAtTheirBoundaries()
	{
		// 18 + 1 trips, gate 1: nothing unlocks.
		string saved;
		// Trips(18) plus this finish gives 19.
		string s = Play(Gate1 + "screen", Seen + Trips(18), out saved);
		Assert.Contains("page RewardPage\npopups -\n", s);
		Assert.Contains("button RewardPage/ContinueButton", s);
		Assert.Contains("\nmediumUnlocked=0\n", saved);
		Assert.Contains("\ncarUnlocked1=0\n", saved);

		// 19 + 1 trips, gate 2: the magnet car, then the medium region, then the buttons.
		string[] u = Play(Gate2 + "screen; click CarUnlockedPopup/CloseButton; screen; click NewModeUnlockedPopup/CloseButton; screen",
			Seen + " levelsUnlocked1=1" + Trips(19), out saved).Split("\npage ");
		// The popups come one at a time: the car popup first, then, once it is closed, the
		// new-mode popup. The reward buttons only appear after both are closed.
		Assert.Contains("popups CarUnlockedPopup\n", u[1]);
		Assert.Contains("text CarUnlockedPopup/Text \"Magnet car unlocked!\"", u[1]);
		Assert.DoesNotContain("ContinueButton", u[1]);
		Assert.Contains("popups NewModeUnlockedPopup\n", u[2]);
		Assert.Contains("text NewModeUnlockedPopup/Text \"New lands unlocked!\"", u[2]);
		Assert.Contains("popups -\n", u[3]);
		Assert.Contains("button RewardPage/ContinueButton", u[3]);
		Assert.Contains("\nmediumUnlocked=1\n", saved);
		Assert.Contains("\ncarUnlocked1=1\n", saved);

		// 34 + 1 trips: still no hard region; 35 + 1: the hard region.
		Assert.Contains("page RewardPage\npopups -\n", Play(Gate1 + "screen", Seen + " mediumUnlocked=1" + Trips(34), out saved));
		// The 35-trip total from 34 seeded plus this finish must not unlock the hard region.
		Assert.Contains("\nhardUnlocked=0\n", saved);
		Assert.Contains("page RewardPage\npopups NewModeUnlockedPopup\n", Play(Gate1 + "screen", Seen + " mediumUnlocked=1" + Trips(35), out saved));
		Assert.Contains("\nhardUnlocked=1\n", saved);
	}

	[Fact]
	public void ExtractionCompletedThenTheBlackCarUnlocksAndTurboScoresTimesThree()
	{
		string saved;
		// Finishing Gate 1 completes the 108th trip and leads through the extraction page to the
		// boost page. After a gate is chosen again, the test holds X to read the turbo multiplier.
		string[] s = Play(Gate1 + "screen; click RewardPage/ContinueButton; screen; wait 12; screen; wait 5; screen; "
			+ "click CarUnlockedPopup/CloseButton; click BoostPage/BackButton; click ChoosePage/EasyPanel/Gate1/gateBtn; wait 5; hold X; wait 0.5; screen",
			Seen + AllButOneTrip(), out saved).Split("\npage ");
		Assert.Contains("button RewardPage/ContinueButton", s[1]);
		Assert.DoesNotContain("RestartButton", s[1]);
		// Continue opens the extraction page instead of the gates.
		Assert.Contains("ExtractionCompletedPage\npopups -\nbutton ExtractionCompletedPage/SkipButton Normal \"Skip\"\ntext ExtractionCompletedPage/CenterAnchor/descr01/txt \"The purple charges have reached the core.\"", s[2]);
		Assert.StartsWith("BoostPage\npopups -\n", s[3]);
		Assert.StartsWith("BoostPage\npopups CarUnlockedPopup\n", s[4]);
		Assert.Contains("text BoostPage/SecondState/BlackBoost/Name \"Ultra car\"", s[4]);
		Assert.Contains("text CarUnlockedPopup/Text \"Ultra car unlocked!\"", s[4]);
		Assert.StartsWith("IngamePage", s[5]);
		Assert.Contains("text IngamePage/Turbo/txt \"Turbo x3\"", s[5]);
		// After extraction the first and last gates' trips read 0, and the extraction and unlock
		// flags are saved.
		foreach (string kept in new[] { "extractionCompleted=1", "carUnlocked4=1", "boostAnimDone=1", "levelsTank0=0", "levelsTank17=0", "levelToPlay=0", "gameCompleted=0" })
			Assert.Contains("\n" + kept + "\n", saved);
	}

	[Fact]
	public void GameCompletedThenTheFinalRewardThenTheResetInviteOnce()
	{
		string saved;
		// Same total of 108, but extraction is already done, so Space after the finish leads to
		// the game-completed page and the final reward.
		string[] s = Play(Gate1 + "press Space; screen; click GameCompletedPage/SkipButton; screen; click RewardFinalPage/SubmitButton; press Space; screen; "
			+ "click InviteToResetPopup/NoButton; click StartPage/PlayButton; click ChoosePage/HomeButton; screen",
			Seen + AllButOneTrip() + " extractionCompleted=1 boostAnimDone=1 carUnlocked4=1 levelsBestScore5=500", out saved).Split("\npage ");
		Assert.Contains("GameCompletedPage\npopups -\nbutton GameCompletedPage/SkipButton Normal \"Skip\"\ntext GameCompletedPage/CenterAnchor/descr01/txt \"The whole world is alive again. Thank you, driver!\"", s[1]);
		string overall = Regex.Match(s[2], "text RewardFinalPage/OverallScore \"(\\d+)\"").Groups[1].Value;
		Assert.True(int.Parse(overall) > 500, s[2]);
		Assert.Contains("RewardFinalPage\npopups -\ntext RewardFinalPage/Title \"Congratulations!\"", s[2]);
		Assert.Contains("button RewardFinalPage/ContinueButton Normal \"Continue\"", s[2]);
		Assert.Contains("[page] getGameInstance().invokeService(\"saveHighscore\", \"" + overall + "\")", s[2]);
		// The reset invite shows on the first return to the start page. After it is declined,
		// coming back to the start page shows no popup.
		Assert.Contains("StartPage\npopups InviteToResetPopup\n", s[3]);
		Assert.Contains("StartPage\npopups -\n", s[4]);
		Assert.Contains("\ngameCompleted=1\n", saved);
		Assert.Contains("\ninvitedToReset=1\n", saved);
	}
}
