/*
 * Tutorial popup that sets its localized score-bonus text when shown and closes with a click sound
 * on its close button or the Space key.
 */
using UnityEngine;

public class UITutorialCoinsPopup : MonoBehaviour {

    public UITextField tfText;
 
    public UIButton closeBtn;

    #region Button Signals
    void Signal_OnCloseButtonRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PopPopup();
    }
    #endregion
 
    void OnShow(UIPopup popup)
    {
        tfText.text = PELBEDOR_DataLoader.Instance.GetLocaleString("tutorial_scorebonuses");
    }


    // Update is called once per frame

	void Update () {
        // Space acts only while the close button is visible and not in its ButtonActive state.
        if (Input.GetKeyDown(KeyCode.Space) && closeBtn.gameObject.activeInHierarchy && closeBtn.State != UIButton.StateType.ButtonActive)
        {
            Signal_OnCloseButtonRelease(closeBtn);
        }
	}
}
