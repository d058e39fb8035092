/*
 * Each time the loading page is entered, it fills the tips from locale strings, starts both circle
 * animations and shows the world art and status icon for the saved progress; SetLoadingPerc
 * updates the percentage label on its own.
 */
using UnityEngine;

public class UILoadingPage : MonoBehaviour
{
    public UITextField tfTitle;
    public UITextField TextField1;
    public UITextField TextField2;
    public UITextField TextField2b;
    public UITextField TextField3;
    public UITextField TextField4;
    public UITextField tfLoadingPerc;
    public Animation circleClockwise;
    public Animation circleAnticlockwise;
    public GameObject worldEasy;
    public GameObject worldMedium;
    public GameObject worldHard;

    public GameObject IconGoodGo;
    public GameObject IconBadGo;


    void OnEnterLoadingPage(UIPage pPage)
    {
        if (PELBEDOR_DataLoader.Instance != null)
        {
            tfTitle.text = PELBEDOR_DataLoader.Instance.GetLocaleString("loading");
            TextField1.text = PELBEDOR_DataLoader.Instance.GetLocaleString("drive_info");
            TextField2.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info");
            TextField2b.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info2");
            TextField3.text = PELBEDOR_DataLoader.Instance.GetLocaleString(PELBEDOR_PersistentData.Instance.IsExtractionCompleted() ? "collect_info2" : "collect_info");
            TextField4.text = PELBEDOR_DataLoader.Instance.GetLocaleString("upgrade_info");
        }

        circleClockwise.Play();
        circleAnticlockwise.Play();

        int currentStage = PELBEDOR_PersistentData.Instance.GetCurrentLevel();
        // Levels 0 to 5 show the easy world, 6 to 11 medium and 12 to 17 hard; level 7 shows only
        // medium, and 18 or above shows none.
        worldEasy.SetActive(currentStage < 6);
        worldMedium.SetActive(currentStage >= 6 && currentStage < 12);
        worldHard.SetActive(currentStage >= 12 && currentStage < 18);

        // The bad icon is always the opposite of the good one, which follows extraction
        // completion.
        IconGoodGo.SetActive(PELBEDOR_PersistentData.Instance.IsExtractionCompleted());
        IconBadGo.SetActive(!IconGoodGo.activeSelf);
    }

    public void SetLoadingPerc(float perc) {
        // The value is printed as given with a percent sign, so 42.5 reads "42.5%".
        tfLoadingPerc.text = perc.ToString() + "%";
    }

}
