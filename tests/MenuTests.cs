/*
 * Each test plays one run of the host with a fresh prefs file and looks for fragments of its
 * output, which combines standard output and standard error. A screen dump prints a page line,
 * then a popups line, then one line per button or text with its path, state and label. Tests cut
 * the output at the page markers to look at one dump at a time. Tests that need saved progress to
 * carry from one run to the next keep a single HostRunner, so both runs share its prefs file.
 */
using Xunit;

/// <summary>
/// The menu steps, played as a user types them into the host; each asserts on what `screen`
/// prints and on the page and portal lines.
/// </summary>
public class MenuTests
{
	const string Ads = "[www] http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_";
	const string Gate1 = "click ChoosePage/EasyPanel/Gate1/gateBtn";

	/// <summary>
	/// Saved progress is given as space-separated key=value pairs. Disposing the runner deletes its
	/// prefs file once the run ends.
	/// </summary>
	static string Play(string commands, string prefs = null, string page = null)
	{
		using (HostRunner host = new HostRunner(prefs))
			return host.Run(commands, page);
	}

	[Fact]
	public void StartPageShowsItsTextsAndOpensThePortal()
	{
		string output = Play("screen; click StartPage/MoreGamesButton; click StartPage/NorronorButton; click StartPage/HighscoresButton; wait 1");
		Assert.Contains("page StartPage", output);
		Assert.Contains("button StartPage/PlayButton Normal \"Play\"", output);
		Assert.Contains("button StartPage/MoreGamesButton Normal \"More games\"", output);
		// The newline in the pattern means the ad request has to be the very next line after the
		// page call that opens the portal.
		Assert.Contains("[page] window.open('http://www.games-portal.example','_blank')\n" + Ads + "moregames_button", output);
		Assert.Contains("[page] window.open('http://www.games-portal.example','_blank')\n" + Ads + "norronorlogo_button", output);
		Assert.Contains("[page] getGameInstance().invokeService(\"showHighscores\")", output);
	}

	[Fact]
	public void LanguageComesFromThePageAndTheFlagSwitchesToEnglishAndBack()
	{
		string output = Play("screen; click StartPage/LanguageSelector/FlagButton; screen; click StartPage/LanguageSelector/FlagButton; screen",
			page: "http://portal.example/game?mc_lang=fr");
		// screens[0] is everything printed before the first dump, including the startup ad. Each
		// later piece holds one dump plus whatever the following clicks printed. So click_en_flag
		// falls in screens[1], after the French "Jouer" dump. The return ad falls in screens[2],
		// after the English "Play" dump. screens[3] shows French again.
		string[] screens = output.Split("page StartPage");
		Assert.Contains(Ads + "non_en", screens[0]);
		Assert.Contains("\"Jouer\"", screens[1]);
		Assert.Contains(Ads + "click_en_flag", screens[1]);
		Assert.Contains("\"Play\"", screens[2]);
		Assert.Contains(Ads + "return_to_original_language", screens[2]);
		Assert.Contains("\"Jouer\"", screens[3]);

		// With no page address the game runs in English only. It sends en_version_only and shows
		// no flag button.
		string english = Play("screen");
		Assert.Contains(Ads + "en_version_only", english);
		Assert.DoesNotContain("FlagButton", english);
	}

	[Fact]
	public void IntroPlaysToItsEndOrIsSkippedThenChoosePageAndIsShownOnce()
	{
		// wait 12 lets the intro run to its end. Cutting at the last "\npopups" leaves output that
		// ends with the page line of the final dump, so EndsWith checks which page that dump
		// showed.
		string ended = Play("press Space; screen; wait 12; screen");
		Assert.Contains("page IntroPage", ended);
		Assert.Contains("text IntroPage/CenterAnchor/descr0_1/txt \"Deep under the ground lies a world of tubes.\"", ended);
		Assert.EndsWith("page ChoosePage", ended.Substring(0, ended.LastIndexOf("\npopups")));

		// One runner is used for both runs, so the introShowed=1 saved by the first run makes the
		// second run go straight to ChoosePage.
		using (HostRunner host = new HostRunner())
		{
			Assert.Contains("page ChoosePage", host.Run("click StartPage/PlayButton; click IntroPage/SkipButton; screen"));
			Assert.Contains("introShowed=1", host.Prefs);
			string again = host.Run("click StartPage/PlayButton; screen");
			Assert.DoesNotContain("IntroPage", again);
			Assert.Contains("page ChoosePage", again);
		}
	}

	[Fact]
	public void ChoosePageShowsRegionsLocksGatesAndTrips()
	{
		// Splitting on "page ChoosePage" puts the Easy region dump in screens[1] and the dump
		// after MediumButton in screens[2]. levelsTank0=3 shows as 3/5 on Gate 1, Gate 2 stays
		// Disabled, and Diamonds shows 4. In Medium, the Gate 1 buttons are gone and Gate 7 reads
		// 0/6.
		string output = Play("click StartPage/PlayButton; screen; click ChoosePage/MediumButton; screen",
			"introShowed=1 mediumUnlocked=1 levelsUnlocked6=1 levelsTank0=3 diamonds=4");
		string[] screens = output.Split("page ChoosePage");
		Assert.Contains("button ChoosePage/EasyPanel/Gate1/gateBtn Normal \"Gate 1    3/5\"", screens[1]);
		Assert.Contains("button ChoosePage/EasyPanel/Gate2/gateBtn Disabled \"Gate 2\"", screens[1]);
		Assert.Contains("text ChoosePage/Tank \"3\"", screens[1]);
		Assert.Contains("text ChoosePage/TankTotal \"108\"", screens[1]);
		Assert.Contains("text ChoosePage/Diamonds \"4\"", screens[1]);
		Assert.Contains("button ChoosePage/MediumButton Normal \"Frozen Lands\"", screens[1]);
		Assert.Contains("text ChoosePage/HardPanel/Locked/Unlock/txt \"Complete the Frozen Lands to open the Volcanic Lands\"", screens[1]);
		Assert.DoesNotContain("HardButton", screens[1]);
		Assert.Contains("button ChoosePage/MediumPanel/Gate7/gateBtn Normal \"Gate 7    0/6\"", screens[2]);
		Assert.Contains("button ChoosePage/EasyButton Normal \"Lands\"", screens[2]);
		Assert.DoesNotContain("Gate1/", screens[2]);
	}

	[Fact]
	public void GateStartsLoadingTheLevel()
	{
		// Choosing a gate leads straight to the loading page, which still shows 0%.
		string output = Play("click StartPage/PlayButton; " + Gate1 + "; screen", "introShowed=1");
		Assert.Contains("page LoadingPage", output);
		Assert.Contains("text LoadingPage/Title \"Loading...\"", output);
		Assert.Contains("text LoadingPage/Text1 \"Use the LEFT and RIGHT arrow keys to drive around the tube.\"", output);
		Assert.Contains("text LoadingPage/Perc \"0%\"", output);
	}

	[Fact]
	public void ChoosePageHomeBoostAndLogo()
	{
		// The logo click must open the publisher's site and send the logo ad. Back returns from
		// BoostPage to ChoosePage, and Home goes to StartPage, which has to be the last dump.
		string output = Play("click StartPage/PlayButton; click ChoosePage/NorronorButton; click ChoosePage/BoostButton; screen; click BoostPage/BackButton; click ChoosePage/HomeButton; screen",
			"introShowed=1");
		Assert.Contains("[page] window.open('http://www.publisher.example','_blank')\n" + Ads + "norronorlogo_button", output);
		Assert.Contains("page BoostPage", output);
		Assert.EndsWith("page StartPage", output.Substring(0, output.LastIndexOf("\npopups")));
	}

	[Fact]
	public void BoostUpgradeCostsDiamondsAndIsSaved()
	{
		using (HostRunner host = new HostRunner("introShowed=1 diamonds=10"))
		{
			// Trace: 10 diamonds minus an upgrade costing 3 leaves 7. The boost goes to Level 1,
			// its duration goes from 5'' to 8'', and the next upgrade costs 6. Both diamonds=7 and
			// carLevel0=1 have to reach the prefs file.
			string output = host.Run("click StartPage/PlayButton; click ChoosePage/BoostButton; screen; click BoostPage/FirstState/Boost1/UpgradeButton; screen");
			string[] screens = output.Split("page BoostPage");
			Assert.Contains("button BoostPage/FirstState/Boost1/UpgradeButton Normal \"3\"", screens[1]);
			Assert.Contains("text BoostPage/FirstState/Boost1/DescrValue \"5''\"", screens[1]);
			Assert.Contains("text BoostPage/Diamonds \"7\"", screens[2]);
			Assert.Contains("text BoostPage/FirstState/Boost1/Level \"Level 1\"", screens[2]);
			Assert.Contains("text BoostPage/FirstState/Boost1/DescrValue \"8''\"", screens[2]);
			Assert.Contains("button BoostPage/FirstState/Boost1/UpgradeButton Normal \"6\"", screens[2]);
			Assert.Contains("diamonds=7", host.Prefs);
			Assert.Contains("carLevel0=1", host.Prefs);
		}
	}

	[Fact]
	public void BoostWithoutDiamondsAndInfoShowPopups()
	{
		// With no diamonds saved, the upgrade opens the negative feedback popup. The info button
		// opens InfoPopup titled Shield. "popups -" means that no popup is open after closing it.
		string output = Play("click StartPage/PlayButton; click ChoosePage/BoostButton; click BoostPage/FirstState/Boost1/UpgradeButton; screen; click FeedbackNegativePopup/CloseButton; click BoostPage/FirstState/Boost1/InfoButton; screen; click InfoPopup/CloseButton; screen",
			"introShowed=1");
		string[] screens = output.Split("page BoostPage");
		Assert.Contains("popups FeedbackNegativePopup", screens[1]);
		Assert.Contains("text FeedbackNegativePopup/Text \"Not enough diamonds", screens[1]);
		Assert.Contains("popups InfoPopup", screens[2]);
		Assert.Contains("text InfoPopup/Title \"Shield\"", screens[2]);
		Assert.Contains("popups -", screens[3]);
	}

	[Fact]
	public void HelpReturnsToThePageItCameFrom()
	{
		// Help is opened once from StartPage and once from BoostPage. Resume has to go back to the
		// page that opened it, so the last dump is BoostPage.
		string output = Play("click StartPage/HelpButton; screen; click HelpPage/ResumeButton; click StartPage/PlayButton; click ChoosePage/BoostButton; click BoostPage/HelpButton; click HelpPage/ResumeButton; screen",
			"introShowed=1");
		Assert.Contains("text HelpPage/Title \"How to play\"", output);
		Assert.Contains("text HelpPage/Text4 \"Spend diamonds in the garage to make your powers last longer.\"", output);
		Assert.EndsWith("page BoostPage", output.Substring(0, output.LastIndexOf("\npopups")));
	}

	[Fact]
	public void SoundToggleHoldsOnEveryPage()
	{
		// Splitting on "\npage " makes screens[1] the HelpPage dump and screens[2] the StartPage
		// dump. Only one of the two sound buttons is shown at a time. The choice made on StartPage
		// carries over to HelpPage, and the one made on HelpPage carries back.
		string output = Play("click StartPage/SoundOnButton; click StartPage/HelpButton; screen; click HelpPage/SoundOffButton; click HelpPage/ResumeButton; screen");
		string[] screens = output.Split("\npage ");
		Assert.Contains("button HelpPage/SoundOffButton", screens[1]);
		Assert.DoesNotContain("SoundOnButton", screens[1]);
		Assert.Contains("button StartPage/SoundOnButton", screens[2]);
		Assert.DoesNotContain("SoundOffButton", screens[2]);
	}

	[Fact]
	public void ResetProgressAsksFirst()
	{
		using (HostRunner host = new HostRunner("introShowed=1 diamonds=9"))
		{
			// quit ends the first run after No, and diamonds=9 is still saved. In the second run,
			// Yes erases progress: diamonds becomes 0, and Play shows the intro again.
			string output = host.Run("click StartPage/ResetDataButton; screen; click ConfirmResetPopup/NoButton; quit");
			Assert.Contains("text ConfirmResetPopup/Label \"Erase all your progress?\"", output);
			Assert.Contains("diamonds=9", host.Prefs);
			output = host.Run("click StartPage/ResetDataButton; click ConfirmResetPopup/YesButton; click StartPage/PlayButton; screen");
			Assert.Contains("page IntroPage", output);
			Assert.Contains("diamonds=0", host.Prefs);
		}
	}

	[Fact]
	public void CompletedGameInvitesToResetOnce()
	{
		using (HostRunner host = new HostRunner("introShowed=1 gameCompleted=1"))
		{
			// The popup shows in the first run. Because the runner is shared, the second run reads
			// the same prefs, and "popups -" shows the invitation is not offered again.
			Assert.Contains("popups InviteToResetPopup", host.Run("screen; click InviteToResetPopup/NoButton"));
			Assert.Contains("popups -", host.Run("screen"));
		}
	}
}
