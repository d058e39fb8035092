using UnityEngine;
using DALTETEC.Core;

/// <summary>
/// Marks a popup's root GameObject; the object's name is the popup name UIManager.PushPopup takes.
/// The popup's own script sits beside it and receives OnShow(UIPopup).
/// </summary>
[AddComponentMenu("DALTETEC/UI/UIPopup")]
public class UIPopup : MonoBehaviour
{
	/// <summary>
	/// While a popup with this set is in the stack, the master clock is paused.
	/// </summary>
	public bool pausesGame = false;

	/// <summary>
	/// Sends the popup when it leaves the stack, by pop, remove or clear.
	/// </summary>
	public Signal onRemoveFromStack = Signal.Create<UIPopup>();
}
