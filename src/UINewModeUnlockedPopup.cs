/*
 * Popup announcing an unlocked mode; InitPopup sets its text, and the close button or Space plays
 * the click sound and pops it.
 */
using UnityEngine;
using LitJson;

public class UINewModeUnlockedPopup : MonoBehaviour {
    public UITextField tfText;
    public UIButton closeBtn;


    void Signal_OnCloseButtonRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        
        UIManager.Get().PopPopup();
    }

    void Update()
    {
        // Space acts only while the close button is visible and not being pressed.
        if (Input.GetKeyDown(KeyCode.Space) && closeBtn.gameObject.activeInHierarchy && closeBtn.State != UIButton.StateType.PRESS)
        {
            Signal_OnCloseButtonRelease(closeBtn);
        }
    }

    public void InitPopup(int idx)
    {
       
        tfText.text = PELBEDOR_DataLoader.Instance.GetLocaleString("new_mode_unlocked");
    }
}
