/*
 * Fades the alpha of a SpriteRenderer and/or UINineSlice on the same object over real time, so the
 * fade ignores Time.timeScale. A StartFade call fixes the start value, end value and end time;
 * Update then interpolates linearly and writes a white colour with the current alpha each frame. A
 * negative fadeEndTime marks the fader idle. Reaching an alpha of 0 or less disables both
 * renderers, and every StartFade call enables them again.
 */
using UnityEngine;

public class UISpriteFader : MonoBehaviour
{
	#region Exposed

	private SpriteRenderer spriteRenderer = null;

    /// <summary>
    /// Setting this only changes the stored value; colours are not updated until a fade runs.
    /// </summary>
    public float FadeValue
    {
        get { return fadeValue; }
        set { fadeValue = value; }
    }

	#endregion
	
	private UINineSlice nineSlice = null;
	
	private float fadeEndTime = -1;
	private float fadeStartTime = -1;
    private float fadeStartValue;
    private float fadeEndValue;

    private float fadeValue;

    /// <summary>
    /// Returns to idle at full opacity without touching the renderers' current colours.
    /// </summary>
    public void ResetFade ()
    {
		fadeEndTime = -1;
		fadeStartTime = -1;
		
		fadeValue = 1;
		fadeEndTime = -1;
    }

    public void StartFadeOut(float duration)
    {
        StartFadeOut(duration, fadeValue);
    }
	
	public void StartFadeOut (float duration, float startingValue)
	{
        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = true;
        }

		if(nineSlice != null)
		{
			nineSlice.enabled = true;
		}

        // A negative startingValue keeps the current fadeValue as the start.
        if (startingValue >= 0)
        {
            fadeValue = startingValue;
            if (spriteRenderer != null)
            {
                spriteRenderer.color = new Color(1, 1, 1, fadeValue);
            }
            if (nineSlice != null)
            {
				nineSlice.color = new Color(1, 1, 1, fadeValue);
                nineSlice.ApplyParameters();
            }
        }

		fadeStartTime = Time.realtimeSinceStartup;
		
		fadeStartValue = fadeValue;		
		fadeEndValue = 0;
		
		// Duration is per full unit of alpha: fading out from 0.5 with duration 2 ends after 1
		// second.
		fadeEndTime = fadeStartTime + (duration * (fadeStartValue - fadeEndValue));

        // A zero-length fade, e.g. one starting at 0, gets 0.01 s, so Update never divides by zero
        // and still finishes.
        if (fadeEndTime - fadeStartTime < float.Epsilon)
        {
            fadeEndTime += .01f;
        }
	}

    public void StartFadeIn(float duration)
    {
        StartFadeIn(duration, fadeValue, 1);
    }
	
	public void StartFadeIn (float duration, float startingValue)
	{
        StartFadeIn(duration, startingValue, 1);
	}
	
	public void StartFadeIn (float duration, float startingValue, float endingValue)
	{
        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = true;
        }

		if(nineSlice != null)
		{
			nineSlice.enabled = true;
		}

        if (startingValue >= 0)
        {
            fadeValue = startingValue;
            if (spriteRenderer != null)
            {
                spriteRenderer.color = new Color(1, 1, 1, fadeValue);
            }
            if (nineSlice != null)
            {
				nineSlice.color = new Color(1, 1, 1, fadeValue);
                nineSlice.ApplyParameters();
            }
        }
		
		fadeStartTime = Time.realtimeSinceStartup;
		fadeStartValue = fadeValue;		
		fadeEndValue = endingValue;
		
		// If endingValue is below the start, the span is negative and the 0.01 s bump still leaves
		// the end before the start, so Update's else branch sets the end value at once. E.g. from
		// 1 to 0.5 with duration 2, the end lies 1 s before the start.
		fadeEndTime = fadeStartTime + (duration * (fadeEndValue - fadeStartValue));

        if (fadeEndTime - fadeStartTime < float.Epsilon)
        {
            fadeEndTime += .01f;
        }
	}

	private void Awake()
	{
		fadeEndTime = -1;
		fadeStartTime = -1;
		
		fadeValue = 1;
		fadeEndTime = -1;

		spriteRenderer = GetComponent<SpriteRenderer>();
		nineSlice = GetComponent<UINineSlice>();
	}
	
	private void Update ()
	{
		if(fadeEndTime > 0)
		{
            if (fadeEndTime > fadeStartTime)
            {
                float now = Time.realtimeSinceStartup;
			
                // Progress is clamped to 0–1; halfway through a 1 s fade from 1 to 0 it gives
                // alpha 0.5.
                float pctIn = Mathf.Clamp01((now - fadeStartTime) / (fadeEndTime - fadeStartTime));
                float pctOut = 1.0f - pctIn;
				
                fadeValue = (fadeStartValue * pctOut) + (fadeEndValue * pctIn);
				
                if (now > fadeEndTime)
                {
                    fadeValue = fadeEndValue;
                    fadeEndTime = -1;

                    if (fadeValue <= 0)
                    {
                        if (spriteRenderer != null)
                        {
                            spriteRenderer.enabled = false;
                        }
						
						if(nineSlice != null)
						{
							nineSlice.enabled = false;
						}
                    }
                }
            }
            else
            {
                fadeValue = fadeEndValue;
                fadeEndTime = -1;

                if (fadeValue <= 0)
                {
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.enabled = false;
                    }
					
					if(nineSlice != null)
					{
						nineSlice.enabled = false;
					}
                }
            }

            // set the sprite alpha
            
            if (spriteRenderer != null)
            {
                spriteRenderer.color = new Color(1, 1, 1, fadeValue);
            }
            if (nineSlice != null)
            {
				nineSlice.color = new Color(1, 1, 1, fadeValue);
                nineSlice.ApplyParameters();
            }
		}

	}
}
