/*
 * Drives the end-of-game reward screen. On each show it syncs the sound toggle buttons, then
 * either replays its two animations or snaps them to their last frame. It fills the localized
 * labels and the overall score only once. Two static flags, shared with other pages, decide how it
 * behaves. DontPlayAnim is cleared by UIGameCompletedPage before it navigates here, so the intro
 * plays once; after that, returns from the help or boost pages show the finished pose. Button
 * signals play a click, then navigate, toggle sound, or submit the score. Pressing Space triggers
 * Continue.
 */
using UnityEngine;

public class UIFinalRewardPage : MonoBehaviour 
{
	/// <summary>
	/// When true, OnShow jumps both animations to their final frame instead of playing them. OnShow
	/// sets it after the first full play, and UIGameCompletedPage resets it to false.
	/// </summary>
	public static bool DontPlayAnim = false;

	/// <summary>
	/// Labels and score are written only while this is true. OnShow clears it after the first fill
	/// and nothing here sets it back, so later shows keep the texts already written.
	/// </summary>
	public static bool HaveToFill = true;
	
	
	public UITextField diamondsTxt;
	
	public UITextField titleLabelTxt;	
	
	public UITextField overallScoreLabelTxt;
	public UITextField overallScoreTxt;	
	
	public UIButton submitBtn;
	public UIButton continueBtn;
	public UIButton SoundOnButton;
    public UIButton SoundOffButton;


    public Animation earthAnim;
	
	/// <summary>
	/// Animation on the child named root, cached in Awake. OnShow uses it without a null check.
	/// </summary>
	private Animation anim;

    private void OnShow(UIPage page)
    {
        // Both sound buttons share one spot, and only the one matching SoundsActive is active.
        SoundOffButton.transform.localPosition = SoundOnButton.transform.localPosition;

        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
        SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);

        if (DontPlayAnim)
		{
			// Play, then normalizedTime 1, then Sample applies the clip's last frame at once, so
			// the page appears in its end state without motion.
			anim.Play();
			anim[anim.clip.name].normalizedTime = 1;				
			anim.Sample();

			earthAnim.Play();
			earthAnim[earthAnim.clip.name].normalizedTime = 1;				
			earthAnim.Sample();
		}
		else
		{
			// Rewind and Sample apply frame zero before Play, so the end pose from an earlier show
			// is not drawn first.
			anim.Rewind();
			anim.Sample();
			anim.Play();

			earthAnim.Rewind();
			earthAnim.Sample();
			earthAnim.Play();
			
			DontPlayAnim = true;
		}

		if (!HaveToFill)
        {
            return;
        }

		submitBtn.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("submit_btn");
		continueBtn.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("continue_btn");
		
		PELBEDOR_PersistentData dataMng = PELBEDOR_PersistentData.Instance;
		int currLevel = dataMng.GetCurrentLevel();
		
		titleLabelTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("end_game_reward");	
		overallScoreLabelTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("overall_score");
		overallScoreTxt.text = dataMng.GetOverallScore().ToString();

        HaveToFill = false;
    }
	
	
	void Signal_OnHelpRelease(UIButton button)
	{
		// Ignored while UIRoot reports input locked. Otherwise it clicks, stores this page's name
		// in UIHelpPage.PrevPage and opens the help page.
		if (Manager<UIRoot>.Get().IsInputLocked())
			return;
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		UIHelpPage.PrevPage = "RewardFinalPage";
		Manager<UIManager>.Get().GoToPage("HelpPage");
	}

    void Signal_OnHomeButtonRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        Manager<UIManager>.Get().GoToPage("StartPage");
    }

    void Signal_OnSoundsButtonsRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        // Music follows the sound flag, so one button mutes or unmutes both, and the visible
        // button is then swapped to match.
        SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
        SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;

        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
        SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
    }

    void Signal_OnBoostRelease(UIButton button)
	{
		if (Manager<UIRoot>.Get().IsInputLocked())
			return;
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		// Same pattern as help: this page's name goes into UIBoostsPage.PrevPage before the boost
		// page opens.
		UIBoostsPage.PrevPage = "RewardFinalPage";
		Manager<UIManager>.Get().GoToPage("BoostPage");
	}
	
	void Signal_OnContinueButtonRelease(UIButton button)
	{	
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

		Manager<UIManager>.Get().GoToPage("StartPage");	

	}
	
	void Signal_OnSubmitButtonRelease(UIButton button)
	{		
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		// Sends the persisted overall score to the highscore manager found on the tagged API
		// object. The page stays open afterward.
		GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>().SaveHighscore(PELBEDOR_PersistentData.Instance.GetOverallScore());
	}
	
	void Signal_OnNorronorButtonRelease(UIButton button)
	{
		if (Manager<UIRoot>.Get().IsInputLocked())
			return;
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
	
		// Runs script in the hosting web page to open an external page in a new window, then
		// notifies GameManager.
		Application.ExternalEval("window.open('http://www.games-portal.example','_blank')");
		GameManager.Instance.OnNorronorBtnClick();
	}
	
	void Awake()
	{
		anim = transform.FindChild("root").gameObject.GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Space acts as a Continue click only when that button is active in the hierarchy, not
		// disabled, and no popup is in front.
		if (Input.GetKeyDown(KeyCode.Space) &&
			continueBtn.gameObject.activeInHierarchy &&
			continueBtn.State != UIButton.StateType.Disabled &&
			Manager<UIManager>.Get().FrontPopup == null)
		{			
			Signal_OnContinueButtonRelease(continueBtn);
		}
	}
}
