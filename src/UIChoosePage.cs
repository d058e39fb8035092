/*
 * Drives the gate-selection screen: each time it is shown, it fills in localized labels, score,
 * diamonds and tank counts, sizes a globe core by the share of tanks collected, and restores the
 * saved difficulty so one group of six gate buttons is active. gateBtns holds three groups of six,
 * indices 0-5, 6-11 and 12-17, which match the easy, medium and hard panels. The select handlers
 * save a new difficulty and swap which group and panel is shown. OnShow also attaches a glow to
 * the gate of the level to play, and Update keeps it on that button's edge.
 */
using UnityEngine;

[AddComponentMenu("PELBEDOR/UI/UIChoosePage")]
public class UIChoosePage : MonoBehaviour {
	/// <summary>
	/// Indexed as three blocks of six (0-5, 6-11, 12-17), so at least 18 entries are needed; OnShow
	/// also numbers every entry 1-based and sums tanks over the whole array.
	/// </summary>
	public UIGateBtn[] gateBtns;
	
	/// <summary>
	/// Reparented in OnShow under the gate button of the level to play and mirrored on X for some
	/// of those levels.
	/// </summary>
	public GameObject gateGlow;
	
	/// <summary>
	/// IconGoodGo is shown only when extraction is completed, IconBadGo only otherwise.
	/// </summary>
	public GameObject IconGoodGo;
	
	public GameObject IconBadGo;
	
	/// <summary>
	/// GoodColor and BadColor tint both tank glows, picked by the same extraction-completed check
	/// as the icons.
	/// </summary>
	public Color GoodColor;
	
	public Color BadColor;
	
	public SpriteRenderer tankGlow;

	public SpriteRenderer tankTotGlow;
	
	public UITextField titleTxt;
	
	public UITextField diamondsTxt;
	
	public UITextField scoreLabelTxt;
	
	public UITextField scoreTxt;
	
	public UITextField tankTxt;
	
	public UITextField tankTotTxt;
	
	public GameObject unlockHardGo;
	
	public UITextField unlockHardTxt;
	
	public GameObject unlockMediumGo;
	
	public UITextField unlockMediumTxt;	

	/// <summary>
	/// Each panel receives Init in OnShow and UpdatePanel from the select handlers, with true only
	/// for the panel of the current difficulty.
	/// </summary>
	public UIGatePanel easyPanel;
	
	public UIGatePanel mediumPanel;
	
	public UIGatePanel hardPanel;
	
	public UIButton easySelectBtn;
	
	public UIButton mediumSelectBtn;
	
	public UIButton hardSelectBtn;

	/// <summary>
	/// Overlays that are shown while the medium or hard sector is still locked.
	/// </summary>
	public GameObject mediumLockedGo;

	public GameObject hardLockedGo;
	
	/// <summary>
	/// Both buttons share one position, set in OnShow, and exactly one is active so they swap in
	/// place.
	/// </summary>
	public UIButton SoundOnButton;
	
	public UIButton SoundOffButton;

	public Animation boostButtonAnim;
	
	// globe core variables
	protected GameObject coreBlack;
	
	/// <summary>
	/// Found by path in Awake; after OnShow exactly one of the three cores is active.
	/// </summary>
	protected GameObject coreGood;
	
	protected GameObject coreBad;
	
	
	
	/// <summary>
	/// Ignored while UI input is locked; HelpPage uses PrevPage to return here.
	/// </summary>
	void Signal_OnHelpRelease(UIButton button)
	{
		if (Manager.Get<UIRoot>().IsInputLocked()) return;
		
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();		
		UIHelpPage.PrevPage = "ChoosePage";
		Manager.Get<UIManager>().GoToPage("HelpPage");
	}
	
	/// <summary>
	/// Plays the click and goes back to the start page; this handler does not consult the input
	/// lock.
	/// </summary>
	void Signal_OnHomeButtonRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		Manager.Get<UIManager>().GoToPage("StartPage");
	}
	
	/// <summary>
	/// Music is not toggled independently: it is forced to match the new sound state, and the two
	/// buttons are then swapped to show that state.
	/// </summary>
	void Signal_OnSoundsButtonsRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
		SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;
		
		SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
		SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
	}
	
	/// <summary>
	/// Ignored while input is locked; PrevPage tells the boosts page to return here.
	/// </summary>
	void Signal_OnBoostRelease(UIButton button)
	{
		if (Manager.Get<UIRoot>().IsInputLocked()) return;
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		UIBoostsPage.PrevPage = "ChoosePage";
		Manager.Get<UIManager>().GoToPage("BoostPage");
	}
	
	/// <summary>
	/// Saves difficulty 0 before touching the UI, so the next OnShow restores easy. Its own select
	/// button is hidden, and medium and hard select buttons appear only if unlocked.
	/// </summary>
	void Signal_OnSelectEasyPanel(UIButton button)
	{
		PELBEDOR_PersistentData.Instance.SetDifficulty(0);
		PELBEDOR_PersistentData.Instance.Save();
		
		easyPanel.UpdatePanel(true);
		mediumPanel.UpdatePanel(false);
		hardPanel.UpdatePanel(false);
		
		easySelectBtn.gameObject.SetActive(false);
		mediumSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.MediumUnlocked);
		hardSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.HardUnlocked);

		// SET THE gateBtns
		for (int i = 0; i < 6; i++)
		{
			// Easy gates 0-5 are shown and set active; medium and hard gates are hidden and set
			// inactive.
			gateBtns[i].gameObject.SetActive(true);
			gateBtns[i].SetupBtnActive();
		}
		for (int i = 6; i < 12; i++)
		{
			gateBtns[i].gameObject.SetActive(false);
			gateBtns[i].SetupBtnInactive();
		}
		for (int i = 12; i < 18; i++)
		{
			gateBtns[i].gameObject.SetActive(false);
			gateBtns[i].SetupBtnInactive();
		}
	}

	/// <summary>
	/// Saves difficulty 1. Easy can always be selected from here, and hard only if unlocked.
	/// </summary>
	void Signal_OnSelectMediumPanel(UIButton button)
	{
		PELBEDOR_PersistentData.Instance.SetDifficulty(1);
		PELBEDOR_PersistentData.Instance.Save();
		
		easyPanel.UpdatePanel(false);
		mediumPanel.UpdatePanel(true);
		hardPanel.UpdatePanel(false);
		
		easySelectBtn.gameObject.SetActive(true);
		mediumSelectBtn.gameObject.SetActive(false);
		hardSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.HardUnlocked);	
		
		// SET THE gateBtns
		for (int i = 0; i < 6; i++)
		{
			gateBtns[i].gameObject.SetActive(false);
			gateBtns[i].SetupBtnInactive();
		}
		for (int i = 6; i < 12; i++)
		{
			gateBtns[i].gameObject.SetActive(true);
			gateBtns[i].SetupBtnActive();
		}
		for (int i = 12; i < 18; i++)
		{
			gateBtns[i].gameObject.SetActive(false);
			gateBtns[i].SetupBtnInactive();
		}
	}
	
	/// <summary>
	/// Saves difficulty 2 and makes gates 12-17 the only visible group; medium can be selected only
	/// if unlocked.
	/// </summary>
	void Signal_OnSelectHardPanel(UIButton button)
	{
		PELBEDOR_PersistentData.Instance.SetDifficulty(2);
		PELBEDOR_PersistentData.Instance.Save();
		
		easyPanel.UpdatePanel(false);
		mediumPanel.UpdatePanel(false);
		hardPanel.UpdatePanel(true);		
		
		easySelectBtn.gameObject.SetActive(true);
		mediumSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.MediumUnlocked);
		hardSelectBtn.gameObject.SetActive(false);

		// SET THE gateBtns
		for (int i = 0; i < 6; i++)
		{
			gateBtns[i].gameObject.SetActive(false);
			gateBtns[i].SetupBtnInactive();
		}
		
		for (int i = 6; i < 12; i++)
		{
			gateBtns[i].gameObject.SetActive(false);
			gateBtns[i].SetupBtnInactive();
		}
		
		for (int i = 12; i < 18; i++)
		{
			gateBtns[i].gameObject.SetActive(true);
			gateBtns[i].SetupBtnActive();
		}
	}

	/// <summary>
	/// Ignored while input is locked. Application.ExternalEval runs JavaScript in the hosting web
	/// page, which opens a new browser tab, and GameManager is then notified of the click.
	/// </summary>
	void Signal_OnNorronorButtonRelease(UIButton button)
	{
		if (Manager.Get<UIRoot>().IsInputLocked()) return;
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		Application.ExternalEval("window.open('http://www.publisher.example','_blank')");	
		
		GameManager.Instance.OnNorronorBtnClick();
	}
	
	/// <summary>
	/// The child paths are relative to this object; if any core is missing, FindChild returns null
	/// and .gameObject throws here.
	/// </summary>
	void Awake()
	{		
		// init core variables
		coreBlack = this.transform.FindChild("CenterAnchor/core_black").gameObject;
		coreGood = this.transform.FindChild("CenterAnchor/core_good").gameObject;
		coreBad = this.transform.FindChild("CenterAnchor/core_bad").gameObject;
	}
	
	/// <summary>
	/// Runs on every show and rebuilds the whole screen from persistent data, so nothing from a
	/// previous visit is relied on.
	/// </summary>
	void OnShow(UIPage page)
	{ 
		// The boost button stays visible until the boosts page has been opened after the unlock.
		boostButtonAnim.gameObject.SetActive(!UIBoostsPage.pageAccessedAfterUnlock);
		
		// UIFader's fade-in fades its overlay out over 0.5 s, starting from value 1, which reveals
		// the page.
		GameManager.Instance.uiFader.StartFadeIn(0.5f, 1f);
		
		// Stacks the off button on the on button so toggling sound swaps them in place.
		SoundOffButton.transform.localPosition = SoundOnButton.transform.localPosition;
		SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
		SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
		
		// reset globe icon color / icon glow color
		Color iconColor;
		// Completed extraction gives the good icon and good tint, and anything else gives the bad
		// ones.
		if(PELBEDOR_PersistentData.Instance.IsExtractionCompleted())
		{
			iconColor = GoodColor;
			IconGoodGo.SetActive(true);
			IconBadGo.SetActive(false);
		}
		else
		{
			iconColor = BadColor;
			IconGoodGo.SetActive(false);
			IconBadGo.SetActive(true);
		}
		tankGlow.color = iconColor;
		tankTotGlow.color = iconColor;
		
		
		titleTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("choose_gate_title");
		
		scoreLabelTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("overall_score");
		
		unlockMediumTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("sector_locked_frozen");
		
		unlockHardTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("sector_locked_volcanic");
		
		// Each select button's label is read from its child named "txt".
		easySelectBtn.transform.FindChild("txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("lands");
		
		mediumSelectBtn.transform.FindChild("txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("frozen_lands");
		
		hardSelectBtn.transform.FindChild("txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("volcanic_lands");
		
		scoreTxt.text = PELBEDOR_PersistentData.Instance.GetOverallScore().ToString();
		
		diamondsTxt.text = PELBEDOR_PersistentData.Instance.GetDiamonds().ToString();
		
		// Maximum tanks, six gates per difficulty times that difficulty's trips per level. For
		// example, with 3 trips each the total is 18+18+18 = 54.
		int tankTotalOfDisplayedGate = (GameManager.levelTripsEasy*6) + (GameManager.levelTripsMedium*6) + (GameManager.levelTripsHard*6);
		
		// Count all the levels
		int tankTotal = 0;
		// Also numbers each gate from 1, so gateBtns[0] gets 1 and gateBtns[17] gets 18.
		for (int i = 0, l = gateBtns.Length; i < l; i++)
		{
			gateBtns[i].InitGateBtn(i+1);
			tankTotal += PELBEDOR_PersistentData.Instance.GetLevelTank(i);
		}

		tankTxt.text = tankTotal.ToString();
		// The label shows collected tanks against the maximum from all three difficulties.
		tankTotTxt.text = tankTotalOfDisplayedGate.ToString();
		
		// SET THE CORE
		if (!PELBEDOR_PersistentData.Instance.IsExtractionCompleted())
		{		
			coreGood.SetActive(false);
			coreBad.SetActive(true);
			coreBlack.SetActive(false);
			
			// The bad core shrinks as tanks are collected. With 27 of 54 collected, the scale is 1
			// - 0.5*0.6 = 0.7, and with every tank collected it reaches 0.4.
			float globeScale = 1f - ((float)tankTotal/(float)(tankTotalOfDisplayedGate))*0.6f;	
			coreBad.transform.localScale = new Vector3(globeScale, globeScale, globeScale);
		}
		else
		{
			coreBad.SetActive(false);
			
			// After extraction with no tanks, only the black core is shown.
			if(tankTotal == 0)
			{
				coreBlack.SetActive(true);
				coreGood.SetActive(false);
			}
			else
			{
				// core resized depending on the collected total
				float globeScale = 0.4f + ((float)(tankTotal)/(float)(tankTotalOfDisplayedGate))*0.6f;	
				// The good core grows with the collected share. 27 of 54 gives 0.4 + 0.5*0.6 =
				// 0.7, and every tank gives 1.0.
				coreBlack.SetActive(false);
				coreGood.SetActive(true);
				coreGood.transform.localScale = new Vector3(globeScale, globeScale, globeScale);
			}
		}
		
		// The lock overlays follow the unlock flags directly.
		if (PELBEDOR_PersistentData.Instance.MediumUnlocked)
		{
			mediumLockedGo.SetActive(false);
		}
		else
		{
			mediumLockedGo.SetActive(true);
		}
		
		if (PELBEDOR_PersistentData.Instance.HardUnlocked)
		{
			hardLockedGo.SetActive(false);
		}
		else
		{
			hardLockedGo.SetActive(true);	
		}

		// 0 restores easy and 1 restores medium; any other stored value falls through to the hard
		// layout.
		int diff = PELBEDOR_PersistentData.Instance.GetDifficulty();
		if (diff == 0)
		{
			easySelectBtn.gameObject.SetActive(false);
			mediumSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.MediumUnlocked);
			hardSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.HardUnlocked);
			
			easyPanel.Init(true);
			mediumPanel.Init(false);
			hardPanel.Init(false);

			// SET THE gateBtns ACTIVE STATE
			for (int i = 0; i < 6; i++)
			{
				gateBtns[i].gameObject.SetActive(true);
				gateBtns[i].SetupBtnActive();
			}
			// When medium is unlocked its gates get SetupBtnInactive as well as being hidden; when
			// locked they are only hidden.
			if (PELBEDOR_PersistentData.Instance.MediumUnlocked)
			{		
				for (int i = 6; i < 12; i++)
				{
					gateBtns[i].gameObject.SetActive(false);
					gateBtns[i].SetupBtnInactive();
				}
			}
			else
			{
				for (int i = 6; i < 12; i++)
				{
				 	gateBtns[i].gameObject.SetActive(false);
				}	
			}
			
			// Hard gates are likewise set inactive only when unlocked; otherwise they end up
			// hidden.
			if (PELBEDOR_PersistentData.Instance.HardUnlocked)
			{
				for (int i = 12; i < 18; i++)
				{
					gateBtns[i].gameObject.SetActive(false);
					gateBtns[i].SetupBtnInactive();
				}			
			}
			else
			{
				for (int i = 12; i < 18; i++)
				{	
					gateBtns[i].gameObject.SetActive(true);
					gateBtns[i].gameObject.SetActive(false);
				}
			}
		}
		else if (diff == 1)
		{
			easySelectBtn.gameObject.SetActive(true);
			mediumSelectBtn.gameObject.SetActive(false);
			hardSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.HardUnlocked);	

			easyPanel.Init(false);
			mediumPanel.Init(true);
			hardPanel.Init(false);

			// SET THE gateBtns ACTIVE STATE
			for (int i = 0; i < 6; i++)
			{
				gateBtns[i].gameObject.SetActive(false);
				gateBtns[i].SetupBtnInactive();
			}
			for (int i = 6; i < 12; i++)
			{
				gateBtns[i].gameObject.SetActive(true);
				gateBtns[i].SetupBtnActive();
			}
			
			// In medium, hard gates are set inactive only when hard is unlocked; either way they
			// end up hidden.
			if (PELBEDOR_PersistentData.Instance.HardUnlocked)
			{
				for (int i = 12; i < 18; i++)
				{
					gateBtns[i].gameObject.SetActive(false);
					gateBtns[i].SetupBtnInactive();
				}
			}
			else
			{
				for (int i = 12; i < 18; i++)
				{
					gateBtns[i].gameObject.SetActive(true);
					gateBtns[i].gameObject.SetActive(false);	
				}
			}
		}
		else
		{
			// Hard layout: easy is always selectable, and medium only if unlocked.
			easySelectBtn.gameObject.SetActive(true);
			mediumSelectBtn.gameObject.SetActive(PELBEDOR_PersistentData.Instance.MediumUnlocked);
			hardSelectBtn.gameObject.SetActive(false);	
			
			easyPanel.Init(false);
			mediumPanel.Init(false);
			hardPanel.Init(true);

			// SET THE gateBtns ACTIVE STATE
			for (int i = 0; i < 6; i++)
			{
				gateBtns[i].gameObject.SetActive(false);
				gateBtns[i].SetupBtnInactive();
			}
			for (int i = 6; i < 12; i++)
			{
				gateBtns[i].gameObject.SetActive(false);
				gateBtns[i].SetupBtnInactive();
			}
			for (int i = 12; i < 18; i++)
			{
				gateBtns[i].gameObject.SetActive(true);
				gateBtns[i].SetupBtnActive();
			}
		}

		// set gateGlow
		int levelToPlay = PELBEDOR_PersistentData.Instance.GetLevelToPlay();
		Debug.Log("************* levelToPlay "+levelToPlay);		
		// Levels 6 through 14 get a glow mirrored on X, while other levels keep the normal
		// orientation.
		glowScaleX = 1f;
		if (levelToPlay >= 6 && levelToPlay < 15)
			glowScaleX = -1f;
		// levelToPlay indexes gateBtns directly, so it must lie in 0 to gateBtns.Length-1.
		var levelBtn = gateBtns[levelToPlay];
		gateGlow.transform.parent = levelBtn.transform;
		gateGlow.transform.localScale = new Vector3(glowScaleX, 1f, 1f);
		gateGlow.transform.localRotation = Quaternion.identity;
		// Caching this nine-slice turns on the tracking in Update.
		gateGlowParentNineSlice = levelBtn.transform.FindChild("gateBtn/bt_gate_up").gameObject.GetComponent<UINineSlice>();
		Bounds bounds = gateGlowParentNineSlice.GetBounds();
		// The glow sits on the left edge of the button's bounds when unmirrored and on the right
		// edge when mirrored, centred vertically.
		gateGlowOffset = glowScaleX > 0 ? bounds.min.x : bounds.max.x;
		gateGlow.transform.position = new Vector3(gateGlowOffset, bounds.center.y, bounds.center.z);
	}
	/// <summary>
	/// Set in OnShow and read in Update; they stay null or zero until the first show, so Update
	/// does nothing before then.
	/// </summary>
	private UINineSlice gateGlowParentNineSlice;
	private float gateGlowOffset;
	private float glowScaleX;
	
	/// <summary>
	/// Each frame the glow matches its button's visibility in the hierarchy and follows the
	/// button's edge if the bounds move.
	/// </summary>
	void Update()
	{
		if(gateGlowParentNineSlice != null)
		{
			if(gateGlow.activeSelf != gateGlowParentNineSlice.gameObject.activeInHierarchy)
			{
				gateGlow.SetActive(gateGlowParentNineSlice.gameObject.activeInHierarchy);
			}
			Bounds bounds = gateGlowParentNineSlice.GetBounds();
			float newGateGlowOffset = glowScaleX > 0 ? bounds.min.x : bounds.max.x;
			// The glow is moved only when the tracked edge has actually changed.
			if(Mathf.Abs(newGateGlowOffset - gateGlowOffset) > float.Epsilon)
			{
				gateGlowOffset = newGateGlowOffset;
				gateGlow.transform.position = new Vector3(gateGlowOffset, bounds.center.y, bounds.center.z);
			}
		}
	}
}
