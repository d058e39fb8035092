/*
 * Sets the label to the localized please-wait text each time the popup is enabled.
 */
using UnityEngine;

[AddComponentMenu("PELBEDOR/UI/UILoadingPopup")]
public class UILoadingPopup : MonoBehaviour
{
    public UITextField loadingText;


    void OnEnable()
    {
        loadingText.text = PELBEDOR_DataLoader.Instance.GetLocaleString("please_wait");
    }
}
