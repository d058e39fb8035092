/*
 * Runs the start menu page. Most button handlers return early while UIRoot reports input as
 * locked, then play a click and open a page, a popup or a browser window. OnShow sets up the
 * paired sound buttons from SoundsManager, fills the localized labels, and offers a reset popup
 * once after the game is completed. OnEnable and OnDisable turn the game camera off and on around
 * this page, and Update lets Space trigger the play handler.
 */
using UnityEngine;

[AddComponentMenu("PELBEDOR/UI/UIStartpage")]
public class UIStartPage : MonoBehaviour
{
    public UIButton playButton;
    public UIButton moreGamesButton;
    public UIButton highscoresButton;
    public UIButton helpButton;
    public UIButton SoundOnButton;
    public UIButton SoundOffButton;
    public UIButton ResetDataButton;
    public UILanguageSelector languageSelector;
    GameObject title;
    protected bool blinkActive = false;

    void Signal_OnPlayRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }

        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        // Players who have not seen the intro yet go to the intro page instead of the choose page.
        if (PELBEDOR_PersistentData.Instance.IntroShowed)
        {
            Manager<UIManager>.Get().GoToPage("ChoosePage");
        }
        else
        {
            Manager<UIManager>.Get().GoToPage("IntroPage");
        }
    }

    void Signal_OnHelpRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }

        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        // Static field set before navigating, so the help page is told that this page opened it.
        UIHelpPage.PrevPage = "StartPage";
        Manager<UIManager>.Get().GoToPage("HelpPage");
    }

    void Signal_OnSoundsButtonsRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        // Sounds are flipped and music is forced to match, so both end up on or both off. For
        // example, sounds on with music off becomes sounds off with music off.
        SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
        SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;
        // Exactly one button of the pair stays visible, the one matching the new state.
        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
        SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
    }

    void Signal_OnResetDataRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PushPopup("ConfirmResetPopup");
    }

    void Signal_OnMoreGamesButtonRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        // JavaScript run in the hosting web page opens a new browser tab, then GameManager is
        // notified of the click.
        Application.ExternalEval("window.open('http://www.games-portal.example','_blank')");
        GameManager.Instance.OnMoreGamesBtnClick();
    }

    void Signal_OnNorronorButtonRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        Application.ExternalEval("window.open('http://www.games-portal.example','_blank')");
        GameManager.Instance.OnNorronorBtnClick();
    }

    void Signal_OnHighscoresButtonRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }

        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        // The highscores display is reached through whatever object carries the tag.
        GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>().ShowHighscores();
    }

    void OnEnable()
    {
        // Guarded so the page can be enabled when no GameManager instance exists.
        if (GameManager.Instance != null)
        {
            GameManager.Instance.DisableCamera();
        }
    }

    void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.EnableCamera();
        }
    }

    void OnShow(UIPage page)
    {
        languageSelector.Initialize();
        // Both sound buttons share one position, so toggling their visibility looks like one
        // button changing face.
        SoundOffButton.transform.localPosition = SoundOnButton.transform.localPosition;
        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
        SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
        FillMultilanguageText();

        // The flag is set and saved at once, so later calls to OnShow skip this popup.
        if ((PELBEDOR_PersistentData.Instance.IsGameCompleted()) && (!PELBEDOR_PersistentData.Instance.InvitedToReset()))
        {
            Manager<UIManager>.Get().PushPopup("InviteToResetPopup");
            PELBEDOR_PersistentData.Instance.SetInvitedToReset(true);
            PELBEDOR_PersistentData.Instance.Save();
        }
    }

    private void FillMultilanguageText()
    {
        playButton.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("play_btn");
        moreGamesButton.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("more_games_btn");         
    }

    void OnLanguageChanged()
    {
        // Labels are refreshed here because FillMultilanguageText is otherwise called only from
        // OnShow.
        FillMultilanguageText();
    }

    void Update()
    {
        // Space acts as play only while the button is visible, not held down, and no popup is in
        // front. The handler still checks the input lock.
        if ((Input.GetKeyDown(KeyCode.Space)) && (playButton.gameObject.activeInHierarchy) && (playButton.State != UIButton.StateType.Down) && (Manager<UIManager>.Get().FrontPopup == null))
        {
            Signal_OnPlayRelease(playButton);
        }
    }
}
