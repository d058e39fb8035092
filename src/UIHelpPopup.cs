/*
 * Help popup that fills five body fields with localized texts on show. It closes by popping itself
 * off the popup stack, either from its close button or from the Space key. The collect text always
 * uses the first collect key, whatever the extraction state.
 */
using UnityEngine;

public class UIHelpPopup : MonoBehaviour
{
	public UIButton closeButton;
	
	// Body
	public UITextField TextField1;
	public UITextField TextField2;
	public UITextField TextField2b;
	public UITextField TextField3;
	public UITextField TextField4;

	private void OnShow(UIPopup page)
	{
		// Body
		TextField1.text = PELBEDOR_DataLoader.Instance.GetLocaleString("drive_info");
		TextField2.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info");
		TextField2b.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info2");
		TextField3.text = PELBEDOR_DataLoader.Instance.GetLocaleString("collect_info");
		TextField4.text = PELBEDOR_DataLoader.Instance.GetLocaleString("upgrade_info");
	}
	
	private void Signal_OnResumeButtonRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PopPopup();
	}
	
	private void Update()
	{
		// Space closes the popup only while the close button is active in the hierarchy and its
		// state is not Locked.
		if(Input.GetKeyDown(KeyCode.Space))
			if((closeButton.gameObject.activeInHierarchy) && (closeButton.State != UIButton.StateType.Locked))
				Signal_OnResumeButtonRelease(closeButton);
	}
}
