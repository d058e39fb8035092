/*
 * Fills the help page each time it is shown. It sets localized title and body texts, picks a world
 * image from the current level, and shows a good or bad icon from the extraction state. The button
 * handlers play a click and then do one of three things: return to the page named in the static
 * PrevPage, toggle sound and music together, or open an external link. PrevPage is static and must
 * be set before this page's resume button is used.
 */
using UnityEngine;

public class UIHelpPage : MonoBehaviour
{
	public static string PrevPage;

	public UIButton closeButton;
	public UIButton SoundOffButton;
	public UIButton SoundOnButton;
	
	// Title
	public UITextField tfTitle;
	
	// Body
	public UITextField TextField1;
	public UITextField TextField2;
	public UITextField TextField2b;
	public UITextField TextField3;
	public UITextField TextField4;
	
	public GameObject worldEasy;
	public GameObject worldMedium;
	public GameObject worldHard;
	
	public GameObject IconGoodGo;
	public GameObject IconBadGo;
	

	/// <summary>
	/// Runs on every show, so the texts and icons follow the current locale, level and extraction
	/// state rather than values from an earlier visit.
	/// </summary>
	private void OnShow(UIPage page)
	{
		SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
		SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
		
		// Title
		tfTitle.text = PELBEDOR_DataLoader.Instance.GetLocaleString("help_title");
		
		// Body
		TextField1.text = PELBEDOR_DataLoader.Instance.GetLocaleString("drive_info");
		TextField2.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info");
		TextField2b.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info2");
		// The extraction flag picks between two locale keys for the collect text, and the same
		// flag picks the icon below.
		TextField3.text = PELBEDOR_DataLoader.Instance.GetLocaleString(PELBEDOR_PersistentData.Instance.IsExtractionCompleted() ? "collect_info2" : "collect_info");
		TextField4.text = PELBEDOR_DataLoader.Instance.GetLocaleString("upgrade_info");
		
		// Each world object covers six levels: 0 to 5 easy, 6 to 11 medium, 12 to 17 hard. At 18
		// or above none of the three is active.
		int gateNum = PELBEDOR_PersistentData.Instance.GetCurrentLevel();
		worldEasy.SetActive(gateNum < 6);
		worldMedium.SetActive(gateNum >= 6 && gateNum < 12);
		worldHard.SetActive(gateNum >= 12 && gateNum < 18);
		
		if(PELBEDOR_PersistentData.Instance.IsExtractionCompleted())
		{
			IconGoodGo.SetActive(true);
			IconBadGo.SetActive(false);
		}
		else
		{
			IconGoodGo.SetActive(false);
			IconBadGo.SetActive(true);		
		}
	}

	private void Signal_OnResumeButtonRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().GoToPage(PrevPage);
	}
	
	private void Signal_OnSoundsButtonsRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		// Music always takes the new sound flag, so one button turns both on or off together. The
		// two buttons are then swapped so exactly one is active.
		SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
		SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;
		
		SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
		SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
	}
	


    #region norronor

    private void Signal_OnNorronorButtonRelease(UIButton button)
    {
        // The press is ignored while the UI root reports input as locked.
        if (Manager<UIRoot>.Get().IsInputLocked())
            return;

        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        // Opens the link in a new browser window by having the hosting web page evaluate
        // JavaScript.
        Application.ExternalEval("window.open('http://www.norronor.com','_blank')");
        GameManager.Instance.OnNorronorBtnClick();
    }

    #endregion
}
