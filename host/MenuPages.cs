/*
 * Builds the six menu pages under one UI root and fills in each page script's fields with the
 * objects it reads: texts, sprites, faders, buttons and clips. Every page builder follows the same
 * steps. It creates the page object, takes that object as the parent of its parts and as the
 * target its buttons signal, and then sets the script's fields from what the Kit helpers return.
 * The choose page and the boost page are assembled from smaller builders: panels, gates, boost
 * rows and dot bars. These return their components so the page can keep references to them.
 */
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The menu pages: StartPage, IntroPage, ChoosePage, BoostPage, HelpPage, LoadingPage. Each
	/// holds what its script reads: serialized fields, FindChild paths, clips, button targets.
	/// </summary>
	public static class MenuPages
	{
		/// <summary>
		/// The six builders share nothing but root, and each leaves its page as a child of it; a
		/// new page is added by writing one more builder and calling it here.
		/// </summary>
		public static void Build(GameObject root)
		{
			StartPage(root);
			IntroPage(root);
			ChoosePage(root);
			BoostPage(root);
			HelpPage(root);
			LoadingPage(root);
		}

		static void StartPage(GameObject root)
		{
			// Each button below names this page object as its target along with a Signal_ handler
			// name, so the handlers are looked up on the page object rather than on the button.
			UIStartPage page = Kit.Page<UIStartPage>(root, "StartPage");
			GameObject go = page.gameObject;
			page.playButton = Kit.Btn(go, "PlayButton", go, "Signal_OnPlayRelease", true);
			page.moreGamesButton = Kit.Btn(go, "MoreGamesButton", go, "Signal_OnMoreGamesButtonRelease", true);
			page.highscoresButton = Kit.Btn(go, "HighscoresButton", go, "Signal_OnHighscoresButtonRelease");
			page.helpButton = Kit.Btn(go, "HelpButton", go, "Signal_OnHelpRelease");
			page.ResetDataButton = Kit.Btn(go, "ResetDataButton", go, "Signal_OnResetDataRelease");
			// The returned button is not stored; the page only needs its handler to be bound.
			Kit.Btn(go, "NorronorButton", go, "Signal_OnNorronorButtonRelease");
			// SoundButtons returns the on button at index 0 and the off button at index 1, the
			// same order every page reads.
			UIButton[] sound = Kit.SoundButtons(go);
			page.SoundOnButton = sound[0];
			page.SoundOffButton = sound[1];

			// The flag switches between English and the page's language; FlagStates holds one
			// sprite per language, named by its two-letter id.
			page.languageSelector = Kit.Add<UILanguageSelector>(go, "LanguageSelector");
			page.languageSelector.SelectorType = UILanguageSelector.Type.SWITCH;
			GameObject selector = page.languageSelector.gameObject;
			Kit.Btn(selector, "FlagButton", selector, "OnFlagClick");
			// Scenes.Languages reads the language ids from the embedded localization.xml, so a
			// language added there gets its flag sprite path here with no change to this code.
			foreach (string lang in Scenes.Languages())
				Kit.Sprite(selector, "FlagButton/FlagStates/" + lang);
		}

		/// <summary>
		/// Each entry becomes a fader at CenterAnchor/PelbeDor_intro_&lt;entry&gt;; the order only
		/// sets the order of creation.
		/// </summary>
		static readonly string[] IntroImages = {
			"00_1", "00_2", "01_1", "01_2", "02_1", "02_2", "03_1", "03_2", "04_1", "04_2", "04_3", "05_1", "05_2"
		};

		/// <summary>
		/// Each entry becomes a bubble object CenterAnchor/descr&lt;entry&gt;, with a txt text, a
		/// tut_bt fader and a UIIntroBubble script.
		/// </summary>
		static readonly string[] IntroBubbles = {
			"0_1", "0_2", "0_3", "0_4", "1_1", "2_1", "3_1", "4_1", "4_2", "4_3", "5_1", "5_2"
		};

		/// <summary>
		/// The story slideshow: one clip (played at 0.085 speed) whose events step the images.
		/// </summary>
		static void IntroPage(GameObject root)
		{
			UIIntroPage page = Kit.Page<UIIntroPage>(root, "IntroPage");
			GameObject go = page.gameObject;
			// Each event string has the form time:handler:argument, and all eight call
			// IntroStepAnim at rising times, from 0.02 with 0_1 to 0.86 with 5; ClampForever keeps
			// the clip on its last frame once it has ended.
			Kit.Anim(go, "introAnim", 1f, WrapMode.ClampForever,
				"0.02:IntroStepAnim:0_1", "0.1:IntroStepAnim:0_2", "0.22:IntroStepAnim:1", "0.36:IntroStepAnim:2",
				"0.5:IntroStepAnim:3", "0.64:IntroStepAnim:4_1", "0.74:IntroStepAnim:4_2", "0.86:IntroStepAnim:5");
			page.skipBtn = Kit.Btn(go, "SkipButton", go, "Signal_OnSkipRelease", true);
			foreach (string image in IntroImages)
				Kit.Fader(go, "CenterAnchor/PelbeDor_intro_" + image);
			foreach (string bubble in IntroBubbles)
			{
				GameObject descr = Kit.Go(go, "CenterAnchor/descr" + bubble);
				Kit.Text(descr, "txt");
				Kit.Fader(descr, "tut_bt");
				descr.AddComponent<UIIntroBubble>();
			}
		}

		static void ChoosePage(GameObject root)
		{
			UIChoosePage page = Kit.Page<UIChoosePage>(root, "ChoosePage");
			GameObject go = page.gameObject;
			page.titleTxt = Kit.Text(go, "Title");
			page.diamondsTxt = Kit.Text(go, "Diamonds");
			page.scoreLabelTxt = Kit.Text(go, "ScoreLabel");
			page.scoreTxt = Kit.Text(go, "Score");
			page.tankTxt = Kit.Text(go, "Tank");
			page.tankTotTxt = Kit.Text(go, "TankTotal");
			page.tankGlow = Kit.Sprite(go, "TankGlow");
			page.tankTotGlow = Kit.Sprite(go, "TankTotalGlow");
			page.IconGoodGo = Kit.Sprite(go, "icon_good").gameObject;
			page.IconBadGo = Kit.Sprite(go, "icon_bad").gameObject;
			// GoodColor is a light green and BadColor a violet, both fully opaque.
			page.GoodColor = new Color(0.3f, 1f, 0.4f);
			page.BadColor = new Color(0.7f, 0.3f, 1f);
			// These three sprites are not kept in fields; only their paths under CenterAnchor
			// matter.
			foreach (string core in new string[] { "core_black", "core_good", "core_bad" })
				Kit.Sprite(go, "CenterAnchor/" + core);

			page.easyPanel = Panel(go, "EasyPanel");
			page.mediumPanel = Panel(go, "MediumPanel");
			page.hardPanel = Panel(go, "HardPanel");
			page.easySelectBtn = Kit.Btn(go, "EasyButton", go, "Signal_OnSelectEasyPanel", true);
			page.mediumSelectBtn = Kit.Btn(go, "MediumButton", go, "Signal_OnSelectMediumPanel", true);
			page.hardSelectBtn = Kit.Btn(go, "HardButton", go, "Signal_OnSelectHardPanel", true);

			// A locked region shows its lock and the text telling how to open it.
			page.mediumLockedGo = Kit.Sprite(page.mediumPanel.gameObject, "Locked").gameObject;
			// Only the medium and hard panels get a Locked sprite; the easy panel has no lock.
			page.unlockMediumGo = Kit.Go(page.mediumLockedGo, "Unlock");
			page.unlockMediumTxt = Kit.Text(page.unlockMediumGo, "txt");
			page.hardLockedGo = Kit.Sprite(page.hardPanel.gameObject, "Locked").gameObject;
			page.unlockHardGo = Kit.Go(page.hardLockedGo, "Unlock");
			page.unlockHardTxt = Kit.Text(page.unlockHardGo, "txt");

			// Eighteen gates, six per panel: indices 0 to 5 go to easy, 6 to 11 to medium and 12
			// to 17 to hard. Index 7, for example, is not below 6 but is below 12, so it lands in
			// the medium panel as Gate8.
			page.gateBtns = new UIGateBtn[18];
			for (int i = 0; i < 18; i++)
				page.gateBtns[i] = Gate(i < 6 ? page.easyPanel : i < 12 ? page.mediumPanel : page.hardPanel, i);
			page.gateGlow = Kit.Sprite(go, "gateGlow").gameObject;

			UIButton boost = Kit.Btn(go, "BoostButton", go, "Signal_OnBoostRelease");
			// The looping glow clip sits on the glow child of the boost button, and the page keeps
			// it so it can start or stop it.
			page.boostButtonAnim = Kit.Anim(Kit.Go(boost.gameObject, "glow"), "boostButtonAnim", 1f, WrapMode.Loop);
			Kit.Btn(go, "HomeButton", go, "Signal_OnHomeButtonRelease");
			Kit.Btn(go, "HelpButton", go, "Signal_OnHelpRelease");
			Kit.Btn(go, "NorronorButton", go, "Signal_OnNorronorButtonRelease");
			UIButton[] sound = Kit.SoundButtons(go);
			page.SoundOnButton = sound[0];
			page.SoundOffButton = sound[1];
		}

		/// <summary>
		/// Every difficulty panel has the same frame: a nine-sliced side background and a circles
		/// sprite. Its gates are added afterwards by Gate.
		/// </summary>
		static UIGatePanel Panel(GameObject page, string name)
		{
			UIGatePanel panel = Kit.Add<UIGatePanel>(page, name);
			Kit.Add<UINineSlice>(panel.gameObject, "boost_side_bg");
			Kit.Sprite(panel.gameObject, "circles_side");
			return panel;
		}

		/// <summary>
		/// Each suffix gives three faders per gate: the button's bt_gate_&lt;s&gt;, the arrow's
		/// gate_arr_&lt;s&gt; and the line's gate_line_&lt;s&gt;.
		/// </summary>
		static readonly string[] GateStates = { "dn", "up", "ov", "gh" };

		/// <summary>
		/// A level gate: its button (label, state sprites, icons) sends every event to the gate, whose
		/// arrow and line have the same four states; the hover arrow has the two arrow clips.
		/// </summary>
		static UIGateBtn Gate(UIGatePanel panel, int index)
		{
			// Gate names are numbered across all panels, not within each one, so the first gate of
			// the hard panel is Gate13.
			UIGateBtn gate = Kit.Add<UIGateBtn>(panel.gameObject, "Gate" + (index + 1));
			GameObject go = gate.gameObject;
			// The release handler is bound through Btn, and press, release outside, mouse over and
			// mouse out are then added as further targets on the same gate object.
			gate.gateBtn = Kit.Btn(go, "gateBtn", go, "Signal_OnRelease", true);
			gate.gateBtn.onPressEvent.AddTarget(go, "Signal_OnPressed");
			gate.gateBtn.onReleaseOutsideEvent.AddTarget(go, "Signal_OnReleaseOutside");
			gate.gateBtn.onMouseOverEvent.AddTarget(go, "Signal_OnMouseOver");
			gate.gateBtn.onMouseOutEvent.AddTarget(go, "Signal_OnMouseOut");
			GameObject btn = gate.gateBtn.gameObject;
			foreach (string state in GateStates)
			{
				// Only the button's state faders get a UINineSlice; the arrow and line faders do
				// not.
				Kit.Fader(btn, "bt_gate_" + state).gameObject.AddComponent<UINineSlice>();
				Kit.Fader(go, "arrow/gate_arr_" + state);
				Kit.Fader(go, "line/gate_line_" + state);
			}
			foreach (string icon in new string[] { "icon_good_caps_small", "icon_bad_caps_small", "icon_lock_mini" })
				Kit.Sprite(btn, icon);
			gate.arrowGo = Kit.Go(go, "arrow");
			gate.lineGo = Kit.Go(go, "line");
			// The two arrow clips go on the object at arrow/gate_arr_ov, the path the loop above
			// gave the over-state fader.
			GameObject arrowOv = Kit.Go(gate.arrowGo, "gate_arr_ov");
			Kit.Anim(arrowOv, "gateArrowAnim", 0.5f, WrapMode.Once);
			Kit.Anim(arrowOv, "gateArrowLoopAnim", 1f, WrapMode.Loop);
			// Label colours: white for dn, light yellow for up, white at half alpha for gh and at
			// 0.35 alpha for a locked ghost.
			gate.txtColorDn = Color.white;
			gate.txtColorUp = new Color(1f, 0.9f, 0.5f);
			gate.txtColorGh = new Color(1f, 1f, 1f, 0.5f);
			gate.txtColorLockedGhost = new Color(1f, 1f, 1f, 0.35f);
			return gate;
		}

		static void BoostPage(GameObject root)
		{
			UIBoostsPage page = Kit.Page<UIBoostsPage>(root, "BoostPage");
			GameObject go = page.gameObject;
			page.tfTitle = Kit.Text(go, "Title");
			page.diamondsTxt = Kit.Text(go, "Diamonds");

			// First state: the four boost rows and the black car still locked at the centre; second
			// state: the black car's row, which takes their place at the end of its unlock animation.
			page.FirstStateObj = Kit.Go(go, "FirstState");
			page.BlackCarObj = Kit.Go(page.FirstStateObj, "BlackCar");
			page.blackCar = Kit.Fader(page.BlackCarObj, "car").transform;
			page.tfLockedBlackCarDescr = Kit.FadingText(page.BlackCarObj, "descr");
			page.SecondStateObj = Kit.Go(go, "SecondState");
			Kit.Fader(page.SecondStateObj, "CenterAnchor/TextBG/bg");

			// The four rows get car indices 0 to 3 under FirstState, and the black car row gets
			// index 4 under SecondState.
			page.boost1 = Boost(page.FirstStateObj, page, 0);
			page.boost2 = Boost(page.FirstStateObj, page, 1);
			page.boost3 = Boost(page.FirstStateObj, page, 2);
			page.boost4 = Boost(page.FirstStateObj, page, 3);
			page.blackCarBoost = BlackBoost(page.SecondStateObj, page);

			Kit.Btn(go, "BackButton", go, "Signal_OnBtBackRelease");
			Kit.Btn(go, "HelpButton", go, "Signal_OnBtHelpRelease");
			Kit.Btn(go, "NorronorButton", go, "Signal_OnNorronorButtonRelease");
			UIButton[] sound = Kit.SoundButtons(go);
			page.SoundOnButton = sound[0];
			page.SoundOffButton = sound[1];
		}

		/// <summary>
		/// One car's boost row: name, duration, level texts, the level dots, icons, and the upgrade
		/// (labelled with its cost) and info buttons, both handled by the row.
		/// </summary>
		static UIBoostsObject Boost(GameObject page, UIBoostsPage boostPage, int carIdx)
		{
			// Rows are named Boost1 to Boost4 from carIdx + 1, and each keeps its index and a
			// reference back to the page.
			UIBoostsObject boost = Kit.Add<UIBoostsObject>(page, "Boost" + (carIdx + 1));
			GameObject go = boost.gameObject;
			boost.carIdx = carIdx;
			boost.boostPage = boostPage;
			boost.tfBoostName = Kit.Text(go, "Name");
			boost.tfBoostDescr = Kit.Text(go, "Descr");
			boost.tfLockDescr = Kit.Text(go, "LockDescr");
			boost.tfBoostDescrValue = Kit.Text(go, "DescrValue");
			boost.tfBoostUpgradePrice = Kit.Text(go, "UpgradePrice");
			boost.tfBoostLevel = Kit.Text(go, "Level");
			boost.car = Kit.Go(go, "Car");
			Kit.Sprite(boost.car, "CarIcon");
			Kit.Sprite(boost.car, "lineBG");
			// Each row's dot bar is a child named Bar of that row.
			boost.boostBar = Dots(go);
			boost.finalIcon = Kit.Go(go, "FinalIcon").transform;
			boost.boostIcon = Kit.Fader(go, "BoostIcon").gameObject;
			boost.btUpgradeBoost = Kit.Btn(go, "UpgradeButton", go, "Signal_OnBtUpgradeRelease", true);
			boost.btBoostInfo = Kit.Btn(go, "InfoButton", go, "Signal_OnBtBoostInfoRelease");
			return boost;
		}

		/// <summary>
		/// Compared with Boost, this row has no lock text and no car icon, but it does have Icons,
		/// a CarLine sprite and a start icon.
		/// </summary>
		static UIBlackBoostsObject BlackBoost(GameObject parent, UIBoostsPage boostPage)
		{
			UIBlackBoostsObject boost = Kit.Add<UIBlackBoostsObject>(parent, "BlackBoost");
			GameObject go = boost.gameObject;
			// The index is fixed at 4, so it follows the four ordinary rows.
			boost.carIdx = 4;
			boost.boostPage = boostPage;
			boost.tfBoostName = Kit.Text(go, "Name");
			boost.tfBoostDescr = Kit.Text(go, "Descr");
			boost.tfBoostDescrValue = Kit.Text(go, "DescrValue");
			boost.tfBoostUpgradePrice = Kit.Text(go, "UpgradePrice");
			boost.tfBoostLevel = Kit.Text(go, "Level");
			boost.boostBar = Dots(go);
			// StartIcon is created under the second-state parent, not under the row itself.
			boost.startIcon = Kit.Go(parent, "StartIcon").transform;
			boost.IconsParent = Kit.Go(go, "Icons");
			boost.boostIcon = Kit.Fader(go, "BoostIcon").gameObject;
			boost.carLine = Kit.Sprite(go, "CarLine").gameObject;
			boost.btUpgradeBoost = Kit.Btn(go, "UpgradeButton", go, "Signal_OnBtUpgradeRelease", true);
			boost.btBoostInfo = Kit.Btn(go, "InfoButton", go, "Signal_OnBtBoostInfoRelease");
			return boost;
		}

		/// <summary>
		/// Eight level dots, each with an On and an Off sprite.
		/// </summary>
		static UIDotsBar Dots(GameObject parent)
		{
			// The dots are named Dot1 to Dot8, each with an On and an Off sprite, and the
			// UIDotsBar script is added only once all sixteen sprites exist.
			GameObject bar = Kit.Go(parent, "Bar");
			for (int i = 1; i <= 8; i++)
			{
				Kit.Sprite(bar, "Dot" + i + "/On");
				Kit.Sprite(bar, "Dot" + i + "/Off");
			}
			return bar.AddComponent<UIDotsBar>();
		}

		static void HelpPage(GameObject root)
		{
			UIHelpPage page = Kit.Page<UIHelpPage>(root, "HelpPage");
			GameObject go = page.gameObject;
			page.tfTitle = Kit.Text(go, "Title");
			page.TextField1 = Kit.Text(go, "Text1");
			page.TextField2 = Kit.Text(go, "Text2");
			page.TextField2b = Kit.Text(go, "Text2b");
			page.TextField3 = Kit.Text(go, "Text3");
			page.TextField4 = Kit.Text(go, "Text4");
			// Worlds returns the easy, medium and hard world objects in that order.
			GameObject[] worlds = Kit.Worlds(go);
			page.worldEasy = worlds[0];
			page.worldMedium = worlds[1];
			page.worldHard = worlds[2];
			page.IconGoodGo = Kit.Sprite(go, "icon_good").gameObject;
			page.IconBadGo = Kit.Sprite(go, "icon_bad").gameObject;
			// The page script's close button is the child named ResumeButton.
			page.closeButton = Kit.Btn(go, "ResumeButton", go, "Signal_OnResumeButtonRelease");
			Kit.Btn(go, "NorronorButton", go, "Signal_OnNorronorButtonRelease");
			UIButton[] sound = Kit.SoundButtons(go);
			page.SoundOnButton = sound[0];
			page.SoundOffButton = sound[1];
		}

		static void LoadingPage(GameObject root)
		{
			// The loading page has no buttons; it shows the help texts, the world pictures and a
			// percentage while two circles turn in opposite directions.
			UILoadingPage page = Kit.Page<UILoadingPage>(root, "LoadingPage");
			GameObject go = page.gameObject;
			page.tfTitle = Kit.Text(go, "Title");
			page.TextField1 = Kit.Text(go, "Text1");
			page.TextField2 = Kit.Text(go, "Text2");
			page.TextField2b = Kit.Text(go, "Text2b");
			page.TextField3 = Kit.Text(go, "Text3");
			page.TextField4 = Kit.Text(go, "Text4");
			page.tfLoadingPerc = Kit.Text(go, "Perc");
			page.circleClockwise = Kit.Anim(Kit.Go(go, "circle_cw"), "circleClockwise", 1f, WrapMode.Loop);
			page.circleAnticlockwise = Kit.Anim(Kit.Go(go, "circle_ccw"), "circleAnticlockwise", 1f, WrapMode.Loop);
			GameObject[] worlds = Kit.Worlds(go);
			page.worldEasy = worlds[0];
			page.worldMedium = worlds[1];
			page.worldHard = worlds[2];
			page.IconGoodGo = Kit.Sprite(go, "icon_good").gameObject;
			page.IconBadGo = Kit.Sprite(go, "icon_bad").gameObject;
		}
	}
}
