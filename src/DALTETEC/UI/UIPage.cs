using UnityEngine;

/// <summary>
/// Marks a page's root GameObject; the object's name is the page name UIManager.GoToPage takes.
/// The page's own script sits beside it and receives OnShow(UIPage), OnHide(UIPage) and
/// "OnEnter" + page name (UIPage).
/// </summary>
[AddComponentMenu("DALTETEC/UI/UIPage")]
public class UIPage : MonoBehaviour
{
}
