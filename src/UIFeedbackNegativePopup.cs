/*
 * Shows a message popup whose text comes from the static infoText, which must be set before the
 * popup is shown.
 */
using UnityEngine;

public class UIFeedbackNegativePopup : MonoBehaviour
{
	
	public static string infoText;
	
	public UITextField descr;

	void OnShow(UIPopup popup)
	{ 
		GameManager gm = GameManager.Instance;

		// Copies the static text each time the popup is shown, so a later value replaces the old
		// one on the next show.
		descr.text = infoText; 
	}

	/// <summary>
	/// Plays the click and closes only this popup.
	/// </summary>
	void Signal_OnCloseButtonRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		Manager.Get<UIManager>().PopPopup();
	}
}
