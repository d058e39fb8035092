/*
 * Tutorial popup that shows localized text and a single icon for a chosen boost index. It closes
 * with a click sound, either from the close button's release signal or from the Space key.
 */
using UnityEngine;

public class UITutorialBoostPopup : MonoBehaviour {

    public UITextField tfText;
    public GameObject carPlaceholder;
    public GameObject[] Icons;
    public UIButton closeBtn;

    void Awake()
    {

    }
 
    #region Button Signals
    void Signal_OnCloseButtonRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PopPopup();
    }
    #endregion
 
    /// <summary>
    /// Indexes 0 to 3 choose the localization key; any other index keeps the key "magnet", which is
    /// looked up as is. carIdx also indexes Icons, so it must be within that array's bounds.
    /// </summary>
    public void InitPopup(int carIdx)
    {
        string text = "magnet";
        switch (carIdx)
        {
            case 0:
                text = "tutorial_shield";
                break;

            case 1:
                text = "tutorial_magnet";
                break;

            case 2:
                text = "tutorial_laser";
                break;

            case 3:
                text = "tutorial_emp";
                break;
        }

        tfText.text = PELBEDOR_DataLoader.Instance.GetLocaleString(text);

        for (int i = 0; i < Icons.Length; i++)
        {
            Icons[i].SetActive(false);
        }

        // The null check skips an unassigned icon slot; every other icon has already been hidden
        // above.
        if (null != Icons[carIdx])
            Icons[carIdx].SetActive(true);
    }

     
    // Update is called once per frame
    void Update () 
    {
        // Space closes the popup only while the close button is active in the hierarchy and not in
        // its ButtonActive state.
        if (Input.GetKeyDown(KeyCode.Space) && closeBtn.gameObject.activeInHierarchy && closeBtn.State != UIButton.StateType.ButtonActive)
        {
           Signal_OnCloseButtonRelease(closeBtn);
        }
	}
}
