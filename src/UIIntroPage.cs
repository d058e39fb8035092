/*
 * Plays the story intro as one Animation clip slowed to 0.085 speed, while IntroStepAnim fades the
 * intro images in and out by step id. Awake caches the faders by child path and parks the page 10
 * units up, and Start deactivates the images. OnShow fills the story texts, restarts the clip and
 * moves the page to the origin. The intro ends either through the skip button or when Update sees
 * the clip reach its end. Both paths mark the intro as shown, save, and go to ChoosePage.
 */
using UnityEngine;

public class UIIntroPage : MonoBehaviour
{
    public UIButton skipBtn;

    /// <summary>
    /// Durations passed to every fade in and fade out call in IntroStepAnim.
    /// </summary>
    public float imgFadeInTime = 0.5f;
    public float imgFadeOutTime = 0.5f;

    protected Animation anim;

    protected UISpriteFader intro_00_1;
    protected UISpriteFader intro_00_2;

    protected UISpriteFader intro_01_1;
    protected UISpriteFader intro_01_2;

    protected UISpriteFader intro_02_1;
    protected UISpriteFader intro_02_2;

    protected UISpriteFader intro_03_1;
    protected UISpriteFader intro_03_2;

    protected UISpriteFader intro_04_1;
    protected UISpriteFader intro_04_2;
    protected UISpriteFader intro_04_3;

    protected UISpriteFader intro_05_1;
    protected UISpriteFader intro_05_2;

    private void Signal_OnSkipRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
            return;

        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        // Saved before leaving so the flag persists; Update ends the intro with the same three
        // steps.
        PELBEDOR_PersistentData.Instance.IntroShowed = true;
        PELBEDOR_PersistentData.Instance.Save();
        Manager<UIManager>.Get().GoToPage("ChoosePage");
    }

    private void Awake()
    {
        anim = GetComponent<Animation>();
        // Speed 0.085 stretches the clip, so a 1 second clip takes about 11.8 seconds.
        anim[anim.clip.name].speed = 0.085f;

        // Child paths must match the hierarchy exactly; if a child is missing, FindChild returns
        // null and this line throws.
        intro_00_1 = transform.FindChild("CenterAnchor/PelbeDor_intro_00_1").gameObject.GetComponent<UISpriteFader>();
        intro_00_2 = transform.FindChild("CenterAnchor/PelbeDor_intro_00_2").gameObject.GetComponent<UISpriteFader>();

        intro_01_1 = transform.FindChild("CenterAnchor/PelbeDor_intro_01_1").gameObject.GetComponent<UISpriteFader>();
        intro_01_2 = transform.FindChild("CenterAnchor/PelbeDor_intro_01_2").gameObject.GetComponent<UISpriteFader>();

        intro_02_1 = transform.FindChild("CenterAnchor/PelbeDor_intro_02_1").gameObject.GetComponent<UISpriteFader>();
        intro_02_2 = transform.FindChild("CenterAnchor/PelbeDor_intro_02_2").gameObject.GetComponent<UISpriteFader>();

        intro_03_1 = transform.FindChild("CenterAnchor/PelbeDor_intro_03_1").gameObject.GetComponent<UISpriteFader>();
        intro_03_2 = transform.FindChild("CenterAnchor/PelbeDor_intro_03_2").gameObject.GetComponent<UISpriteFader>();

        intro_04_1 = transform.FindChild("CenterAnchor/PelbeDor_intro_04_1").gameObject.GetComponent<UISpriteFader>();
        intro_04_2 = transform.FindChild("CenterAnchor/PelbeDor_intro_04_2").gameObject.GetComponent<UISpriteFader>();
        intro_04_3 = transform.FindChild("CenterAnchor/PelbeDor_intro_04_3").gameObject.GetComponent<UISpriteFader>();

        intro_05_1 = transform.FindChild("CenterAnchor/PelbeDor_intro_05_1").gameObject.GetComponent<UISpriteFader>();
        intro_05_2 = transform.FindChild("CenterAnchor/PelbeDor_intro_05_2").gameObject.GetComponent<UISpriteFader>();

        // The page is kept 10 units up while not shown; OnShow moves it to the origin and OnHide
        // moves it back.
        transform.localPosition = new Vector3(0, 10, 0);
    }

    void Start()
    {
        // Images start inactive until IntroStepAnim starts their fades.
        intro_00_1.gameObject.SetActive(false);
        intro_00_2.gameObject.SetActive(false);
        
        intro_01_1.gameObject.SetActive(false);
        intro_01_2.gameObject.SetActive(false);

        intro_02_1.gameObject.SetActive(false);
        intro_02_2.gameObject.SetActive(false);

        intro_03_1.gameObject.SetActive(false);

        intro_04_1.gameObject.SetActive(false);
        intro_04_2.gameObject.SetActive(false);
        intro_04_3.gameObject.SetActive(false);

        intro_05_1.gameObject.SetActive(false);
        intro_05_2.gameObject.SetActive(false);
    }

    private void OnShow(UIPage page)
    {
        // All texts are reread from the locale data on every show.
        skipBtn.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("skip");


        transform.FindChild("CenterAnchor/descr0_1/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story1_1");
        transform.FindChild("CenterAnchor/descr0_2/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story1_2");
        transform.FindChild("CenterAnchor/descr0_3/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story1_3");
        transform.FindChild("CenterAnchor/descr0_4/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story2");

        transform.FindChild("CenterAnchor/descr1_1/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story3");
        transform.FindChild("CenterAnchor/descr2_1/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story4");
        transform.FindChild("CenterAnchor/descr3_1/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story5");
        
        transform.FindChild("CenterAnchor/descr4_1/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story6");
        transform.FindChild("CenterAnchor/descr4_2/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story7");
        transform.FindChild("CenterAnchor/descr4_3/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story8");

        transform.FindChild("CenterAnchor/descr5_1/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story9");
        transform.FindChild("CenterAnchor/descr5_2/txt").gameObject.GetComponent<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("story10");

        // The first image gets a fade out call with both arguments zero before the clip restarts.
        intro_00_1.StartFadeOut(0, 0);

        // Rewind and Sample apply the clip's first frame at once, so the page shows the clip's
        // starting state before it plays again.
        anim.Rewind();
        anim.Sample();
        anim.Play();

        transform.localPosition = Vector3.zero;
    }

    void OnHide(UIPage page)
    {
        transform.localPosition = new Vector3(0, 10, 0);
    }

    /// <summary>
    /// Step ids are compared as exact strings, and any other id does nothing. Fade ins pass
    /// imgFadeInTime with 0 as the second argument. Step 3 fades out step 2's pair, passing 1 as
    /// the second argument, while fading in step 3's pair.
    /// </summary>
    public void IntroStepAnim(string stepId)
    {
        Debug.Log("IntroStepAnim " + stepId);
        switch (stepId)
        {
            case "0_1":
                intro_00_1.StartFadeIn(imgFadeInTime, 0);
                break;
			case "0_2":
                intro_00_2.StartFadeIn(imgFadeInTime, 0);
                break;
		    case "1":
                intro_01_1.StartFadeIn(imgFadeInTime, 0);
                intro_01_2.StartFadeIn(imgFadeInTime, 0);
                break;
            case "2":
                intro_02_1.StartFadeIn(imgFadeInTime, 0);
                intro_02_2.StartFadeIn(imgFadeInTime, 0);
                break;
            case "3":
                intro_02_1.StartFadeOut(imgFadeOutTime, 1);
                intro_02_2.StartFadeOut(imgFadeOutTime, 1);
                intro_03_1.StartFadeIn(imgFadeInTime, 0);
                intro_03_2.StartFadeIn(imgFadeInTime, 0);
                break;
            case "4_1":
                intro_04_1.StartFadeIn(imgFadeInTime, 0);
                intro_04_2.StartFadeIn(imgFadeInTime, 0);
                break;
            case "4_2":
                intro_04_3.StartFadeIn(imgFadeInTime, 0);
                break;
            case "5":
                intro_05_1.StartFadeIn(imgFadeInTime, 0);
                intro_05_2.StartFadeIn(imgFadeInTime, 0);
                break;
        }
    }

    void Update()
    {
        // normalizedTime reaches 1 at the end of the clip. Reaching it while still playing ends
        // the intro just like skipping, but without the input-lock check or the click.
        if (anim.isPlaying && anim[anim.clip.name].normalizedTime >= 1)
        {
            PELBEDOR_PersistentData.Instance.IntroShowed = true;
            PELBEDOR_PersistentData.Instance.Save();
            Manager<UIManager>.Get().GoToPage("ChoosePage");
        }
    }
}
