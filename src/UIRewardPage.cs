/*
 * Shows the end-of-run result screen. When filled, it reads the run outcome from GameManager and
 * writes progress into the persistent data singleton: next-level unlock, best score, per-level
 * tank count, completion flags, mode and car unlocks, level to play and diamonds. It then saves
 * that data and displays the resulting numbers. OnShow does this work only while the static
 * HaveToFill flag is true, then clears it, and records in fields which popups and follow-up pages
 * are pending. Update waits for the result animation to reach its end before pushing the
 * car-unlock popup and then, once no popup is in front, the mode-unlock popup, restoring the
 * buttons as it goes. The Continue handler reads the same fields, so it routes to a completion
 * page when OnShow flagged one.
 */
using UnityEngine;

public class UIRewardPage : MonoBehaviour
{
    
    /// <summary>
    /// When true, OnShow jumps the result clip straight to its last frame instead of playing it;
    /// OnShow sets it true after starting the first full playback.
    /// </summary>
    public static bool DontPlayAnim = false;
	/// <summary>
	/// Gates the progress update in OnShow: while false, showing the page again only refreshes the
	/// sound buttons, so tanks, diamonds and unlocks are not applied a second time. OnShow clears
	/// it at the end.
	/// </summary>
	public static bool HaveToFill = true;
	
    public GameObject rewardPositiveGo = null;
    public GameObject rewardNegativeGo = null;
	
    public UITextField diamondsTxt = null;
    public UITextField titleLabelTxt = null;
    public UITextField tankTxt = null;
    public UITextField tankTotTxt = null;
	
	public SpriteRenderer tankGlow;
	public SpriteRenderer tankTotGlow;
	
	public UITextField bestScoreLabelTxt = null;
	public UITextField bestScoreTxt = null;
	public UITextField scoreLabelTxt = null;
	public UITextField scoreTxt = null;
	public UITextField overallScoreLabelTxt = null;
	public UITextField overallScoreTxt = null;
	
	public GameObject newRecordGO = null;
	
	public UIButton submitBtn = null;
	public UIButton restartBtn = null;
	public UIButton continueBtn = null;
	public UIButton tryAgainBtn = null;
	public UIButton backToHangarBtn = null;
	
	public GameObject IconGoodGo;
	public GameObject IconBadGo;
	public Color GoodColor;
	public Color BadColor;
	
	public UIButton SoundOnButton = null;
	public UIButton SoundOffButton = null;
	
	public GameObject navBarGo = null;
	
    public GameObject worldEasy = null;
    public GameObject worldMedium = null;
    public GameObject worldHard = null;
	
	public UITextField feedbackNegTxt = null;
	
	public Animation boostButtonAnim = null;
	
    #region PRIVATE VARS
	
    /// <summary>
    /// Set by OnShow from the game end type; ShowButtons uses it to pick which button set to
    /// restore.
    /// </summary>
    private bool positive = true;
	
	/// <summary>
	/// Car index 1, 2 or 3 unlocked by this result, or -1 for none; passed to the car popup.
	/// </summary>
	protected int carUnlocked = -1;
	/// <summary>
	/// 1 after Medium unlocks, 2 after Hard unlocks, -1 for none; passed to the mode popup.
	/// </summary>
	protected int modeUnlocked = -1;
	/// <summary>
	/// Read by the Continue handler. At most one of the two is set per result, because the
	/// game-completed check sits in the else branch of the extraction check.
	/// </summary>
	protected bool goToExtractionCompletedPage = false;
	protected bool goToGameCompletedPage = false;
	/// <summary>
	/// Pending popup requests consumed by Update, which clears each flag before pushing its popup.
	/// </summary>
	protected bool showNewCarUnlock = false;
	protected bool showNewModeUnlock = false;
	protected string animName = null;
	
	/// <summary>
	/// Clip player on the child named root, found in Awake.
	/// </summary>
	private Animation anim;
	
    #endregion
	
    /// <summary>
    /// Sound buttons are synced on every call; everything after the HaveToFill check runs only when
    /// that flag is set.
    /// </summary>
    private void OnShow (UIPage page)
	{
		// Stays hidden until Update pushes a car-unlock popup.
		boostButtonAnim.gameObject.SetActive(false);
		
		// Both toggle buttons share one spot, so only the active one is seen there.
		SoundOffButton.transform.localPosition = SoundOnButton.transform.localPosition;
		SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
		SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
		
		if(!HaveToFill) return;
		
		// Pending state is reset so flags from a previous result do not carry into this one.
		showNewCarUnlock = false;
		carUnlocked = -1;
		
		showNewModeUnlock = false;
		modeUnlocked = -1;
		
		goToExtractionCompletedPage = false;
		goToGameCompletedPage = false;
		
        // Only a Finish end counts as a win; every other end type gets the negative layout and
        // skips all progress updates below.
        positive = GameManager.Instance.GetGameEndType() == GameManager.GameEndType.Finish;
        if (positive)
        {
			animName = "rewardAnimPositive";
            rewardPositiveGo.SetActive(true);
            rewardNegativeGo.SetActive(false);
			
			submitBtn.gameObject.SetActive(true);
			restartBtn.gameObject.SetActive(true);
			continueBtn.gameObject.SetActive(true);
			tryAgainBtn.gameObject.SetActive(false);
			backToHangarBtn.gameObject.SetActive(false);
			
			submitBtn.GetComponentInChildren<UITextField>().text   = PELBEDOR_DataLoader.Instance.GetLocaleString("submit_btn");
			restartBtn.GetComponentInChildren<UITextField>().text  = PELBEDOR_DataLoader.Instance.GetLocaleString("reward_playagain");
			continueBtn.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("continue_btn");
			
        }
        else
        {
			animName = "rewardAnimNegative";
            rewardPositiveGo.SetActive(false);
            rewardNegativeGo.SetActive(true);
			
			submitBtn.gameObject.SetActive(false);
			restartBtn.gameObject.SetActive(false); 
			continueBtn.gameObject.SetActive(false);
			tryAgainBtn.gameObject.SetActive(true);
			backToHangarBtn.gameObject.SetActive(true);
			
			tryAgainBtn.GetComponentInChildren<UITextField>().text  = PELBEDOR_DataLoader.Instance.GetLocaleString("tryagain_btn");
			backToHangarBtn.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("back_to_choose");
        }

		PELBEDOR_PersistentData persistentData = PELBEDOR_PersistentData.Instance;
		
		// Level ids are zero-based; the title shows id+1, so id 0 reads as gate 1.
		int currentLevelId = persistentData.GetCurrentLevel();
		
		titleLabelTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("gate") + " " +(currentLevelId+1);

		bestScoreLabelTxt.text          = PELBEDOR_DataLoader.Instance.GetLocaleString("best_score");
		scoreLabelTxt.text              = PELBEDOR_DataLoader.Instance.GetLocaleString("level_score");
		overallScoreLabelTxt.text       = PELBEDOR_DataLoader.Instance.GetLocaleString("overall_score");
		newRecordGO.transform.FindChild("txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("new_record");
		feedbackNegTxt.text 		    = PELBEDOR_DataLoader.Instance.GetLocaleString("reward_neg_feedback");
		
        // Ids 0–5 show the easy world, 6–11 medium and 12–17 hard; an id of 18 or more shows none.
        worldEasy.SetActive(currentLevelId < 6);
        worldMedium.SetActive(currentLevelId >= 6 && currentLevelId < 12);
        worldHard.SetActive(currentLevelId >= 12 && currentLevelId < 18);
		
		// Icon and glow colour follow the extraction flag as stored before this run's update,
		// since the flag can change further down.
		Color nextColor = default(Color);
		if(persistentData.IsExtractionCompleted())
		{
			nextColor = GoodColor;
			IconGoodGo.SetActive(true);
			IconBadGo.SetActive(false);
		}
		else
		{
			nextColor = BadColor;
			IconGoodGo.SetActive(false);
			IconBadGo.SetActive(true);
		}
		
		tankGlow.color = nextColor;
		tankTotGlow.color = nextColor;
		
		// The cast drops the fraction, e.g. a track score of 1234.9 becomes 1234.
		int actualScore = (int)GameManager.Instance.TrackScore;
		
		newRecordGO.SetActive(false);
		
        // Cap shown beside the tank count, chosen by the same 6 and 12 bands as the world art; any
        // id from 12 up uses the hard cap.
        int tankTotValue = 0;
        if (currentLevelId < 6)
        {
            tankTotValue = GameManager.levelTripsEasy;
        }
        else if (currentLevelId < 12)
        {
            tankTotValue = GameManager.levelTripsMedium;
        }
        else
        {
            tankTotValue = GameManager.levelTripsHard;
        }

        // Shows the stored count first; a win overwrites it below with the incremented value.
        tankTxt.text = persistentData.GetLevelTank(currentLevelId).ToString();
		
        // Progress is written only on a win. The next-level unlock stops at id 17, the eighteenth
        // level.
        if (positive)
        {
            // sblocco il prossimo livello
            if (currentLevelId < 17 && !persistentData.IsLevelUnlocked(currentLevelId + 1))
            {
                persistentData.SetLevelsUnlocked(currentLevelId + 1, true);
            }
            
			// Only a strictly higher score is a record; a tie keeps the old best and shows no
			// badge.
			if(persistentData.GetLevelBestScore(currentLevelId) < actualScore)
			{
				newRecordGO.SetActive(true);
				persistentData.SetLevelBestScore(currentLevelId, actualScore);
			}
			
            int tankValue = 0;
            int tankTot = 0;
            // currentLevelId+1 <= 6 is the same test as currentLevelId < 6, so this cap matches
            // tankTotValue; e.g. id 5 gives 6 <= 6 and the easy cap.
            if (currentLevelId + 1 <= 6)
            {
                tankTot = GameManager.levelTripsEasy;
            }
            else if (currentLevelId + 1 <= 12)
            {
                tankTot = GameManager.levelTripsMedium;
            }
            else
            {
                tankTot = GameManager.levelTripsHard;
            }
			
            // Each win adds one tank up to the band cap: with 2 stored and a cap of 3 it becomes
            // 3, and later wins keep it at 3.
            tankValue = Mathf.Min(persistentData.GetLevelTank(currentLevelId) + 1, tankTot);
            persistentData.SetLevelTank(currentLevelId, tankValue);
            tankTxt.text = persistentData.GetLevelTank(currentLevelId).ToString();
		    // The threshold is six levels' caps per band summed, 6*easy + 6*medium + 6*hard.
		    // Extraction completes first; game completion is checked only on later wins once
		    // extraction is already set.
		    if(!persistentData.IsExtractionCompleted())
			{
				if(persistentData.GetLevelsTankTotal() >= 6*GameManager.levelTripsEasy + 6*GameManager.levelTripsMedium + 6*GameManager.levelTripsHard)
				{
					persistentData.SetExtractionCompleted(true);
					goToExtractionCompletedPage = true;
					
					// extraction completed: set level to play to the first level
					persistentData.SetLevelToPlay(0);
				}
			}
		    else if(!persistentData.IsGameCompleted())
			{
				if(persistentData.GetLevelsTankTotal() >= 6*GameManager.levelTripsEasy + 6*GameManager.levelTripsMedium + 6*GameManager.levelTripsHard)
				{
					persistentData.SetGameCompleted(true);
					goToGameCompletedPage = true;
				}
			}
			
			//controllo sblocco Medium
			if(!persistentData.MediumUnlocked)
			{
				// Medium and Hard are checked independently, so one win can unlock both;
				// modeUnlocked then ends as 2 and a single mode popup is shown.
				if(persistentData.GetLevelsTankTotal() >= GameManager.unlockMediumValue)
				{
					persistentData.MediumUnlocked = true;
					showNewModeUnlock = true;
					modeUnlocked = 1;
				}
			}
			
			//controllo sblocco Hard
			if(!persistentData.HardUnlocked)
			{
				if(persistentData.GetLevelsTankTotal() >= GameManager.unlockHardValue)
				{
					persistentData.HardUnlocked = true;
					showNewModeUnlock = true;
					modeUnlocked = 2;
				}
			}
			
			if(!persistentData.IsCarUnlocked(1))
			{
				// Car thresholds compare the one-based level number. Cars are tested in order 1,
				// 2, 3, so if several unlock at once carUnlocked keeps the highest and only that
				// one gets a popup.
				if(persistentData.GetCurrentLevel()+1 >= GameManager.unlockCar2Level)
				{
					persistentData.SetCarUnlocked(1, true);
					showNewCarUnlock = true;
					carUnlocked = 1;
				}
			}
			
			if(!persistentData.IsCarUnlocked(2))
			{
				if(persistentData.GetCurrentLevel()+1 >= GameManager.unlockCar3Level)
				{
					persistentData.SetCarUnlocked(2, true);
					showNewCarUnlock = true;
					carUnlocked = 2;
				}
			}
			
			if(!persistentData.IsCarUnlocked(3))
			{
				if(persistentData.GetCurrentLevel()+1 >= GameManager.unlockCar4Level)
				{
					persistentData.SetCarUnlocked(3, true);
					showNewCarUnlock = true;
					carUnlocked = 3;
				}
			}
			
			// Skipped after extraction completes so the reset to level 0 above stands. Otherwise
			// the level to play only moves forward: with 3 stored and id 7 it becomes max(3, 8) =
			// 8, clamped to levelsCount-1.
			if(!goToExtractionCompletedPage)
				persistentData.SetLevelToPlay(Mathf.Min(PELBEDOR_PersistentData.levelsCount-1, Mathf.Max(persistentData.GetLevelToPlay(), currentLevelId+1)));
			
			Debug.Log("************************ showUnlock "+showNewCarUnlock+" carUnlocked "+carUnlocked+" LevelToPlay: "+persistentData.GetLevelToPlay()+" levelId "+currentLevelId);
			
			// Diamonds collected in the run are added, then Save is called after all the changes
			// above.
			persistentData.SetDiamonds( persistentData.GetDiamonds() + GameManager.Instance.DiamondsCount);
			persistentData.Save();
        }
		
		// Filled after the win updates, so best score, overall score and diamonds show the newly
		// stored values.
		scoreTxt.text           = actualScore.ToString();
		overallScoreTxt.text    = persistentData.GetOverallScore().ToString();
		bestScoreTxt.text = persistentData.GetLevelBestScore(currentLevelId).ToString();
        tankTotTxt.text = tankTotValue.ToString();
		diamondsTxt.text = persistentData.GetDiamonds().ToString();
		
		if(DontPlayAnim)
		{
			// Setting normalizedTime to 1 and sampling applies the clip's last frame at once.
			anim.Play(animName);
			anim[animName].normalizedTime = 1;
			anim.Sample();
		}
		else
		{
			anim.Play(animName);
			// Rewind and Sample put the first frame in place immediately before playback runs.
			anim.Rewind();
			anim.Sample();
			anim.Play(animName);
			
			DontPlayAnim = true;
		}
		
		HaveToFill = false;
		
		// Buttons are shown, then hidden again while an unlock popup is pending; Update restores
		// them when it pushes the popup. A pending completion page hides only the nav bar and
		// restart, leaving Continue to reach that page.
		ShowButtons();
		
		if(positive)
		{
			//popup di sblocco
			if(showNewCarUnlock || showNewModeUnlock)
			{
				HideButtons();
			}
			else if(goToExtractionCompletedPage || goToGameCompletedPage)
			{
				HideButtonsForCutscene();
			}
		}
    }
	
	/// <summary>
	/// Restores the outcome's button set and the nav bar; on a win this also reactivates Submit.
	/// </summary>
	private void ShowButtons()
	{
		if(positive)
		{
			submitBtn.gameObject.SetActive(true);
			restartBtn.gameObject.SetActive(true);
			continueBtn.gameObject.SetActive(true);
		}
		else
		{
			tryAgainBtn.gameObject.SetActive(true);
			backToHangarBtn.gameObject.SetActive(true);
		}
		
		navBarGo.SetActive(true);
	}
	
	/// <summary>
	/// Hides every action button and the nav bar so no navigation starts while an unlock popup is
	/// pending.
	/// </summary>
	private void HideButtons()
	{
		submitBtn.gameObject.SetActive(false);
		continueBtn.gameObject.SetActive(false);
		restartBtn.gameObject.SetActive(false);
		tryAgainBtn.gameObject.SetActive(false);
		backToHangarBtn.gameObject.SetActive(false);
		
		navBarGo.SetActive(false);
	}
	
	private void HideButtonsForCutscene()
	{
		navBarGo.SetActive(false);
		restartBtn.gameObject.SetActive(false);
	}
	
	
	
	/// <summary>
	/// Ignored while UIRoot input is locked. Records this page as PrevPage before switching to the
	/// help page.
	/// </summary>
	void Signal_OnHelpRelease(UIButton button)
    {
		if(UIRoot.Instance.IsInputLocked()) return;
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		UIHelpPage.PrevPage = "RewardPage";
		Manager<UIManager>.Get().GoToPage("HelpPage");
    }
	
	void Signal_OnHomeButtonRelease(UIButton button)
	{
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
        Manager<UIManager>.Get().GoToPage("StartPage");
	}

	void Signal_OnSoundsButtonsRelease(UIButton button)
	{
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		// Music is set to follow the sound setting, so one toggle switches both.
		SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
		SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;
        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
        SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
	}
	
	void Signal_OnBoostRelease(UIButton button)
	{
		if(UIRoot.Instance.IsInputLocked()) return;
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		UIBoostsPage.PrevPage = "RewardPage";
		Manager<UIManager>.Get().GoToPage("BoostPage");
	}
	
    void Signal_OnRestartButtonRelease(UIButton button)
    {
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		// Restart and Try Again both reload the stage through GameManager.
		GameManager.Instance.LoadStage();
    }

	void Signal_OnTryAgainButtonRelease(UIButton button)
	{
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		GameManager.Instance.LoadStage();
	}
	
	void Signal_OnBackToHangarButtonRelease(UIButton button)
	{
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
        Manager<UIManager>.Get().GoToPage("ChoosePage");
	}
	
    void Signal_OnContinueButtonRelease(UIButton button)
    {
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		
		// Extraction completion takes priority, then game completion, otherwise the choose page.
		if(goToExtractionCompletedPage)
		{
            Manager<UIManager>.Get().GoToPage("ExtractionCompletedPage");
		}
		else if(goToGameCompletedPage)
		{
            Manager<UIManager>.Get().GoToPage("GameCompletedPage");
		}
		else
		{
			Manager<UIManager>.Get().GoToPage("ChoosePage");
		}
    }
	
	void Signal_OnSubmitButtonRelease(UIButton button)
	{
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		
		// Needs an object tagged NorronorAPI in the scene, otherwise this call throws. The button
		// hides itself after one submit.
		NorronorAPIManager norronorAPI = GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>();
		norronorAPI.SaveHighscore(PELBEDOR_PersistentData.Instance.GetOverallScore());
		
		submitBtn.gameObject.SetActive(false);
	}
	
	void Signal_OnNorronorButtonRelease(UIButton button)
	{
		if(UIRoot.Instance.IsInputLocked()) return;
		((PELBEDOR_InterfaceSounds) Manager<UIRoot>.Get().GetComponent(typeof(PELBEDOR_InterfaceSounds))).PlayClick();
		
		// Opens an external site in a new browser window by evaluating JavaScript in the hosting
		// page.
		Application.ExternalEval("window.open('http://www.norronor.com','_blank')");
		
		GameManager.Instance.OnNorronorBtnClick();
	}
	
    private void Awake()
    {
        // If the root child has no Animation component, anim stays null and Update pushes unlock
        // popups without waiting.
        anim = transform.FindChild("root").gameObject.GetComponent(typeof(Animation)) as Animation;
    }
	
	private void Update()
	{
		// Space acts as a shortcut for Continue or Try Again, whichever is active and not
		// disabled, but never while a popup is in front.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			if(continueBtn.gameObject.activeInHierarchy  && continueBtn.State != UIButton.StateType.DISABLED  && null == Manager<UIManager>.Get().FrontPopup)
			{
				Signal_OnContinueButtonRelease(continueBtn);
			}
			
			if(tryAgainBtn.gameObject.activeInHierarchy  && tryAgainBtn.State != UIButton.StateType.DISABLED  && null == Manager<UIManager>.Get().FrontPopup)
			{
				Signal_OnTryAgainButtonRelease(tryAgainBtn);
			}
		}
		
		
		
		//popup di sblocco
		if(showNewCarUnlock)
		{
			// Waits until the clip reports it has reached its end; with no anim there is no wait.
			if(anim == null || (anim.IsPlaying(animName) && anim[animName].normalizedTime >= 1) ) 	
			{
				showNewCarUnlock = false;
				
				UIManager UIMan = Manager<UIManager>.Get();
				
				UIMan.PushPopup("CarUnlockedPopup");
				// InitPopup runs on FrontPopup, the popup that was just pushed.
				UIMan.FrontPopup.gameObject.GetComponent<UICarUnlockedPopup>().InitPopup(carUnlocked);
				UIBoostsPage.pageAccessedAfterUnlock = false;
				
				boostButtonAnim.gameObject.SetActive(true);
				
				// When a mode popup is still due, the buttons stay hidden until that popup is
				// pushed.
				if(!showNewModeUnlock)
					ShowButtons();
			}
		}
		else if(showNewModeUnlock)
		{
			// Requiring no front popup makes the mode popup wait until the car popup has closed.
			if(null == Manager<UIManager>.Get().FrontPopup && (anim == null || (anim.IsPlaying(animName) && anim[animName].normalizedTime >= 1) ) ) 	
			{
				showNewModeUnlock = false;
				
				UIManager UIMan = Manager<UIManager>.Get();
				
				UIMan.PushPopup("NewModeUnlockedPopup");
				UIMan.FrontPopup.gameObject.GetComponent<UINewModeUnlockedPopup>().InitPopup(modeUnlocked);
				
				ShowButtons();
			}
		}
	}
}
