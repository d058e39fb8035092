/*
 * Intro speech bubble that stays offscreen until enabled. It then fades in through its
 * UISpriteFader child and keeps its text's alpha equal to the fader's value every frame.
 */
using UnityEngine;

public class UIIntroBubble : MonoBehaviour
{
	private UISpriteFader spriteFader;
	private UITextField txt;
	private Vector3 startPos;
	
	private bool firstFrameAfterActivation;
	
	private void Awake()
	{
		txt = transform.FindChild("txt").gameObject.GetComponent<UITextField>();		
		spriteFader = transform.FindChild("tut_bt").gameObject.GetComponent<UISpriteFader>();
		
		startPos = this.transform.localPosition;
		// Parked 10 units up until the first Update after the bubble is enabled.
		this.transform.localPosition = startPos + Vector3.up * 10.0f;
		
		firstFrameAfterActivation = false;
	}
	
	private void OnEnable()
	{
		// Awake runs before the first OnEnable, so spriteFader is already set here.
		spriteFader.StartFadeIn(1.1f, 0.0f);
		
		txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, spriteFader.FadeValue);
		txt.ApplyParameters();
		
		firstFrameAfterActivation = true;
	}
	
	private void Update()
	{
		if(firstFrameAfterActivation)
		{
			// The move back to startPos happens on this first Update rather than in OnEnable.
			this.transform.localPosition = startPos;
			firstFrameAfterActivation = false;
		}
		
		txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, spriteFader.FadeValue);
		txt.ApplyParameters();
	}
}
