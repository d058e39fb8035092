/*
 * Popup showing a title and text from the two static fields, which must be set before it is
 * pushed. Closing plays a click and pops it.
 */
using UnityEngine;

public class UIInfoPopup : MonoBehaviour
{
    public static string infoTitle;
    public static string infoText;

    public UITextField title;
    public UITextField descr;
		
    private void OnShow(UIPopup popup)
	{
		GameManager gameManager = GameManager.Instance;

        title.text = infoTitle;                
        descr.text = infoText;
	}

    private void Signal_OnCloseButtonRelease(UIButton button)
	{
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PopPopup();
	}
}
