/*
 * Works out the language the game starts in and drives a flag button that either toggles between
 * that language and English or opens a language popup. Initialize must run before any click,
 * because it caches the data loader and, for types other than NONE, finds the FlagStates object
 * that SetupButton walks. A forced language from the data loader overrides the one read from the
 * query string.
 */
using UnityEngine;
using LitJson;

public class UILanguageSelector : MonoBehaviour
{
    public Type SelectorType = Type.NONE;

    private PELBEDOR_DataLoader dataLoader;
    private GameObject m_pFlagStates;

    private string embeddedLanguage;
    private string defaultLanguage;

    private bool initialized = false;

    public enum Type
    {
        NONE,
        SWITCH,
        POPUP
    };

    /// <summary>
    /// Unlike the cached field, this is re-read on every access, so later checks see the forced or
    /// query-string value even after Initialize fell back to English.
    /// </summary>
    public string EmbeddedLanguage
    {
        get 
        { 
            string language;
                  
            if (PELBEDOR_DataLoader.ForcedLang != null)
            {
                language = PELBEDOR_DataLoader.ForcedLang;
            }
            else
            {
                language = GetEmbeddedLanguage();
            }

            return language;
        }
    }
    public string DefaultLanguage
    {
        get 
        { 
            string language = defaultLanguage;

            if (PELBEDOR_DataLoader.ForcedLang != null)
            {
                language = PELBEDOR_DataLoader.ForcedLang;
            }

            return language;
        }
    }

    /// <summary>
    /// Splits the text after '?' on '&amp;' and returns the unescaped value of the first parameter
    /// whose name starts with talbeza_lang or mc_lang; "...?mc_lang=de&amp;x=1" yields "de", and no
    /// match yields "en".
    /// </summary>
    string GetEmbeddedLanguage()
	{
        string[] urlParts = Application.srcValue.Split('?');
        if (urlParts.Length > 1)
        {
            string[] queryParams = urlParts[1].Split('&');
            foreach (string param in queryParams)
            {
                if (param.StartsWith("talbeza_lang") || param.StartsWith("mc_lang"))
                {
                    string[] keyValue = param.Split('=');
                    return WWW.UnEscapeURL(keyValue[1]);
                }
            }
        }

        return "en";
	}

	public void Initialize()
    {
        if (initialized) return;
        initialized = true;

        dataLoader = PELBEDOR_DataLoader.Instance;

        embeddedLanguage = EmbeddedLanguage;
        defaultLanguage = EmbeddedLanguage;

        string str = dataLoader.GetLocaleStringWithLocale(embeddedLanguage, "play_btn");
        Debug.Log("UILanguageSelector Initialize embeddedLanguage " + embeddedLanguage + " str " + str);
        // When the play_btn lookup for this language comes back empty, both cached languages fall
        // back to English.
        if (str.Length <= 0)
        {
            defaultLanguage = "en";
            embeddedLanguage = "en";
        }

        if (SelectorType == Type.NONE)
            return;

        m_pFlagStates = GameObject.Find("FlagStates");

        // These four codes are tested on the property, not the fallback field, and put the game
        // into English through ForceChangeLanguage.
        bool isNotLocalized = EmbeddedLanguage == "cs" || EmbeddedLanguage == "jp" || EmbeddedLanguage == "in" || EmbeddedLanguage == "kr";
        if (isNotLocalized)
        {
            PELBEDOR_DataLoader.Instance.ForceChangeLanguage("en");
        }
        else
        {
			PELBEDOR_DataLoader.Instance.ChangeLanguage(embeddedLanguage);
        }

        // With English as the default there is nothing to toggle, so the selector hides itself;
        // otherwise the flag shows English, the language a click would switch to.
        if (defaultLanguage == "en")
        {
            gameObject.SetActive(false);
        }
        else
        {
            SetupButton("en");
        }

        GameManager.Instance.TrackLanguage(embeddedLanguage);
	}

    void OnFlagClick(UIButton kButton)
    {
        if (SelectorType == Type.NONE)
            return;

        // A click while the language popup is open closes it and does nothing else.
        if (Manager<UIManager>.Get().IsPopupInStack("PopupLanguage"))
        {
            Manager<UIManager>.Get().PopPopup();
            return;
        }

        if (SelectorType == Type.SWITCH)
        {
			// The flag shows the language the next click switches to: leaving English shows the
			// embedded flag, and going back shows the English flag.
			if (PELBEDOR_DataLoader.CurrentLanguage != "en")
			{
                SetupButton(EmbeddedLanguage);
				dataLoader.ForceChangeLanguage("en");
                GameManager.Instance.TrackLanguageChanged("en");
			}
			else
			{
				SetupButton("en");
				dataLoader.ForceChangeLanguage(EmbeddedLanguage);
                GameManager.Instance.TrackLanguageChanged(EmbeddedLanguage);
			}

            if (Manager<UIManager>.Get().ActivePageName.Equals("StartPage"))
            {
                Manager<UIManager>.Get().ActivePage.gameObject.SendMessage("OnLanguageChanged", SendMessageOptions.DontRequireReceiver);
            }

        }
        else if (SelectorType == Type.POPUP)
        {
            Manager<UIManager>.Get().PushPopup("PopupLanguage");
        }
    }

    public void SetupButton(string strLang)
    {
        // Only children with two-letter names count as flags; the one named strLang is shown and
        // the rest are hidden, so with no match every flag is hidden.
        foreach (Transform pObj in m_pFlagStates.transform)
        {
            if (pObj.gameObject.name.Length != 2)
            {
                continue;
            }
            pObj.gameObject.renderer.enabled = (pObj.gameObject.name == strLang);
        }
    }
}
