/*
 * Fades a UITextField on the same GameObject between transparent and opaque by setting the alpha
 * of a white color every frame. StartFadeIn or StartFadeOut records a start time, start alpha and
 * target alpha, and Update interpolates linearly between them. Timing uses
 * Time.realtimeSinceStartup, so fades keep running when Time.timeScale is zero. Starting either
 * fade enables the text field, and a fade out that ends at zero disables it. A fadeEndTime of -1
 * means no fade is running.
 */
using UnityEngine;

public class UITextFader : MonoBehaviour
{
    private UITextField textField;
    private float fadeStartValue;
	private float fadeEndValue;
	private float fadeValue;
	private float fadeEndTime = -1;
	private float fadeStartTime = -1;
	
	/// <summary>
	/// The setter only stores the value; the text field's color changes only when a fade starts or
	/// Update runs an active fade.
	/// </summary>
	public float FadeValue
	{
		get
		{
			return fadeValue;
		}
		
		set
		{
			fadeValue = value;
		}
	}
	
	/// <summary>
	/// Cancels any running fade and sets the value to fully opaque, but leaves the text field's
	/// current color unchanged.
	/// </summary>
	public void ResetFade()
	{
		fadeEndTime = -1;
		fadeStartTime = -1;
		fadeValue = 1.0f;
		fadeEndTime = -1;
	}
	
	
	public void StartFadeOut(float duration)
	{
		StartFadeOut(duration, fadeValue);
	}
	
	/// <summary>
	/// A negative startingValue keeps the current fadeValue as the start; zero or more is applied
	/// to the text field at once.
	/// </summary>
	public void StartFadeOut(float duration, float startingValue)
	{
        if (textField != null)
        {
            textField.enabled = true;
        }

        if (startingValue >= 0.0f)
        {
            fadeValue = startingValue;

            if (textField != null)
            {
                textField.color = new Color(1.0f, 1.0f, 1.0f, fadeValue);
                textField.ApplyParameters();
            }
        }

        fadeStartTime = Time.realtimeSinceStartup;
        fadeStartValue = fadeValue;
        fadeEndValue = 0.0f;
        // The duration is the time for a full 1-to-0 sweep, scaled by the distance left: duration
        // 2 and start 0.5 end 1 second later.
        fadeEndTime = fadeStartTime + duration * (fadeStartValue - fadeEndValue);

        // When the text is already at the target or duration is zero, the span would be empty;
        // adding 0.01s lets Update finish the fade through its normal path.
        if ((fadeEndTime - fadeStartTime) < float.Epsilon)
        {
            fadeEndTime += 0.01f;
        }
	}

    public void StartFadeIn(float duration)
    {
        StartFadeIn(duration, fadeValue);
    }

    public void StartFadeIn(float duration, float startingValue)
    {
        if (textField != null)
        {
            textField.enabled = true;
        }

        if (startingValue >= 0.0f)
        {
            fadeValue = startingValue;

            if (textField != null)
            {
                textField.color = new Color(1.0f, 1.0f, 1.0f, fadeValue);
                textField.ApplyParameters();
            }
        }

        fadeStartTime = Time.realtimeSinceStartup;
        fadeStartValue = fadeValue; 
        fadeEndValue = 1.0f;
        // Same scaling as the fade out: duration 2 from alpha 0.25 takes 1.5 seconds.
        fadeEndTime = fadeStartTime + duration * (fadeEndValue - fadeStartValue);

        if ((fadeEndTime - fadeStartTime) < float.Epsilon)
        {
            fadeEndTime += 0.01f;
        }
    }
	
	// Use this for initialization
	void Awake () 
	{
		fadeEndTime = -1;
		fadeStartTime = -1;
		fadeValue = 1.0f;
		fadeEndTime = -1;
		// Can be null if there is no UITextField; every use of textField checks for null.
		textField = GetComponent<UITextField>();
	}
	
   // Update is called once per frame
   void Update ()
   {
        if (fadeEndTime > 0)
        {
            if (fadeEndTime > fadeStartTime)
            {
                float now = Time.realtimeSinceStartup;
                // Clamping keeps the alpha within the start and end values even if a frame arrives
                // after fadeEndTime.
                float frac = Mathf.Clamp01((now - fadeStartTime) / (fadeEndTime - fadeStartTime));
                float originalFrac = (1.0f - frac);
                fadeValue = fadeStartValue * originalFrac + fadeEndValue * frac;

                // Snaps to the exact target so rounding does not leave a near-zero alpha with the
                // field still enabled.
                if (now > fadeEndTime)
                {
                    fadeValue = fadeEndValue;
                    fadeEndTime = -1;

                    if (fadeValue <= 0.0f)
                    {
                        if (textField != null)
                        {
                            textField.enabled = false;
                        }
                    }
                }
            }
            else
            {
                // An end time not after the start time jumps straight to the target instead of
                // dividing by a zero or negative span.
                fadeValue = fadeEndValue;
                fadeEndTime = -1;

                if (fadeValue <= 0.0f)
                {
                    if (textField != null)
                    {
                        textField.enabled = false;
                    }
                }
            }

            // Writes the color on every frame of an active fade, including the final frame that
            // snaps to the target.
            if (textField != null)
            {
                textField.color = new Color(1.0f, 1.0f, 1.0f, fadeValue);
                textField.ApplyParameters();
            }
        }
	}
}
