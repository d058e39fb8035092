/*
 * Runs the boosts screen. OnShow chooses between an initial layout, with the center black-car
 * panel shown, and a final layout. It sets each boost entry to Normal or Locked from the persisted
 * unlock flags, and the first time the extraction is completed it starts a timed unlock sequence.
 * That sequence is a chain of four timers that Update drives through UpdateUnlockAnimation; each
 * one fires after its duration and arms the next, ending in the car-unlocked popup for car index
 * 4. While the sequence runs, the static pageIsAnimating flag makes the help and back buttons
 * ignore presses.
 */
using UnityEngine;

public class UIBoostsPage : MonoBehaviour
{
	public enum PageStates			{startStep, finalStep};
	/// <summary>
	/// Static, so it is shared by all instances; OnShow sets it to true each time the page is
	/// shown.
	/// </summary>
	public static bool pageAccessedAfterUnlock = true;
	/// <summary>
	/// Page name the back button returns to; it is static and read only on the back press, so it
	/// must be set before this page is left through that button.
	/// </summary>
	public static string PrevPage;

//PUBLIC VARIABLES
//--------------------------------
	public UITextField tfTitle;
	public UITextField diamondsTxt;
	public UITextField tfLockedBlackCarDescr;

	public UIBoostsObject boost1;
	public UIBoostsObject boost2;
	public UIBoostsObject boost3;
	public UIBoostsObject boost4;
	public GameObject BlackCarObj;
	public Transform blackCar;
	public GameObject FirstStateObj;
	public GameObject SecondStateObj;
	public UIBlackBoostsObject blackCarBoost;
	public UIButton SoundOnButton;
	public UIButton SoundOffButton;
	


//PRIVATE VARIABLES
//--------------------------------
	private float firstStepDuration = 1.0f;
	private float secondStepDuration = 1.0f;
	private float thirdStepDuration = 1.0f;
	private float fourthStepDuration = 1.0f;

	/// <summary>
	/// Start times of the four unlock steps, where -1 means idle and only a positive value counts
	/// as armed. When a step fires it resets its own timer to -1 and stores the current time in the
	/// next one. The steps therefore run strictly in order, and at most one fires per frame,
	/// because a timer armed this frame shows zero elapsed time.
	/// </summary>
	private float firstStepTimer = -1.0f;
	private float secondStepTimer = -1.0f;
	private float thirdStepTimer = -1.0f;
	private float fourthStepTimer = -1.0f;
	
	private bool cheatVis = false;
	/// <summary>
	/// Once true, UpdateUnlockAnimation returns at once; it becomes true only after the fourth step
	/// pushes the popup, and OnShow leaves it false each time the page is shown.
	/// </summary>
	public bool boostAnimSeen = false;
	/// <summary>
	/// Static flag, true from StartUnlockAnimation until the third step fires; help and back
	/// presses are ignored while it is set.
	/// </summary>
	public static bool pageIsAnimating = false;

//PUBLIC METHODS
//--------------------------------
	public void RefreshDiamonds()
	{
		
		// Reads the diamond total from persistent data, then has all five entries, the black car
		// one included, refresh their own data.
		diamondsTxt.text = PELBEDOR_PersistentData.Instance.GetDiamonds().ToString();
		boost1.RefreshBoostDatas();
		boost2.RefreshBoostDatas();
		boost3.RefreshBoostDatas();
		boost4.RefreshBoostDatas();
		blackCarBoost.RefreshBoostDatas();
	}


//PRIVATE METHODS
//--------------------------------

	private void Signal_OnNorronorButtonRelease(UIButton button)
	{
		// While UIRoot reports input locked the press does nothing; otherwise it plays the click,
		// opens the external page in a new browser window through JavaScript run by the hosting
		// page, and notifies GameManager.
		if(Manager<UIRoot>.Get().IsInputLocked()){ return; }
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		Application.ExternalEval("window.open('http://www.norronor.com','_blank')");
		GameManager.Instance.OnNorronorBtnClick ();
	}
	
	private void Signal_OnSoundsButtonsRelease(UIButton button){
		
		Manager<UIRoot>.Get ().GetComponent<PELBEDOR_InterfaceSounds> ().PlayClick ();
		
		// Toggles sound and sets music to the same value, so the two always match after a press;
		// then exactly one of the two buttons is shown for the new state.
		SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
		SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;

		SoundOffButton.gameObject.SetActive (!SoundsManager.Instance.SoundsActive);
		SoundOnButton.gameObject.SetActive (SoundsManager.Instance.SoundsActive);
		
		
	}

	private void Signal_OnBtHelpRelease(UIButton button)
	{
		// Setting HelpPage's PrevPage lets that page return here.
		if(pageIsAnimating){ return; }

		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		UIHelpPage.PrevPage = "BoostPage";
		Manager<UIManager>.Get().GoToPage("HelpPage");
	}
	
	private void Signal_OnBtBackRelease(UIButton button)
	{
		if(pageIsAnimating){ return; }
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		Manager<UIManager>.Get().GoToPage(PrevPage);
	}

	private void OnShow(UIPage page)
	{

		pageAccessedAfterUnlock = true;

		GameManager.Instance.uiFader.StartFadeIn(0.5f, 1.0f);
		tfTitle.text = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_title");
		tfLockedBlackCarDescr.text = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_blackcar_locked");
		PELBEDOR_PersistentData persData = PELBEDOR_PersistentData.Instance;

		//SOUnds button setup
		SoundOffButton.transform.localPosition = SoundOnButton.transform.localPosition;
		// The off button is moved onto the on button's spot and only one of them is active, so
		// they appear as one toggle in one place.
		SoundOffButton.gameObject.SetActive (!SoundsManager.Instance.SoundsActive);
		SoundOnButton.gameObject.SetActive (SoundsManager.Instance.SoundsActive);

		boostAnimSeen = EncryptedPlayerPrefs.GetBool("unlocked_boost_anim_seen", false);
		boostAnimSeen = false;

		// The initial layout is used when the unlock sequence is pending (extraction completed,
		// animation not done) or when car 4 is still locked. Example: extraction completed,
		// animation done and car 4 unlocked gives false, so the final layout is shown.
		if( (!persData.IsBoostAnimDone() && persData.IsExtractionCompleted() )||!persData.IsCarUnlocked(4))
		{
			//Settingup the initial boost page state
			FirstStateObj.SetActive(true);
			SecondStateObj.SetActive(false);
			SetCenterObjectVisible();

			//BOosts objects part
			boost1.SetInitialState();
			boost2.SetInitialState();
			boost3.SetInitialState();
			boost4.SetInitialState();
			blackCarBoost.SetInitialState();

			//SETTING THE BOOST BAR LEVEL
			boost1.boostBar.SetBar(persData.GetCarLevel(0));
			// Bar levels follow the car index: 0 to 3 feed boost1 to boost4, and 4 feeds the black
			// car entry.
			boost2.boostBar.SetBar(persData.GetCarLevel(1));
			boost3.boostBar.SetBar(persData.GetCarLevel(2));
			boost4.boostBar.SetBar(persData.GetCarLevel(3));
			blackCarBoost.boostBar.SetBar(persData.GetCarLevel(4));
			
		}else
		{
			FirstStateObj.SetActive(false);
			SecondStateObj.SetActive(true);
			// In the final layout the entries are not reset to their initial state; only the black
			// car entry refreshes its data.
			blackCarBoost.RefreshBoostDatas();
		}
		
		// boost1 is always Normal; boost2 to boost4 are Locked unless car 1, 2 or 3 respectively
		// is unlocked.
		boost1.SetState(UIBoostsObject.BoostStates.Normal);
		boost2.SetState((persData.IsCarUnlocked(1))?UIBoostsObject.BoostStates.Normal:UIBoostsObject.BoostStates.Locked);
		boost3.SetState((persData.IsCarUnlocked(2))?UIBoostsObject.BoostStates.Normal:UIBoostsObject.BoostStates.Locked);
		boost4.SetState((persData.IsCarUnlocked(3))?UIBoostsObject.BoostStates.Normal:UIBoostsObject.BoostStates.Locked);
		
		// Same pending test as above. Car 4 and the animation-done flag are stored right after the
		// sequence starts, so the next OnShow no longer sees it as pending.
		if( (!persData.IsBoostAnimDone()&&persData.IsExtractionCompleted()) )
		{
			StartUnlockAnimation();
			persData.SetCarUnlocked(4, true);
			persData.SetBoostAnimDone(true);
		}
		
		diamondsTxt.text = PELBEDOR_PersistentData.Instance.GetDiamonds().ToString();
	}
	
	private void StartUnlockAnimation(){
		
		// Hides the four entries, sends their icons toward the center and arms step 1 with the
		// current time; Update drives the remaining steps.
		pageIsAnimating = true;
		boost1.SetVisibility(false);
		boost2.SetVisibility(false);
		boost3.SetVisibility(false);
		boost4.SetVisibility(false);
		
		boost1.StartBoostIconAnimToCenterPos();
		boost2.StartBoostIconAnimToCenterPos();
		boost3.StartBoostIconAnimToCenterPos();
		boost4.StartBoostIconAnimToCenterPos();
		
		firstStepTimer = TimeManager.Instance.MasterSource.TotalTime;
		
	}
	
	private void UpdateUnlockAnimation(float now){
		
		if(boostAnimSeen){return;}
		// Step 1: the center panel fades out over firstStepDuration, the second layout becomes
		// active and its black panel starts fading in. Example: armed at 10.0, it fires on the
		// first frame whose time is above 11.0.
		if(firstStepTimer > 0.0f && now -firstStepTimer > firstStepDuration)
		{
			StartCenterObjectFadeOut();
			SecondStateObj.SetActive(true);

			blackCarBoost.SetVisibility (false);
			StartBlackObjectFadeIn();
			blackCarBoost.SetInitialState ();
			
			firstStepTimer = -1.0f;
			secondStepTimer = now;
		}
		
		// Step 2: all icons, the black car one included, move to their final positions.
		if(secondStepTimer > 0.0f && now - secondStepTimer > secondStepDuration)
		{
			boost1.StartBoostIconAnimToFinalPos();
			boost2.StartBoostIconAnimToFinalPos();
			boost3.StartBoostIconAnimToFinalPos();
			boost4.StartBoostIconAnimToFinalPos();
			
			blackCarBoost.StartBlackCarIconAnimToFinalPos();

			secondStepTimer = -1.0f;
			thirdStepTimer = now;
		}
		
		// Step 3: reveals the black car entry, removes the first layout, releases the buttons and
		// stores the seen flag in encrypted prefs.
		if(thirdStepTimer > 0.0f && now - thirdStepTimer > thirdStepDuration)
		{
			blackCarBoost.SetVisibility(true);
			blackCarBoost.RefreshBoostDatas();

			thirdStepTimer = -1.0f;
			FirstStateObj.SetActive(false);
			fourthStepTimer = now;
			pageIsAnimating = false;
			
			EncryptedPlayerPrefs.SetBool("unlocked_boost_anim_seen", true);
			
		}
		
		// Step 4: pushes the popup and sets it up for car index 4, then sets boostAnimSeen so
		// later frames skip the whole method.
		if(fourthStepTimer > 0.0f && now - fourthStepTimer > fourthStepDuration)
		{
			fourthStepTimer = -1.0f;
			Manager<UIManager>.Get().PushPopup("CarUnlockedPopup");
			Manager<UIManager>.Get().FrontPopup.GetComponent<UICarUnlockedPopup>().InitPopup(4);
			boostAnimSeen = true;
		}
		
	}
	
	
	private void SetCenterObjectVisible(){
		
		// Starts a fade-in on every sprite and text fader under BlackCarObj, so the center panel
		// shows in the initial layout.
		UISpriteFader[] sprites = BlackCarObj.GetComponentsInChildren<UISpriteFader>();
		UITextFader[] texts = BlackCarObj.GetComponentsInChildren<UITextFader>();
		
		foreach(UISpriteFader spr in sprites){spr.StartFadeIn(0f, 1f);}
		foreach(UITextFader text in texts){text.StartFadeIn(0f, 1f);}
		
	}
	
	private void StartCenterObjectFadeOut(){
		
		// Fades out every fader under BlackCarObj over firstStepDuration, the same length as step
		// 1 itself.
		UISpriteFader[] sprites = BlackCarObj.GetComponentsInChildren<UISpriteFader>();
		UITextFader[] texts = BlackCarObj.GetComponentsInChildren<UITextFader>();
		
		foreach(UISpriteFader spr in sprites){spr.StartFadeOut(firstStepDuration);}
		foreach(UITextFader text in texts){text.StartFadeOut(firstStepDuration);}
	}
	
	private void StartBlackObjectFadeIn(){
		
		// The child path CenterAnchor/TextBG must exist under the second layout; its faders start
		// fading in using secondStepDuration.
		UISpriteFader [] sprites = SecondStateObj.transform.FindChild("CenterAnchor/TextBG").GetComponentsInChildren<UISpriteFader>();
		foreach(UISpriteFader spr in sprites){spr.StartFadeIn(secondStepDuration,0f);}
	}

//--------------------------------
	
#region UNITY EVENTS
	void Update()
	{
		// Passes the master time source's total time to the sequence every frame; nothing happens
		// unless a step timer is armed.
		float now = TimeManager.Instance.MasterSource.TotalTime;
		UpdateUnlockAnimation(now);
	}
#endregion
}
