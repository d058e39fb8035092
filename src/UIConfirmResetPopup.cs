/*
 * Confirms a game reset: Yes closes the popup and resets the persistent data, and No only closes
 * it.
 */
using UnityEngine;

public class UIConfirmResetPopup : MonoBehaviour
{
	public UIButton YesButton;
	
	public UIButton NoButton;
	
	public UITextField tfPopupLabel;
	
	/// <summary>
	/// The label stays unchanged if the data loader does not exist yet.
	/// </summary>
	void OnShow(UIPopup popup)
	{
		if(null != PELBEDOR_DataLoader.Instance)
		{
			tfPopupLabel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("reset_game_confirm");
		}
	}
	
	void Signal_OnYesButtonsRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		Manager.Get<UIManager>().PopPopup();
		
		// The reset runs after the popup is popped.
		PELBEDOR_PersistentData.Instance.Reset();
	}
	
	void Signal_OnNoButtonsRelease(UIButton button)
	{
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		
		Manager.Get<UIManager>().PopPopup();
	}
}
