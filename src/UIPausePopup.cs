/*
 * In-game pause popup that reloads its localized title, tips and button labels on every show and
 * picks the good or bad icon from extraction progress. Restart and exit push a confirmation popup
 * on top, leaving this popup underneath, while continue and the P key pop it.
 */
using UnityEngine;
using LitJson;

public class UIPausePopup : MonoBehaviour
{
    public UITextField tfTitle;
    public UITextField TextField1;
    public UITextField TextField2;
    public UITextField TextField2b;
    public UITextField TextField3;
    public UITextField TextField4;

    public GameObject IconGoodGo;
    public GameObject IconBadGo;

    public UIButton btRestart;
    public UIButton btExit;
    public UIButton btContinue;

    void OnShow(UIPopup popup)
    {
        tfTitle.text = PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_game_paused");
        TextField1.text = PELBEDOR_DataLoader.Instance.GetLocaleString("drive_info");
        TextField2.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info");
        TextField2b.text = PELBEDOR_DataLoader.Instance.GetLocaleString("use_turbo_info2");
        // The collecting tip uses different text once extraction is completed.
        TextField3.text = PELBEDOR_DataLoader.Instance.GetLocaleString(PELBEDOR_PersistentData.Instance.IsExtractionCompleted() ? "collect_info2" : "collect_info");
        TextField4.text = PELBEDOR_DataLoader.Instance.GetLocaleString("upgrade_info");

        // Each button's label is the first UITextField found among its children.
        btRestart.transform.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_restart");
        btExit.transform.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_exit");
        btContinue.transform.GetComponentInChildren<UITextField>().text = PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_resume");
        
        IconGoodGo.SetActive(PELBEDOR_PersistentData.Instance.IsExtractionCompleted());
        // The bad icon is always the opposite of the good one.
        IconBadGo.SetActive(!IconGoodGo.activeSelf);
    }

    void Signal_OnBtRestartRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        UIManager.Get().PushPopup("ConfirmRestartPopup");
    }

    void Signal_OnBtExitRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        UIManager.Get().PushPopup("ExitPopup");
    }

    void Signal_OnBtContinueRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
        UIManager.Get().PopPopup();
    }

    void Update()
    {
        // P resumes only while the continue button is visible and not being pressed.
        if (Input.GetKeyDown(KeyCode.P) && btContinue.gameObject.activeInHierarchy && btContinue.State != UIButton.StateType.PRESS)
        {
			Signal_OnBtContinueRelease(btContinue);
        }
    }
}
