/*
 * Notification popup whose animation is driven by hand: the clip runs at speed zero and LateUpdate
 * sets its time from the time field each frame. Time grows by speed, a tap away from buttons jumps
 * it to the exit point, and reaching the clip's end pops the popup; removal from the stack rewinds
 * time to zero for the next show.
 */
using UnityEngine;
using DALTETEC.Core;

[RequireComponent(typeof(UIPopup))]
[RequireComponent(typeof(Animation))]
[AddComponentMenu("PELBEDOR/UI/UINotification")]
public class UINotification : MonoBehaviour {

	private const int kCakesSortingOrderDelta = -9;
	private const float kEnterTime = 0.05f;
	private const float kExitTime = 1.65f;

    public UITextField textField;
    public string localeString;

    public UITextField textFieldDescr;
    public string localeStringDescr;

	public float speed = 1.0f;
	public float cakeScale = 0.3f;

    public Transform cakePlaceholder = null;

    public bool isSaveMe = false;
	
    protected UIPopup popup;
    protected Animation anim;
	
    protected string clip;
    protected float time;

	protected Transform cakePrevParent = null;
	protected Vector3 cakePrevLocalPos = Vector3.zero;
	protected Vector3 cakePrevLocalScale = Vector3.zero;

    public float GetNotificationDurationTime()
    {
        // Maps time from 0.2 to kExitTime onto 0 to 1, clamped: time 0.925 gives 0.5.
        return Mathf.InverseLerp(0.2f, kExitTime, time);
    }

    public void ResetTime()
    {
        time = 0.2f;
    }

	void Awake()
	{
        popup = gameObject.GetComponent<UIPopup>();
        anim = gameObject.GetComponent<Animation>();

        if (anim.clip != null)
        {
            clip = anim.clip.name;
            anim.Stop();
        }

        time = 0.0f;
	    popup.onRemoveFromStack.AddTarget(gameObject, "UINotification_OnRemoveFromStack");

        if(isSaveMe){
            // For save-me notifications the rate follows the wait time: a wait of 4 seconds gives
            // speed 0.4.
            speed = 1.6f / PELBEDOR_DataLoader.Instance.saveMeData.waitTime;
        }
	}
    
	void OnEnable()
	{
		// sample first frame to set state
		anim.Play(clip);
		anim[clip].time = time;
		anim[clip].speed = 0.0f;
		anim.Sample();

        if (textField != null)
        {
            textField.text = PELBEDOR_DataLoader.Instance.GetLocaleString(localeString);
        }

        if (textFieldDescr != null)
        {
            textFieldDescr.text = PELBEDOR_DataLoader.Instance.GetLocaleString(localeStringDescr);
        }
	}
    
	void OnDisable()
    {
        anim.Stop();
	}

    void LateUpdate()
    {
        if (anim.isPlaying)
        {
			bool cakeTapped = false;
			// Taps count only between time 0.2 and kExitTime and while this popup is in front.
			if (time > 0.2f && 
                time <= kExitTime &&
                popup == UIManager.Instance.FrontPopup)
			{
				cakeTapped = Input.GetMouseButtonDown(0) && !UIManager.Instance.IsButtonUnder(Input.mousePosition);
			}

            float endTime = anim[clip].length;
	
	        if (cakeTapped)
			{
                if(!isSaveMe){
                    PELBEDOR_Track.Instance.OnNotificationClosed();
                }
				time = kExitTime;
			}
			else
			{
				time += TimeManager.Instance.MasterSource.DeltaTime * speed;
			}

            // Clip time is capped at the clip length; once time reaches it, time resets and the
            // popup is popped.
            anim[clip].time = time < endTime ? time : endTime;
			
			if (time >= endTime)
			{
				time = 0.0f;
                UIManager.Instance.PopPopup();
			}
        }
    }

    void UINotification_OnRemoveFromStack(UIPopup self)
    {
        Asserts.Assert(popup == self);
        
        time = 0.0f;
    }
	
	void OnAndroidBackButtonRelease()
	{
	}
}
