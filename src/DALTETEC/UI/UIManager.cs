using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one page at a time and a stack of popups over it. A page or popup is a GameObject named
/// after it, carrying a UIPage or UIPopup, anywhere under this object (UIRoot parents itself here);
/// it is looked up by name, inactive ones included, and is active only while shown.
/// </summary>
[AddComponentMenu("DALTETEC/UI/UIManager")]
public class UIManager : Manager<UIManager>
{
	public static UIManager Instance
	{
		get { return Get(); }
	}

	public bool dontDestroyOnLoad = true;

	/// <summary>
	/// The layers UI colliders sit on, for 2D hit tests.
	/// </summary>
	public LayerMask uiLayers;

	/// <summary>
	/// The camera drawing the UI; the first camera under this object when the scene sets none.
	/// </summary>
	public Camera uiCamera = null;

	/// <summary>
	/// The UI's own clock, which runs on while the master clock is paused.
	/// </summary>
	protected TimeSource uiTimeSource = null;

	protected UIFlyers flyers = new UIFlyers();

	protected UIPage activePage = null;
	protected List<UIPopup> popups = new List<UIPopup>();
	protected bool pausedByPopups = false;
	protected Collider2D[] hitBuffer = new Collider2D[8];

	public Camera UICamera
	{
		get
		{
			if (null == uiCamera)
				uiCamera = gameObject.GetComponentInChildren<Camera>();
			return uiCamera;
		}
	}

	public UIPage ActivePage
	{
		get { return activePage; }
	}

	/// <summary>
	/// Null before the first page.
	/// </summary>
	public string ActivePageName
	{
		get { return null != activePage ? activePage.name : null; }
	}

	/// <summary>
	/// The top of the popup stack, or null when it is empty.
	/// </summary>
	public UIPopup FrontPopup
	{
		get { return popups.Count > 0 ? popups[popups.Count - 1] : null; }
	}

	void Awake()
	{
		base.Awake();

		uiTimeSource = gameObject.GetComponent<TimeSource>();
		flyers.Initialize();

		if (dontDestroyOnLoad)
			DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Synchronous: the old page gets OnHide and is deactivated, then the new one is activated and
	/// gets OnShow and "OnEnter" + its name. An unknown name changes nothing.
	/// </summary>
	public void GoToPage(string pageName)
	{
		UIPage page = Find<UIPage>(pageName);
		if (null == page)
		{
			Debug.LogWarning("UIManager: no page named " + pageName);
			return;
		}

		if (null != activePage)
		{
			activePage.gameObject.SendMessage("OnHide", activePage, SendMessageOptions.DontRequireReceiver);
			activePage.gameObject.SetActive(false);
		}

		activePage = page;
		page.gameObject.SetActive(true);
		page.gameObject.SendMessage("OnShow", page, SendMessageOptions.DontRequireReceiver);
		page.gameObject.SendMessage("OnEnter" + pageName, page, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The popup becomes FrontPopup at once (moved up if it was already in the stack), is
	/// activated and gets OnShow.
	/// </summary>
	public void PushPopup(string popupName)
	{
		UIPopup popup = Find<UIPopup>(popupName);
		if (null == popup)
		{
			Debug.LogWarning("UIManager: no popup named " + popupName);
			return;
		}

		popups.Remove(popup);
		popups.Add(popup);
		popup.gameObject.SetActive(true);
		popup.gameObject.SendMessage("OnShow", popup, SendMessageOptions.DontRequireReceiver);
		UpdatePause();
	}

	/// <summary>
	/// Removes the front popup; nothing happens on an empty stack.
	/// </summary>
	public void PopPopup()
	{
		if (popups.Count > 0)
			RemoveAt(popups.Count - 1);
	}

	public void ClearPopups()
	{
		while (popups.Count > 0)
			RemoveAt(popups.Count - 1);
	}

	/// <summary>
	/// False when the popup is not in the stack.
	/// </summary>
	public bool BringPopupToFront(string popupName)
	{
		int index = IndexOf(popupName);
		if (index < 0)
			return false;

		UIPopup popup = popups[index];
		popups.RemoveAt(index);
		popups.Add(popup);
		return true;
	}

	public bool IsPopupInStack(string popupName)
	{
		return IndexOf(popupName) >= 0;
	}

	public void RemovePopupFromStack(string popupName)
	{
		int index = IndexOf(popupName);
		if (index >= 0)
			RemoveAt(index);
	}

	/// <summary>
	/// True when the pointer is over a live button, or a button's collider on uiLayers lies under
	/// the screen point.
	/// </summary>
	public bool IsButtonUnder(Vector3 screenPos)
	{
		foreach (UIButton button in gameObject.GetComponentsInChildren<UIButton>())
		{
			if (button.isMouseOver)
				return true;
		}

		if (null == UICamera)
			return false;

		int hitCount = Physics2D.OverlapPointNonAlloc(UICamera.ScreenToWorldPoint(screenPos), hitBuffer, uiLayers);
		for (int i = 0; i < hitCount; i++)
		{
			if (null != hitBuffer[i].gameObject.GetComponent<UIButton>())
				return true;
		}
		return false;
	}

	protected T Find<T>(string uiName) where T : Component
	{
		if (null == uiName)
			return null;

		foreach (T item in gameObject.GetComponentsInChildren<T>(true))
		{
			if (item.name == uiName)
				return item;
		}
		return null;
	}

	protected int IndexOf(string popupName)
	{
		return popups.FindIndex(p => p.name == popupName);
	}

	/// <summary>
	/// onRemoveFromStack fires while the popup is still active; then it is deactivated.
	/// </summary>
	protected void RemoveAt(int index)
	{
		UIPopup popup = popups[index];
		popups.RemoveAt(index);
		popup.onRemoveFromStack.Invoke(popup);
		popup.gameObject.SetActive(false);
		UpdatePause();
	}

	/// <summary>
	/// The master clock is paused while a pausing popup is in the stack. It is paused after the
	/// popup is in front, so the onGamePaused handlers see it there.
	/// </summary>
	protected void UpdatePause()
	{
		bool pause = popups.Exists(p => p.pausesGame);
		if (pause == pausedByPopups)
			return;

		pausedByPopups = pause;
		if (pause)
			TimeManager.Instance.Pause();
		else
			TimeManager.Instance.Resume();
	}
}
