/*
 * Wraps a child sprite fader with inverted meaning: fading the UI in fades the overlay out, and
 * fading the UI out fades the overlay in.
 */
using UnityEngine;

public class UIFader : MonoBehaviour
{	
	private UISpriteFader spriteFader;
	
	/// <summary>
	/// The fader starts with an instant overlay fade-out, so the UI is visible at once.
	/// </summary>
	void Awake ()
	{
		spriteFader = GetComponentInChildren<UISpriteFader>();
		spriteFader.StartFadeOut(0f, 0f);
	}

	/// <summary>
	/// The overloads with startValue pass it through to the sprite fader.
	/// </summary>
	public void StartFadeIn(float duration)
	{
		spriteFader.StartFadeOut(duration);
	}
 
	public void StartFadeOut(float duration)
	{
		spriteFader.StartFadeIn(duration);
	}
	
	public void StartFadeIn(float duration, float startValue)
	{
		spriteFader.StartFadeOut(duration, startValue);
	}

	public void StartFadeOut(float duration, float startValue)
	{
		spriteFader.StartFadeIn(duration, startValue);
	}
}
