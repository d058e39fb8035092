/*
 * Controls one level-select gate button by cross-fading four visual layers (down, up, over, ghost)
 * on the button, arrow and line objects. Awake caches the children. InitGateBtn stores the level
 * number and lock state, and SetupBtnActive or SetupBtnInactive must follow. Either one sets layer
 * visibility and then calls UpdateBtnContents to write the label and place the icons. Pointer
 * signals change layers and drive the arrow animation, but return early while the gate is locked
 * or inactive. A release on the button stores the zero-based level and asks GameManager to load
 * the stage.
 */
using UnityEngine;

public class UIGateBtn : MonoBehaviour
{
	/// <summary>
	/// Cross-fade time in seconds for pointer-driven changes, shared by every gate button.
	/// </summary>
	public static float fadeTime = 0.25f;
	
	public UIButton gateBtn;
	public GameObject arrowGo;
	public GameObject lineGo;
	/// <summary>
	/// Text colors: Dn for the resting and released look, Up for pressed and hover, Gh for an
	/// inactive unlocked gate, LockedGhost for any locked gate.
	/// </summary>
	public Color txtColorDn;
	public Color txtColorUp;
	public Color txtColorGh;
	public Color txtColorLockedGhost;	
	
	private UITextField txt;
	private GameObject btnDn, btnUp, btnOv, btnGh;
	private GameObject arrowDn, arrowUp, arrowOv, arrowGh;
	private GameObject lineDn, lineUp, lineOv, lineGh;
	private GameObject tankGoodGo;
	private GameObject tankBadGo;
	private GameObject lockedGo;
	
	//PelbeDor button stuff
	int levelID;
	/// <summary>
	/// isLocked is read at InitGateBtn. isInactive is set by the Setup methods. Either flag makes
	/// every pointer signal do nothing.
	/// </summary>
	bool isLocked;
	bool isInactive;
	
	void Awake()
	{
		btnDn = gateBtn.transform.FindChild("bt_gate_dn").gameObject;
		btnUp = gateBtn.transform.FindChild("bt_gate_up").gameObject;
		btnOv = gateBtn.transform.FindChild("bt_gate_ov").gameObject;
		btnGh = gateBtn.transform.FindChild("bt_gate_gh").gameObject;
		
		arrowDn = arrowGo.transform.FindChild("gate_arr_dn").gameObject;
		arrowUp = arrowGo.transform.FindChild("gate_arr_up").gameObject;
		arrowOv = arrowGo.transform.FindChild("gate_arr_ov").gameObject;
		arrowGh = arrowGo.transform.FindChild("gate_arr_gh").gameObject;
		
		lineDn = lineGo.transform.FindChild("gate_line_dn").gameObject;
		lineUp = lineGo.transform.FindChild("gate_line_up").gameObject;
		lineOv = lineGo.transform.FindChild("gate_line_ov").gameObject;
		lineGh = lineGo.transform.FindChild("gate_line_gh").gameObject;
		
		txt = gateBtn.transform.FindChild("txt").gameObject.GetComponent<UITextField>();
		tankGoodGo = gateBtn.transform.FindChild("icon_good_caps_small").gameObject;
		tankBadGo = gateBtn.transform.FindChild("icon_bad_caps_small").gameObject;
		lockedGo = gateBtn.transform.FindChild("icon_lock_mini").gameObject;
	}
	
	//** PELBEDOR Buttons Stuff *//	
    public void InitGateBtn(int _levelIdx)
	{
		levelID = _levelIdx;
		// levelID is one-based, while persistent data is zero-based, so gate 3 checks
		// IsLevelUnlocked(2).
		isLocked = !PELBEDOR_PersistentData.Instance.IsLevelUnlocked(levelID-1);
	}
	
	public void SetupBtnActive ()	
	{
		// A locked gate is disabled and shows only its ghost layers. An unlocked gate enables the
		// live layers and snaps to the resting look with zero-duration fades.
		gateBtn.State = (isLocked)?UIButton.StateType.Disabled:UIButton.StateType.Normal;
		isInactive = false;
		
		if (isLocked)
		{
			btnDn.SetActive(false);
			btnUp.SetActive(false);
			btnOv.SetActive(false);
			btnGh.SetActive(true);
			
			arrowDn.SetActive(false);
			arrowUp.SetActive(false);
			arrowOv.SetActive(false);
			arrowGh.SetActive(true);
			
			lineDn.SetActive(false);
			lineUp.SetActive(false);
			lineOv.SetActive(false);
			lineGh.SetActive(true);
			
			txt.color = txtColorLockedGhost;
		}
		else
		{
			btnDn.SetActive(true);
			btnUp.SetActive(true);
			btnOv.SetActive(true);
			btnGh.SetActive(false);
			
			arrowDn.SetActive(true);
			arrowUp.SetActive(true);
			arrowOv.SetActive(true);
			arrowGh.SetActive(false);
			
			lineDn.SetActive(true);
			lineUp.SetActive(true);
			lineOv.SetActive(true);
			lineGh.SetActive(false);
			
			// Zero-time fades set the resting state at once: the up layer is faded in and every
			// other layer is faded out.
			btnDn.GetComponent<UISpriteFader>().StartFadeOut(0);
			btnUp.GetComponent<UISpriteFader>().StartFadeIn(0, 1);
			btnOv.GetComponent<UISpriteFader>().StartFadeOut(0);
			btnGh.GetComponent<UISpriteFader>().StartFadeOut(0);
			
			arrowDn.GetComponent<UISpriteFader>().StartFadeOut(0);
			arrowUp.GetComponent<UISpriteFader>().StartFadeIn(0, 1);
			arrowOv.GetComponent<UISpriteFader>().StartFadeOut(0);
			arrowGh.GetComponent<UISpriteFader>().StartFadeOut(0);
			
			lineDn.GetComponent<UISpriteFader>().StartFadeOut(0);
			lineUp.GetComponent<UISpriteFader>().StartFadeIn(0, 1);
			lineOv.GetComponent<UISpriteFader>().StartFadeOut(0);
			lineGh.GetComponent<UISpriteFader>().StartFadeOut(0);
			
			txt.color = txtColorDn;	
			
			// Play, then time 0, Sample and Stop poses the arrow on the first frame of
			// gateArrowAnim without leaving it running.
			Animation arrowAnim = arrowOv.GetComponent<Animation>();
			arrowAnim.Stop();
			arrowAnim.Play("gateArrowAnim");
			arrowAnim["gateArrowAnim"].time = 0;
			arrowAnim.Sample();
			arrowAnim.Stop();
		}
		
		UpdateBtnContents();
	}
	
	public void SetupBtnInactive()
	{
		// Inactive gates are disabled whatever their lock state. They show only the ghost button,
		// with arrow and line fully hidden.
		gateBtn.State = UIButton.StateType.Disabled;
		isInactive = true;
		
		btnDn.SetActive(false);
		btnUp.SetActive(false);
		btnOv.SetActive(false);
		btnGh.SetActive(true);
		
		arrowDn.SetActive(false);
		arrowUp.SetActive(false);
		arrowOv.SetActive(false);
		arrowGh.SetActive(false);
		
		lineDn.SetActive(false);
		lineUp.SetActive(false);
		lineOv.SetActive(false);
		lineGh.SetActive(false);
		
		btnDn.GetComponent<UISpriteFader>().StartFadeOut(0);
		btnUp.GetComponent<UISpriteFader>().StartFadeOut(0);
		btnOv.GetComponent<UISpriteFader>().StartFadeOut(0);
		btnGh.GetComponent<UISpriteFader>().StartFadeIn(0, 1, 0.5f);
		// The text color still tells locked from unlocked while inactive.
		txt.color = (isLocked)?txtColorLockedGhost:txtColorGh;
		UpdateBtnContents();
	}
	
	
	//PelbeDor
	void UpdateBtnContents()
	{
		// The label is the localized gate word, a space and the one-based number, for example
		// "Gate 7".
		string finalTxt = PELBEDOR_DataLoader.Instance.GetLocaleString("gate") + " " + levelID;
		
		if(!isLocked)
		{
			// The trip target depends on the tier: levels 1-6 use levelTripsEasy, 7-12
			// levelTripsMedium, and above 12 levelTripsHard. For level 8 with a stored tank of 2
			// and a medium target of 5, the text is the label, four spaces, then "2/5".
			int tripLvl = 0;
			if(levelID <= 6) tripLvl = GameManager.levelTripsEasy;
			else if(levelID <= 12) tripLvl = GameManager.levelTripsMedium;
			else tripLvl = GameManager.levelTripsHard;
			
			txt.text = finalTxt + "    " + PELBEDOR_PersistentData.Instance.GetLevelTank(levelID-1) + "/" + tripLvl;
			
			// Good and bad tank icons are both hidden on inactive gates. Otherwise the good icon
			// follows the extraction-completed flag from persistent data, which takes no level.
			// The bad icon is set active when the good one is not active in the hierarchy.
			tankGoodGo.SetActive(PELBEDOR_PersistentData.Instance.IsExtractionCompleted() && !isInactive);
			tankBadGo.SetActive(!tankGoodGo.activeInHierarchy && !isInactive);
			lockedGo.SetActive(false);
		}
		else
		{
			isLocked = true;
			
			txt.text = finalTxt;
			tankGoodGo.SetActive(false);
			tankBadGo.SetActive(false);
			lockedGo.SetActive(true);
			Color realLockColor = lockedGo.GetComponent<SpriteRenderer>().color;
			// An inactive locked gate keeps the lock sprite's RGB with alpha 0.35. Otherwise the
			// lock is set to opaque white.
			lockedGo.GetComponent<SpriteRenderer>().color = (isInactive)?new Color(realLockColor.r, realLockColor.g, realLockColor.b, 0.35f):Color.white;
		}
		
		// Icons are placed from an estimated width of 0.0685 units per character. Right-aligned
		// text puts the lock to its left, otherwise to its right. For a left-aligned 12-character
		// label, the lock sits 0.14 + 0.822 = 0.962 past the text's x, and the tanks sit at 0.842.
		// Tank icons move only in the non-right case.
		if(txt.alignment == TextAnchor.MiddleRight)
		{
			lockedGo.transform.localPosition = new Vector3(txt.transform.localPosition.x - 0.140f - txt.text.Length*0.0685f, lockedGo.transform.localPosition.y, lockedGo.transform.localPosition.z);
		}
		else
		{
			lockedGo.transform.localPosition = new Vector3(txt.transform.localPosition.x + 0.140f + txt.text.Length*0.0685f, lockedGo.transform.localPosition.y, lockedGo.transform.localPosition.z);
			tankGoodGo.transform.localPosition = new Vector3(txt.transform.localPosition.x + 0.020f + txt.text.Length*0.0685f, tankGoodGo.transform.localPosition.y, tankGoodGo.transform.localPosition.z);
			tankBadGo.transform.localPosition = tankGoodGo.transform.localPosition;
		}
	}
	
	/// <summary>
	/// A press fades in the down layers and colors the text with txtColorUp. It restarts the arrow
	/// intro and queues its loop at one tenth speed.
	/// </summary>
	void Signal_OnPressed(UIButton button)
	{
		if(isLocked || isInactive)return;
		
		btnDn.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		btnUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		arrowDn.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		arrowUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		lineDn.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		lineUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
			
		txt.color = txtColorUp;
		
		Animation arrowAnim = arrowOv.GetComponent<Animation>();
		arrowAnim.Stop();
    	arrowAnim.Play("gateArrowAnim");
    	arrowAnim.PlayQueued("gateArrowLoopAnim");
		arrowAnim["gateArrowLoopAnim"].speed = 0.1f;
    
	}
	
	/// <summary>
	/// A release keeps the down look, clicks, and stores the zero-based level as current before
	/// GameManager loads it, so gate 1 becomes level 0.
	/// </summary>
	void Signal_OnRelease(UIButton button)
	{
		if(isLocked || isInactive)return;
		
		btnDn.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		btnUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		arrowDn.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		arrowUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		lineDn.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		lineUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
			
		txt.color = txtColorDn;	
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		PELBEDOR_PersistentData.Instance.SetCurrentLevel(levelID - 1);
		GameManager.Instance.LoadStage();		
	}
	
	/// <summary>
	/// Releasing outside restores the resting up look and first-frame arrow pose, the same as mouse
	/// out, and loads nothing.
	/// </summary>
	void Signal_OnReleaseOutside(UIButton button) 
	{
		if(isLocked || isInactive)return;
		
		btnDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnUp.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		btnOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
				
		arrowDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowUp.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		arrowOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		lineDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineUp.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		lineOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		txt.color = txtColorDn;
		
		Animation arrowAnim = arrowOv.GetComponent<Animation>();
		arrowAnim.Stop();
    	arrowAnim.Play("gateArrowAnim");
    	arrowAnim["gateArrowAnim"].time = 0;
    	arrowAnim.Sample();
		arrowAnim.Stop();
		
	}
	
	/// <summary>
	/// Hover fades in the over layers and starts the same arrow intro and slow loop as a press.
	/// </summary>
	void Signal_OnMouseOver(UIButton button) 
	{
		if(isLocked || isInactive)return;
		
		btnDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnOv.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		btnGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
				
		arrowDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowOv.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		arrowGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		lineDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineUp.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineOv.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		lineGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		txt.color = txtColorUp;
		
		Animation arrowAnim = arrowOv.GetComponent<Animation>();
		arrowAnim.Stop();
    	arrowAnim.Play("gateArrowAnim");
    	arrowAnim.PlayQueued("gateArrowLoopAnim");
		arrowAnim["gateArrowLoopAnim"].speed = 0.1f;
	}
	
	/// <summary>
	/// Mouse out returns to the resting look that SetupBtnActive sets up, including the arrow
	/// rewound to its first frame.
	/// </summary>
	void Signal_OnMouseOut(UIButton button) 
	{
		if(isLocked || isInactive)return;
		
		btnDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnUp.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		btnOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		btnGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
				
		arrowDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowUp.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		arrowOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		arrowGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		lineDn.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineUp.GetComponent<UISpriteFader>().StartFadeIn(fadeTime);
		lineOv.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		lineGh.GetComponent<UISpriteFader>().StartFadeOut(fadeTime);
		
		txt.color = txtColorDn;
		
		Animation arrowAnim = arrowOv.GetComponent<Animation>();
		arrowAnim.Stop();
    	arrowAnim.Play("gateArrowAnim");
    	arrowAnim["gateArrowAnim"].time = 0;
    	arrowAnim.Sample();
		arrowAnim.Stop();
	}
}
