/*
 * Plays a slowed end-of-game sequence and then hands over to the final reward page. Awake slows
 * the clip, hides the two end images and shifts the page up by 10. OnShow moves it back, sets the
 * localized texts and restarts the clip from frame zero. IntroStepAnim, given step "1", shows and
 * fades in both images. When the clip finishes or Skip is pressed, UIFinalRewardPage.DontPlayAnim
 * is reset so the reward page plays its own intro.
 */
using UnityEngine;

public class UIGameCompletedPage : MonoBehaviour
{	
	public float imgFadeInTime = 0.5f;
	public float imgFadeOutTime = 0.5f;

	
	
	public UIButton skipBtn;
	
	protected Animation anim;
	
	protected UISpriteFader end_01_1;
	protected UISpriteFader end_01_2;

	
	void Signal_OnSkipRelease(UIButton button)
	{
		if (Manager<UIRoot>.Get().IsInputLocked())
			return;
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();		
		UIFinalRewardPage.DontPlayAnim = false;
		Manager<UIManager>.Get().GoToPage("RewardFinalPage");
	}
	
	void Awake()
	{
		anim = GetComponent<Animation>();
		// Speed 0.085 stretches the clip about 11.8 times, so a 10 s clip lasts roughly 118 s.
		anim[anim.clip.name].speed = 0.085f;
		
		end_01_1 = transform.FindChild("CenterAnchor/PelbeDor_final_01_1").gameObject.GetComponent<UISpriteFader>();
		end_01_2 = transform.FindChild("CenterAnchor/PelbeDor_final_01_2").gameObject.GetComponent<UISpriteFader>();
		end_01_1.gameObject.SetActive(false);
		end_01_2.gameObject.SetActive(false);
		
		// Kept 10 units above its shown position until OnShow sets it to zero. OnHide restores the
		// offset.
		this.transform.localPosition = new Vector3(0f, 10f, 0f);
	}
	
	
	void OnShow(UIPage page)
	{
		transform.localPosition = Vector3.zero;
		skipBtn.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("skip");
		
		transform.FindChild("CenterAnchor/descr01/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("end_game5");
			
		anim.Rewind();
		anim.Sample();
		anim.Play();
		
	}
	
	void OnHide(UIPage page)
	{
		this.transform.localPosition = new Vector3(0f, 10f, 0f);
	}
	
	public void IntroStepAnim(string stepId)
	{
		Debug.Log("IntroStepAnim " + stepId);
		// Only step "1" has an effect. Any other id is just logged.
		switch (stepId)
		{
			case "1":
					end_01_1.gameObject.SetActive(true);
					end_01_2.gameObject.SetActive(true);
					
					end_01_1.StartFadeIn(imgFadeInTime);
					end_01_2.StartFadeIn(imgFadeInTime);
				break;
			
		}
	}
	
	
	void Update () 
	{
		
		// Checked every frame while the clip plays. Reaching its end saves persistent data before
		// opening the reward page.
		if(anim.isPlaying && anim[anim.clip.name].normalizedTime >= 1f)
		{
			PELBEDOR_PersistentData.Instance.Save();
			UIFinalRewardPage.DontPlayAnim = false;
			Manager<UIManager>.Get().GoToPage("RewardFinalPage");
		}
	}
}
