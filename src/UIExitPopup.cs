/*
 * Confirms leaving a game: Yes clears all popups and returns to the gate selection, and No only
 * closes this popup.
 */
using UnityEngine;

public class UIExitPopup : MonoBehaviour
{
	public UIButton YesButton;
	
	public UIButton NoButton;
	
	public UITextField tfPopupLabel;
	
	void OnShow(UIPopup popup)
	{ 
		if(PELBEDOR_DataLoader.Instance != null)
		{
			tfPopupLabel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_exit");
		}
	}
	
	void Signal_OnYesButtonsRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		// The popup stack is emptied before returning to gate selection.
		Manager.Get<UIManager>().ClearPopups();
		Manager.Get<UIManager>().PopPopup();
		GameManager.Instance.ReturnToChoose();
	}
	
	void Signal_OnNoButtonsRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		Manager.Get<UIManager>().PopPopup ();
	}
}
