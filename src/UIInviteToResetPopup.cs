/*
 * Confirmation popup for resetting saved progress at the end of the game: when shown it fills both
 * labels from locale strings, and each button plays the click sound and closes the popup.
 */
using UnityEngine;
using LitJson;

public class UIInviteToResetPopup : MonoBehaviour
{
    public UIButton YesButton;
    public UIButton NoButton;
    public UITextField tfPopupLabel;
    public UITextField tfPopupLabel2;


    void OnShow(UIPopup popup)
    {
        if (PELBEDOR_DataLoader.Instance != null)
        {
            tfPopupLabel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("reset_confirmation_endgame");
            tfPopupLabel2.text = PELBEDOR_DataLoader.Instance.GetLocaleString("reset_confirmation_endgame_info");

        }
    }

    void Signal_OnYesButtonsRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        UIManager.Get().PopPopup();

        // Only the yes path clears persistent data, and it does so after the popup has been
        // removed from the stack.
        PELBEDOR_PersistentData.Instance.Reset();
    }

    void Signal_OnNoButtonsRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        UIManager.Get().PopPopup();
    }
}
