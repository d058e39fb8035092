/*
 * Plays the end-of-game sequence: the page slides into place on show and plays a slowed animation.
 * IntroStepAnim fades in end images by step id. The page jumps to the boosts page when the clip
 * finishes or when Skip is pressed.
 */
using UnityEngine;

public class UIExtractionCompletedPage : MonoBehaviour
{
	public UIButton skipBtn;
	
	/// <summary>
	/// Fade-in durations used by IntroStepAnim; imgFadeOutTime is not read in the code shown.
	/// </summary>
	public float imgFadeInTime = 0.5f;
	
	public float imgFadeOutTime = 0.5f;

	protected Animation anim;
	protected UISpriteFader end_01_1;
	protected UISpriteFader end_01_2;
	protected UISpriteFader end_02;

	void Signal_OnSkipRelease(UIButton button)
	{
		if (Manager.Get<UIRoot>().IsInputLocked()) return;
		Manager.Get<UIRoot>().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();	
		UIBoostsPage.PrevPage = "ChoosePage";
		Manager.Get<UIManager>().GoToPage("BoostPage");
	}
	
	/// <summary>
	/// The clip runs at 0.085 speed, which stretches it about twelvefold. The end images start
	/// hidden, and the page is parked at local y 10 until it is shown.
	/// </summary>
	void Awake()
	{
		anim = GetComponent<Animation>();
		anim[anim.clip.name].speed = 0.085f;

		end_01_1 = transform.FindChild ("CenterAnchor/PelbeDor_end_01_1").gameObject.GetComponent<UISpriteFader>();
		end_01_2 = transform.FindChild ("CenterAnchor/PelbeDor_end_01_2").gameObject.GetComponent<UISpriteFader>();
		end_02 = transform.FindChild ("CenterAnchor/PelbeDor_end_02").gameObject.GetComponent<UISpriteFader>();
		end_01_1.gameObject.SetActive(false);
		end_01_2.gameObject.SetActive(false);
		end_02.gameObject.SetActive(false);
		transform.localPosition = new Vector3(0f, 10f, 0f);
	}

	/// <summary>
	/// Moves the page to the origin, fills the localized texts, and restarts the clip from its
	/// first frame.
	/// </summary>
	void OnShow(UIPage page)
	{		
		this.transform.localPosition = Vector3.zero;
		
		skipBtn.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("skip");
		
		transform.FindChild("CenterAnchor/descr01/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("end_game1");
		transform.FindChild("CenterAnchor/descr02/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("end_game2");
		transform.FindChild("CenterAnchor/descr03/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("end_game3");
		transform.FindChild("CenterAnchor/descr04/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("end_game4");
		
		// Rewind and Sample apply frame 0 immediately before Play, so a replay does not start from
		// the last pose.
		anim.Rewind();
		anim.Sample();
		anim.Play();
	}

	/// <summary>
	/// Parks the page back at local y 10.
	/// </summary>
	void OnHide(UIPage page)
	{
		transform.localPosition = new Vector3(0f, 10f, 0f);
	}

	/// <summary>
	/// Step "1" fades in both end_01 images and step "2" fades in end_02; any other id does
	/// nothing.
	/// </summary>
	public void IntroStepAnim(string stepId)
	{
		switch (stepId) 
		{
			case "1":
				end_01_1.StartFadeIn(imgFadeInTime, 0f);
				end_01_2.StartFadeIn(imgFadeInTime, 0f);
				break;
			case "2":
				end_02.StartFadeIn(imgFadeInTime, 0f);
				break;
		}
	}

	/// <summary>
	/// Once the playing clip's normalized time reaches 1, it goes to the boosts page the same way
	/// Skip does.
	/// </summary>
	void Update()
	{
		if(anim.isPlaying && anim[anim.clip.name].normalizedTime >= 1)
		{
			UIBoostsPage.PrevPage = "ChoosePage";
			Manager.Get<UIManager>().GoToPage("BoostPage");
		}
	}
}
