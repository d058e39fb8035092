/*
 * Web pause popup: shop and home both open the shared warning popup and point its OK button at the
 * matching action, resume pops this popup, and restart only plays the click sound. Awake raises
 * every sprite and nine-slice beneath it, inactive ones included, by two sorting orders.
 */
using UnityEngine;
using DALTETEC.Core;

using LitJson;

[AddComponentMenu("PELBEDOR/UI/UIPausePopupWeb")]
public class UIPausePopupWeb : MonoBehaviour
{
    public UIButton restartButton;
    public UIButton shopButton;
    public UIButton homeButton;
    
	public UITextField tfArrowUp;
	public UITextField tfArrowDown;
	public UITextField tfArrowSides;

	void Signal_OnShopButtonRelease(UIButton button)
	{
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        Manager<UIManager>.Get().PushPopup("WarningPopup");

        // Right after PushPopup the front popup is the warning popup that was just pushed, so this
        // is the object being wired.
        GameObject popupWarning = Manager<UIManager>.Get().FrontPopup.gameObject;

        // The popup is reused, so the targets that earlier opens added are removed first.
        Signal okRelease = popupWarning.transform.FindChild("PopupElements/OkButton").gameObject.GetComponent<UIButton>().onReleaseEvent;
        okRelease.RemoveTarget(popupWarning, "Signal_OnGoToShop");
        okRelease.RemoveTarget(popupWarning, "Signal_OnGoToStartPage");
        // Only one of the two targets stays attached, so here OK leads to the shop, and from the
        // home button to the start page.
        okRelease.AddTarget(popupWarning, "Signal_OnGoToShop");
	}
	
	void Signal_OnRestartButtonRelease(UIButton button)
	{
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
	}
	
	void Signal_OnHomeButtonRelease(UIButton button)
	{
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        Manager<UIManager>.Get().PushPopup("WarningPopup");

        GameObject popupWarning = Manager<UIManager>.Get().FrontPopup.gameObject;

        Signal okRelease = popupWarning.transform.FindChild("PopupElements/OkButton").gameObject.GetComponent<UIButton>().onReleaseEvent;
        okRelease.RemoveTarget(popupWarning, "Signal_OnGoToShop");
        okRelease.RemoveTarget(popupWarning, "Signal_OnGoToStartPage");
        okRelease.AddTarget(popupWarning, "Signal_OnGoToStartPage");
	}

	void Signal_OnResumeButtonRelease(UIButton button)
	{
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PopPopup();
        
        // After the pop, the active page must carry UIIngamePage, which the assert checks.
        UIIngamePage page = UIManager.Instance.ActivePage.gameObject.GetComponent<UIIngamePage>();
        Asserts.Assert(page != null);
	}

    void OnShow(UIPopup popup)
    {
    }

	void Awake()
    {
        SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>(true);

        foreach (SpriteRenderer s in sprites)
            s.sortingOrder += 2;

        UINineSlice[] nineslice = gameObject.GetComponentsInChildren<UINineSlice>(true);

        foreach (UINineSlice n in nineslice)
        {
            n.sortingOrder += 2;
            n.ApplyParameters();
        }
	}

	void Update()
    {
        // Space resumes without checking any button state.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Signal_OnResumeButtonRelease(null);
        }
	}
}
