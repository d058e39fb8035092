/*
 * Keeps an on/off sound button pair in step with SoundsManager. OnEnable shows the button matching
 * the current state, skipping this when no SoundsManager exists. The release handler flips sound,
 * makes music follow it, and swaps the visible button.
 */
using UnityEngine;

public class UISoundsButtons : MonoBehaviour
{
	public UIButton SoundOnButton = null;
	public UIButton SoundOffButton = null;
	
	void OnEnable ()
	{
        if (null != SoundsManager.Instance)
        {
			SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
			SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
        }
	}
	
	void Signal_OnSoundsButtonsRelease(UIButton button)
	{
		(Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>()).PlayClick();
		SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
		SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;
        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
        SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
	}
}
