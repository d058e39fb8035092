/*
 * Confirms a stage restart: Yes empties the popup stack and then restarts the stage, and No only
 * closes this popup.
 */
using UnityEngine;

public class UIConfirmRestartPopup : MonoBehaviour 
{
	public UIButton YesButton;
	
	public UIButton NoButton;
	
	public UITextField tfPopupLabel;
	
	/// <summary>
	/// The label is localized only when the data loader exists.
	/// </summary>
	void OnShow(UIPopup popup)
	{
		if(null != PELBEDOR_DataLoader.Instance)
		{
			tfPopupLabel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("restart_game_confirm");
		}
	}
	
	void Signal_OnYesButtonsRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		// Clears the popup stack and pops before restarting, so the restarted stage begins with no
		// popups from this flow.
		Manager.Get<UIManager>().ClearPopups();
		Manager.Get<UIManager>().PopPopup();
		GameManager.Instance.RestartStage();
	}
	
	void Signal_OnNoButtonsRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		Manager.Get<UIManager>().PopPopup();
	}
}
