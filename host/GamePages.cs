/*
 * Builds the race and after-race pages as inactive children of root, each with its page script and
 * the child objects that script's fields point to, all through Kit calls. Build runs the five page
 * builders in turn, and only IngamePage uses prefabs, where it puts the gate marker and the four
 * flyers. Buttons send their release handlers by name to the page's own object. Animations get
 * blank clips of a set length and wrap mode, with timed events where a cutscene needs them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The pages of and after a race: IngamePage (with its flyer prefabs), RewardPage,
	/// RewardFinalPage, GameCompletedPage, ExtractionCompletedPage.
	/// </summary>
	public static class GamePages
	{
		public static void Build(GameObject root, GameObject prefabs)
		{
			// Kit.Go reuses a child that already has a page's name, so calling Build a second time
			// on the same root adds each page's components to the same objects again.
			IngamePage(root, prefabs);
			RewardPage(root);
			RewardFinalPage(root);
			GameCompletedPage(root);
			ExtractionCompletedPage(root);
		}

		static void IngamePage(GameObject root, GameObject prefabs)
		{
			// Kit.Page leaves the page inactive, so every child below is built under an inactive
			// object.
			UIIngamePage page = Kit.Page<UIIngamePage>(root, "IngamePage");
			GameObject go = page.gameObject;
			// The handler name is sent to go itself, the object that carries UIIngamePage.
			page.pauseButton = Kit.Btn(go, "PauseButton", go, "Signal_OnPauseRelease");
			page.playButton = Kit.Btn(go, "PlayButton", go, "Signal_OnPlayRelease");
			// SoundButtons returns the on button and then the off button, which the two indexes
			// below rely on.
			UIButton[] sound = Kit.SoundButtons(go);
			page.SoundOnButton = sound[0];
			page.SoundOffButton = sound[1];

			page.levelTxt = Kit.Text(go, "Level");
			page.scoreLabel = Kit.Text(go, "ScoreLabel");
			page.scoreTxt = Kit.Text(go, "Score");
			page.bestScoreLabel = Kit.Text(go, "BestScoreLabel");
			page.bestScoreTxt = Kit.Text(go, "BestScore");
			page.diamondsTxt = Kit.Text(go, "Diamonds");
			page.turboGo = Kit.Go(go, "Turbo");
			// Paths are looked up relative to their parent, so this makes Turbo/txt; the Danger
			// and Inversion texts are made the same way.
			page.turboTxt = Kit.Text(page.turboGo, "txt");
			page.speedFxGo = Kit.Go(go, "SpeedFx");
			Kit.Sprite(page.speedFxGo, "streaks_left");
			Kit.Sprite(page.speedFxGo, "streaks_right");
			page.dangerGo = Kit.Go(go, "Danger");
			page.dangerTxt = Kit.Text(page.dangerGo, "txt");
			page.inversionGo = Kit.Go(go, "Inversion");
			page.inversionTxt1 = Kit.Text(page.inversionGo, "txt1");
			page.inversionTxt2 = Kit.Text(page.inversionGo, "txt2");

			// The track map: the player's marker runs from start to end; gate markers are prefabs.
			GameObject map = Kit.Go(go, "Map");
			page.startTrackPosGo = Kit.Go(map, "start");
			page.endTrackPosGo = Kit.Go(map, "end");
			// Only the end is moved, 4 units along the map's local x, while start keeps the
			// position Kit.Go gives it, so the marker's run is the span between the two.
			page.endTrackPosGo.transform.localPosition = new Vector3(4f, 0f, 0f);
			page.playerCheck = Kit.Sprite(map, "player").gameObject;
			// Order 2 draws the player marker over sprites left at the default order 0, such as
			// the PortalCheck gate markers.
			page.playerCheck.GetComponent<SpriteRenderer>().sortingOrder = 2;
			// This is made under prefabs, not under the page, so the gate marker stays out of the
			// page's own hierarchy.
			page.portalCheckPrefab = Kit.Sprite(prefabs, "PortalCheck").gameObject;
			// These are five blank sprites that are read only by name, and their order is the
			// order of this array.
			page.checksSprites = new Sprite[] {
				Kit.SpriteAsset("light_yel"), Kit.SpriteAsset("light_blue"), Kit.SpriteAsset("light_red"),
				Kit.SpriteAsset("light_green"), Kit.SpriteAsset("light_white")
			};

			page.boostBar = BoostBar(go);
			page.LevelCompletedFlyerPrefab = Flyer(prefabs, "LevelCompletedFlyer");
			page.ReadyGoFlyerPrefab = Flyer(prefabs, "ReadyGoFlyer");
			page.ChainLostFlyerPrefab = Flyer(prefabs, "ChainLostFlyer");
			page.CoinFlyerPrefab = Flyer(prefabs, "CoinFlyer");
			page.flyersList = new List<GameObject>();
		}

		/// <summary>
		/// The boost power bar: its background sets the full height; one icon per car colour.
		/// </summary>
		static UIBoostBar BoostBar(GameObject page)
		{
			UIBoostBar bar = Kit.Add<UIBoostBar>(page, "BoostBar");
			GameObject go = bar.gameObject;
			bar.bg = Kit.Add<UINineSlice>(go, "bg");
			bar.bg.height = 2f;
			bar.bar = Kit.Add<UINineSlice>(go, "bar");
			bar.glow = Kit.Sprite(go, "glow").transform;
			bar.boostIconYellow = Kit.Sprite(go, "icon_yellow").gameObject;
			bar.boostIconBlue = Kit.Sprite(go, "icon_blue").gameObject;
			bar.boostIconRed = Kit.Sprite(go, "icon_red").gameObject;
			bar.boostIconGreen = Kit.Sprite(go, "icon_green").gameObject;
			return bar;
		}

		/// <summary>
		/// A flyer prefab: an animated message whose text is the child "tf".
		/// </summary>
		static GameObject Flyer(GameObject prefabs, string name)
		{
			GameObject flyer = Kit.Go(prefabs, name);
			// The flyer's clip lasts 1 second and plays once; its text child is made but not kept
			// in any field.
			Kit.Anim(flyer, "flyerAnim", 1f, WrapMode.Once);
			Kit.Text(flyer, "tf");
			return flyer;
		}

		static void RewardPage(GameObject root)
		{
			UIRewardPage page = Kit.Page<UIRewardPage>(root, "RewardPage");
			GameObject go = page.gameObject;
			// Both reward clips go on the single Animation of this child, which the first Anim
			// call creates, and ClampForever holds each clip at its end.
			GameObject anim = Kit.Go(go, "root");
			Kit.Anim(anim, "rewardAnimPositive", 2f, WrapMode.ClampForever);
			Kit.Anim(anim, "rewardAnimNegative", 2f, WrapMode.ClampForever);
			anim.AddComponent<UIRewardPageSounds>();

			page.titleLabelTxt = Kit.Text(go, "Title");
			page.rewardPositiveGo = Kit.Sprite(go, "Positive").gameObject;
			page.rewardNegativeGo = Kit.Sprite(go, "Negative").gameObject;
			page.feedbackNegTxt = Kit.Text(page.rewardNegativeGo, "txt");
			page.scoreLabelTxt = Kit.Text(go, "ScoreLabel");
			page.scoreTxt = Kit.Text(go, "Score");
			page.bestScoreLabelTxt = Kit.Text(go, "BestScoreLabel");
			page.bestScoreTxt = Kit.Text(go, "BestScore");
			page.newRecordGO = Kit.Go(go, "NewRecord");
			// The label under NewRecord is made but not stored.
			Kit.Text(page.newRecordGO, "txt");
			page.overallScoreLabelTxt = Kit.Text(go, "OverallScoreLabel");
			page.overallScoreTxt = Kit.Text(go, "OverallScore");
			page.tankTxt = Kit.Text(go, "Tank");
			page.tankTotTxt = Kit.Text(go, "TankTotal");
			page.tankGlow = Kit.Sprite(go, "TankGlow");
			page.tankTotGlow = Kit.Sprite(go, "TankTotalGlow");
			page.diamondsTxt = Kit.Text(go, "Diamonds");
			page.IconGoodGo = Kit.Sprite(go, "icon_good").gameObject;
			page.IconBadGo = Kit.Sprite(go, "icon_bad").gameObject;
			// These are green for good and violet for bad, as RGB values from 0 to 1.
			page.GoodColor = new Color(0.3f, 1f, 0.4f);
			page.BadColor = new Color(0.7f, 0.3f, 1f);
			// Worlds returns easy, medium and hard in that order.
			GameObject[] worlds = Kit.Worlds(go);
			page.worldEasy = worlds[0];
			page.worldMedium = worlds[1];
			page.worldHard = worlds[2];

			// The true argument gives each of these buttons a txt label child.
			page.submitBtn = Kit.Btn(go, "SubmitButton", go, "Signal_OnSubmitButtonRelease", true);
			page.restartBtn = Kit.Btn(go, "RestartButton", go, "Signal_OnRestartButtonRelease", true);
			page.continueBtn = Kit.Btn(go, "ContinueButton", go, "Signal_OnContinueButtonRelease", true);
			page.tryAgainBtn = Kit.Btn(go, "TryAgainButton", go, "Signal_OnTryAgainButtonRelease", true);
			page.backToHangarBtn = Kit.Btn(go, "BackToHangarButton", go, "Signal_OnBackToHangarButtonRelease", true);
			UIButton[] sound = Kit.SoundButtons(go);
			page.SoundOnButton = sound[0];
			page.SoundOffButton = sound[1];

			page.navBarGo = Kit.Go(go, "NavBar");
			// Nav bar buttons are children of NavBar, but they send their handlers to the page
			// object go.
			Kit.Btn(page.navBarGo, "HelpButton", go, "Signal_OnHelpRelease");
			Kit.Btn(page.navBarGo, "HomeButton", go, "Signal_OnHomeButtonRelease");
			UIButton boost = Kit.Btn(page.navBarGo, "BoostButton", go, "Signal_OnBoostRelease");
			// The glow child of the boost button loops a 1 second clip.
			page.boostButtonAnim = Kit.Anim(Kit.Go(boost.gameObject, "glow"), "boostButtonAnim", 1f, WrapMode.Loop);
			Kit.Btn(page.navBarGo, "NorronorButton", go, "Signal_OnNorronorButtonRelease");
		}

		static void RewardFinalPage(GameObject root)
		{
			UIFinalRewardPage page = Kit.Page<UIFinalRewardPage>(root, "RewardFinalPage");
			GameObject go = page.gameObject;
			// The root clip is not kept, and only the earth Animation is stored on the page.
			Kit.Anim(Kit.Go(go, "root"), "rewardFinalAnim", 2f, WrapMode.ClampForever);
			page.earthAnim = Kit.Anim(Kit.Go(go, "earth"), "earthAnim", 2f, WrapMode.ClampForever);
			page.titleLabelTxt = Kit.Text(go, "Title");
			page.overallScoreLabelTxt = Kit.Text(go, "OverallScoreLabel");
			page.overallScoreTxt = Kit.Text(go, "OverallScore");
			page.diamondsTxt = Kit.Text(go, "Diamonds");
			page.submitBtn = Kit.Btn(go, "SubmitButton", go, "Signal_OnSubmitButtonRelease", true);
			page.continueBtn = Kit.Btn(go, "ContinueButton", go, "Signal_OnContinueButtonRelease", true);
			// These four buttons sit directly on the page, unlike the reward page's nav bar, and
			// none of them is stored.
			Kit.Btn(go, "HelpButton", go, "Signal_OnHelpRelease");
			Kit.Btn(go, "HomeButton", go, "Signal_OnHomeButtonRelease");
			Kit.Btn(go, "BoostButton", go, "Signal_OnBoostRelease");
			Kit.Btn(go, "NorronorButton", go, "Signal_OnNorronorButtonRelease");
			UIButton[] sound = Kit.SoundButtons(go);
			page.SoundOnButton = sound[0];
			page.SoundOffButton = sound[1];
		}

		/// <summary>
		/// The ending cutscene: its clip (played at 0.085 speed) fades in the final images.
		/// </summary>
		static void GameCompletedPage(GameObject root)
		{
			UIGameCompletedPage page = Kit.Page<UIGameCompletedPage>(root, "GameCompletedPage");
			GameObject go = page.gameObject;
			// Kit.Anim splits this event string on colons, so IntroStepAnim is called with
			// argument 1 at 0.3 s into the 1 second clip.
			Kit.Anim(go, "gameCompletedAnim", 1f, WrapMode.ClampForever, "0.3:IntroStepAnim:1");
			page.skipBtn = Kit.Btn(go, "SkipButton", go, "Signal_OnSkipRelease", true);
			// The first path makes CenterAnchor and the later paths reuse it, so both images share
			// one parent.
			Kit.Fader(go, "CenterAnchor/PelbeDor_final_01_1");
			Kit.Fader(go, "CenterAnchor/PelbeDor_final_01_2");
			Kit.Text(go, "CenterAnchor/descr01/txt");
		}

		/// <summary>
		/// The extraction story: its clip (played at 0.085 speed) fades in two steps of images.
		/// </summary>
		static void ExtractionCompletedPage(GameObject root)
		{
			UIExtractionCompletedPage page = Kit.Page<UIExtractionCompletedPage>(root, "ExtractionCompletedPage");
			GameObject go = page.gameObject;
			// There are two steps here: IntroStepAnim with 1 at 0.3 s, and with 2 at 0.6 s.
			Kit.Anim(go, "extractionCompletedAnim", 1f, WrapMode.ClampForever, "0.3:IntroStepAnim:1", "0.6:IntroStepAnim:2");
			page.skipBtn = Kit.Btn(go, "SkipButton", go, "Signal_OnSkipRelease", true);
			Kit.Fader(go, "CenterAnchor/PelbeDor_end_01_1");
			Kit.Fader(go, "CenterAnchor/PelbeDor_end_01_2");
			Kit.Fader(go, "CenterAnchor/PelbeDor_end_02");
			// i runs from 1 to 4, which gives descr01/txt through descr04/txt.
			for (int i = 1; i <= 4; i++)
				Kit.Text(go, "CenterAnchor/descr0" + i + "/txt");
		}
	}
}
