/*
 * Cross-fades a button's four sprite layers (dn, ov, up, gh) to match the state of the UIButton on
 * the same GameObject, and switches the label color and the two optional icons with it. Update
 * polls the button every frame. On the first Update after Start or OnEnable it applies the current
 * state with fade calls given 0 instead of fadeTime; after that it starts fadeTime fades only when
 * the state differs from the last one seen. Disabled shows gh, Normal up, Over ov and Select dn;
 * Over and Select use txtOvColor and icoOv.
 */
using UnityEngine;

public class UIButtonWithFade : MonoBehaviour 
{
	
	public UISpriteFader dn;
	public UISpriteFader ov;
	public UISpriteFader up;
	public UISpriteFader gh;
	public UITextField txt;
	public Color txtColor;
	public Color txtOvColor;
	public GameObject ico;
	public GameObject icoOv;
	/// <summary>
	/// Static, so one value sets the fade length for every such button.
	/// </summary>
	public static float fadeTime = 0.3f;
	
	private UIButton realBtn;
	private UIButton.StateType btnState;
	/// <summary>
	/// Reset by Start and OnEnable, so a re-enabled button syncs to its current state again on the
	/// next Update.
	/// </summary>
	private bool initialized;

	private void Start()
	{
		initialized = false;
		realBtn = GetComponent<UIButton>();
		// All four layers are activated once here; after that only their faders control what
		// shows.
		dn.gameObject.SetActive(true);
		ov.gameObject.SetActive(true);
		up.gameObject.SetActive(true);
		gh.gameObject.SetActive(true);
	}
	
	private void OnEnable()
	{
		initialized = false;
	}

	private void Update()
	{
		if(!initialized)
		{
			// The state read here becomes the baseline that later frames compare against.
			btnState = realBtn.State;
			switch(btnState)
			{
			case UIButton.StateType.Disabled:
				dn.StartFadeOut(0.0f, 0.0f);
				ov.StartFadeOut(0.0f, 0.0f);
				up.StartFadeOut(0.0f, 0.0f);
				gh.StartFadeIn(0.0f, 1.0f);
				// txt, ico and icoOv are null-checked because they may be left unassigned.
				if(txt!= null)
				{
					txt.color = txtColor;
					txt.ApplyParameters();
				}
				if(ico!=null)
				{
					ico.SetActive(true);
				}
				if(icoOv!=null)
				{
					icoOv.SetActive(false);
				}
				break;
				
			case UIButton.StateType.Normal:
				dn.StartFadeOut(0.0f, 0.0f);
				ov.StartFadeOut(0.0f, 0.0f);
				up.StartFadeIn(0.0f, 1.0f);
				gh.StartFadeOut(0.0f, 0.0f);
				if(txt!= null)
				{
					txt.color = txtColor;
					txt.ApplyParameters();
				}
				if(ico!=null)
				{
					ico.SetActive(true);
				}
				if(icoOv!=null)
				{
					icoOv.SetActive(false);
				}
				break;
				
			case UIButton.StateType.Over :
				dn.StartFadeOut(0.0f, 0.0f);
				ov.StartFadeIn(0.0f, 1.0f);
				up.StartFadeOut(0.0f, 0.0f);
				gh.StartFadeOut(0.0f, 0.0f);
				if(txt!= null)
				{
					txt.color = txtOvColor;
					txt.ApplyParameters();
				}
				if(ico!=null)
				{
					ico.SetActive(false);
				}
				if(icoOv!=null)
				{
					icoOv.SetActive(true);
				}
				break;
				
			case UIButton.StateType.Select:
				dn.StartFadeIn(0.0f, 1.0f);
				ov.StartFadeOut(0.0f, 0.0f);
				up.StartFadeOut(0.0f, 0.0f);
				gh.StartFadeOut(0.0f, 0.0f);
				if(txt!= null)
				{
					txt.color = txtOvColor;
					txt.ApplyParameters();
				}
				if(ico!=null)
				{
					ico.SetActive(false);
				}
				if(icoOv!=null)
				{
					icoOv.SetActive(true);
				}
				break;
				
			}
			initialized = true;
			// Skips the change check on the sync frame, since btnState was just set.
			return;
		}

		// New fades start only on a change, so running fades are not restarted every frame.
		// Example: going from Normal to Over fades up out and ov in, each over fadeTime (0.3 by
		// default).
		if(btnState != realBtn.State)
		{
			btnState = realBtn.State;
			switch(btnState)
			{
				case UIButton.StateType.Disabled:
					dn.StartFadeOut(fadeTime);
					ov.StartFadeOut(fadeTime);
					up.StartFadeOut(fadeTime);
					gh.StartFadeIn(fadeTime);
					if(txt!= null)
					{
						txt.color = txtColor;
						txt.ApplyParameters();
					}
					if(ico!=null)
					{
						ico.SetActive(true);
					}
					if(icoOv!=null)
					{
						icoOv.SetActive(false);
					}
					break;
					
				case UIButton.StateType.Normal:
					dn.StartFadeOut(fadeTime);
					ov.StartFadeOut(fadeTime);
					up.StartFadeIn(fadeTime);
					gh.StartFadeOut(fadeTime);
					if(txt!= null)
					{
						txt.color = txtColor;
						txt.ApplyParameters();
					}
					if(ico!=null)
					{
						ico.SetActive(true);
					}
					if(icoOv!=null)
					{
						icoOv.SetActive(false);
					}
					break;
					
				case UIButton.StateType.Over :
					dn.StartFadeOut(fadeTime);
					ov.StartFadeIn(fadeTime);
					up.StartFadeOut(fadeTime);
					gh.StartFadeOut(fadeTime);
					if(txt!= null)
					{
						txt.color = txtOvColor;
						txt.ApplyParameters();
					}
					if(ico!=null)
					{
						ico.SetActive(false);
					}
					if(icoOv!=null)
					{
						icoOv.SetActive(true);
					}
					break;
					
				case UIButton.StateType.Select:
					dn.StartFadeIn(fadeTime);
					ov.StartFadeOut(fadeTime);
					up.StartFadeOut(fadeTime);
					gh.StartFadeOut(fadeTime);
					if(txt!= null)
					{
						txt.color = txtOvColor;
						txt.ApplyParameters();
					}
					if(ico!=null)
					{
						ico.SetActive(false);
					}
					if(icoOv!=null)
					{
						icoOv.SetActive(true);
					}
					break;
				
			}
			
		}
		
	}

}
