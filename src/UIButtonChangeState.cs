/*
 * Keeps a pair of icons in step with the UIButton on the same GameObject. Awake shows the normal
 * or disabled icon for the button's current state, then registers for the button's enable and
 * disable events so later changes swap the active icon.
 */
using UnityEngine;

[AddComponentMenu("PELBEDOR/UI/UIButtonChangeState")]
public class UIButtonChangeState : MonoBehaviour {
	
	public GameObject normalIcon;
	public GameObject disabledIcon;
	
	private void Awake()
	{
		UIButton btn = gameObject.GetComponent<UIButton>();
		if(btn.State == UIButton.StateType.Disabled)
		{
			normalIcon.SetActive(false);
			disabledIcon.SetActive(true);
		}
		else
		{
			normalIcon.SetActive(true);
			disabledIcon.SetActive(false);
		}
		btn.onEnableEvent.AddTarget(gameObject, "Signal_OnButtonEnabled");
		btn.onDisableEvent.AddTarget(gameObject, "Signal_OnButtonDisabled");
	}


	private void Signal_OnButtonEnabled (UIButton button)
	{
		normalIcon.SetActive(true);
		disabledIcon.SetActive(false);
	}

	private void Signal_OnButtonDisabled (UIButton button)
	{
		normalIcon.SetActive(false);
		disabledIcon.SetActive(true);
	}

}
