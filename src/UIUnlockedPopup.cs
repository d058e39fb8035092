/*
 * Popup that hides the cake button and moves the resume button each time it is enabled. Closing
 * plays a click and pops the popup; the cookbook handler also opens the cookbook categories page
 * after popping.
 */
using UnityEngine;

[AddComponentMenu("PELBEDOR/UI/UIUnlockedPopup")]
public class UIUnlockedPopup : MonoBehaviour
{
    public UIButton cakeButton;
    public UIButton resumeButton;

    void OnEnable()
    {
        cakeButton.gameObject.SetActive(false);
        // Moves the button to world x and z of zero while keeping its height.
        resumeButton.transform.position = new Vector3(0, resumeButton.transform.position.y, 0);
    }
    #region Button Signals
    void Signal_OnCloseRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PopPopup();
    }

    void Signal_OnCookbookRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().GoToPage("CookCategoriesPage");
    }
    #endregion


    /// <summary>
    /// The Android back button closes the popup the same way; the button argument is unused, so
    /// null is passed.
    /// </summary>
    void OnAndroidBackButtonRelease()
    {
        Signal_OnCloseRelease(null);
    }
}
