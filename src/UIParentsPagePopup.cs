/*
 * Credits popup that localizes its title, copies it into the stroke text field and fills the info
 * text; the back button and the Android back key both close it with a click sound.
 */
using UnityEngine;
using DALTETEC.Core;

[AddComponentMenu("PELBEDOR/UI/UIParentsPagePopup")]
public class UIParentsPagePopup : MonoBehaviour
{
    public UITextField tfTitle;
    public UITextField tfTitleStroke;
    public UITextField tfInfo;


    void OnEnable()
    {
        tfTitle.text = PELBEDOR_DataLoader.Instance.GetLocaleString("credits");
        tfTitleStroke.text = tfTitle.text;
        tfInfo.text = PELBEDOR_DataLoader.Instance.GetLocaleString("credits_info");
    }

	void Signal_OnBackRelease(UIButton button)
	{
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        UIManager.Instance.PopPopup();
	}

    void OnAndroidBackButtonRelease()
    {
        Signal_OnBackRelease(null);
    }
}
