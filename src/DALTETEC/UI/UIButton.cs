using UnityEngine;
using DALTETEC.Core;

/// <summary>
/// A button driven by the engine's mouse messages on its own object. Each event sends the button
/// to the targets its Signal holds (set by the scene or by code). A Disabled button keeps its look
/// but still sends its events: the handlers of the buttons the code disables (locked gates, upgrades
/// the diamonds don't cover) check that case themselves.
/// </summary>
[AddComponentMenu("DALTETEC/UI/UIButton")]
public class UIButton : MonoBehaviour
{
	/// <summary>
	/// The code names the pressed state Select, Down, PRESS or ButtonActive, and the disabled one
	/// Disabled, DISABLED or Locked; the aliases share one value.
	/// </summary>
	public enum StateType
	{
		Normal,
		Over,
		Select,
		Disabled,
		Down = Select,
		PRESS = Select,
		ButtonActive = Select,
		DISABLED = Disabled,
		Locked = Disabled
	}

	/// <summary>
	/// The state the button starts in; set by the scene.
	/// </summary>
	public StateType state = StateType.Normal;

	public Signal onPressEvent = Signal.Create<UIButton>();
	public Signal onReleaseEvent = Signal.Create<UIButton>();
	public Signal onReleaseOutsideEvent = Signal.Create<UIButton>();
	public Signal onMouseOverEvent = Signal.Create<UIButton>();
	public Signal onMouseOutEvent = Signal.Create<UIButton>();
	public Signal onEnableEvent = Signal.Create<UIButton>();
	public Signal onDisableEvent = Signal.Create<UIButton>();

	internal bool isMouseOver = false;
	protected bool isPressed = false;

	/// <summary>
	/// Leaving Disabled fires onEnableEvent, entering it fires onDisableEvent.
	/// </summary>
	public StateType State
	{
		get { return state; }
		set
		{
			if (value == state)
				return;

			bool wasDisabled = StateType.Disabled == state;
			state = value;

			if (wasDisabled)
			{
				onEnableEvent.Invoke(this);
			}
			else if (StateType.Disabled == value)
			{
				isMouseOver = false;
				isPressed = false;
				onDisableEvent.Invoke(this);
			}
		}
	}

	void OnMouseEnter()
	{
		isMouseOver = true;
		if (!isPressed)
			SetLook(StateType.Over);
		onMouseOverEvent.Invoke(this);
	}

	void OnMouseDown()
	{
		isPressed = true;
		SetLook(StateType.Select);
		onPressEvent.Invoke(this);
	}

	/// <summary>
	/// Released over the button it was pressed on.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if (!isPressed)
			return;

		isPressed = false;
		SetLook(StateType.Over);
		onReleaseEvent.Invoke(this);
	}

	/// <summary>
	/// Released anywhere; only a release away from the button counts here, since one over it
	/// arrives as OnMouseUpAsButton, before or after this message.
	/// </summary>
	void OnMouseUp()
	{
		if (!isPressed || isMouseOver)
			return;

		isPressed = false;
		SetLook(StateType.Normal);
		onReleaseOutsideEvent.Invoke(this);
	}

	void OnMouseExit()
	{
		if (!isMouseOver)
			return;

		isMouseOver = false;
		if (!isPressed)
			SetLook(StateType.Normal);
		onMouseOutEvent.Invoke(this);
	}

	void SetLook(StateType look)
	{
		if (StateType.Disabled != state)
			state = look;
	}

	/// <summary>
	/// A hidden button forgets the pointer, so it shows Normal when it comes back.
	/// </summary>
	void OnDisable()
	{
		isMouseOver = false;
		isPressed = false;
		if (StateType.Disabled != state)
			state = StateType.Normal;
	}
}
