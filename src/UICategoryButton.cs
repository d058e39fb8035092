/*
 * Category button whose parts Awake finds by child path: DisableButton, ChooseButton,
 * Texts/CategoryDescription, Icons/IcoNormal and Rays are required, while Texts/CategoryName and
 * Icons/IcoGhost are optional. SetState switches the whole button between enabled and disabled. It
 * shows the disable overlay only when disabled, sets the choose button's state, writes the
 * localized texts in per-state colors, and toggles the icons and rays.
 */
using UnityEngine;
using System;

[AddComponentMenu("PELBEDOR/UI/UICategoryButton")]
public class UICategoryButton : MonoBehaviour 
{
	// public vars
	[NonSerialized]
	public UIButton button = null;
	/// <summary>
	/// Both buttons are filled in by Awake, not by the inspector.
	/// </summary>
	[NonSerialized]
	public UIButton disabledButton = null;

	// protected vars
	protected UITextField categoryName;
	protected UITextField categoryDescription;
	protected GameObject iconNormal = null;
	protected GameObject iconGhost = null;
	protected GameObject rays = null;

	// METHODS

#region Initialization
	void Awake () 
	{
		disabledButton = transform.FindChild("DisableButton").GetComponent<UIButton>();
		button = transform.FindChild("ChooseButton").GetComponent<UIButton>();
		
		// The name field is optional, and SetState checks it for null.
		if(transform.FindChild("Texts/CategoryName")!=null){categoryName = transform.FindChild("Texts/CategoryName").GetComponent<UITextField>();}
		categoryDescription = transform.FindChild("Texts/CategoryDescription").GetComponent<UITextField>();
		iconNormal = transform.FindChild("Icons/IcoNormal").gameObject;
		if(transform.FindChild("Icons/IcoGhost") != null)
		iconGhost = transform.FindChild("Icons/IcoGhost").gameObject;		
		rays = transform.FindChild("Rays").gameObject;
	}
#endregion

	// Set icon active for current car selection
	public void SetIcon(Sprite icon)
	{
		iconNormal.GetComponent<SpriteRenderer>().sprite = icon;
	}

	public void SetIconGh(Sprite iconGh)
	{		
		// Needs Icons/IcoGhost to exist, as iconGhost stays null otherwise.
		iconGhost.GetComponent<SpriteRenderer>().sprite = iconGh;
		
	}

	/// <summary>
	/// nameText and descrText are locale keys, resolved through the data loader.
	/// </summary>
	public void SetState(bool enabled, string nameText, string descrText)
	{
		disabledButton.gameObject.SetActive(!enabled);
		button.State = enabled? UIButton.StateType.Normal : UIButton.StateType.Disabled;
		if (categoryName!=null)
		{
			categoryName.text = PELBEDOR_DataLoader.Instance.GetLocaleString(nameText);
			categoryName.color = enabled? new Color(1.0f, 0.9137f, 0.0f) : new Color(0.945f, 0.8118f, 0.8667f);
			categoryName.ApplyParameters();
		}
		categoryDescription.text = PELBEDOR_DataLoader.Instance.GetLocaleString(descrText);
		categoryDescription.color = enabled? Color.white : new Color(0.4431f, 0.2157f, 0.1372f);
		categoryDescription.ApplyParameters();
		// The ghost icon shows only when disabled, while the normal icon and rays show only when
		// enabled.
		if (iconGhost != null)
			iconGhost.SetActive(!enabled);
		iconNormal.SetActive(enabled);
        rays.SetActive(enabled);
	}

}
