/*
 * One button in a language list. SetData labels the button and, if its language is the current
 * system language, marks it as selected and disables its UIButton. Clicking another language opens
 * an OK/Cancel dialog. Choosing OK calls Changelanguage by name, which forwards the language type
 * to the listener.
 */
using UnityEngine;
using Assets.Scripts.Util;

public class LanguageTypeSelectButton : MonoBehaviour
{

    public UILabel language;

    GameObject eventListenerObject;
    string listenerFuncName;
    string languageType;
    bool selectedLanguage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(string languageType, GameObject eventListenerObject, string listenerFuncName) {
        this.languageType = languageType;
        this.eventListenerObject = eventListenerObject;
        this.listenerFuncName = listenerFuncName;

        // The label text is looked up with a key such as "UI_LanguageType_" followed by the type.
        language.text = StringDatabase.GetString("UI_LanguageType_" + languageType);

        // languageType must equal the system language enum's ToString() for the button to be
        // marked as selected.
        if(languageType == Common.GetSystemLanguage().ToString()) {
            selectedLanguage = true;
            this.GetComponent<UIButton>().normalSprite = "lobbyButtonWhite";
            this.GetComponent<UIButton>().disabledSprite = "lobbyButtonWhite";
            this.GetComponent<UIButton>().hoverSprite = "lobbyButtonWhite";
            this.GetComponent<UIButton>().pressedSprite = "lobbyButtonWhite_down";
            this.GetComponentInChildren<UISprite>().color = FMUtil.ColorPercentFromBinary(0, 180, 255, 200);
            this.GetComponent<UIButton>().enabled = false;
        }
    }

    public void OnChangelanguage() {

        // The button for the current language does nothing when clicked.
        if(selectedLanguage) {
            return;
        }

        // The dialog calls back "Changelanguage" on this object by name, so renaming that method
        // would break the confirm step.
        PopupDialogController.Create(
            StringDatabase.GetString("UI_DialogTitleMessage")
            , StringDatabase.GetString("UI_LanguageChangeMsg")
            , PopupType.MB_OKCancle, this.gameObject, "Changelanguage");
    }

    public void Changelanguage() {
        // The type is sent only when a listener and a non-empty method name were given.
        // DontRequireReceiver avoids an error if no receiver exists.
        if(eventListenerObject != null && listenerFuncName != string.Empty) {
            eventListenerObject.SendMessage(listenerFuncName, languageType, SendMessageOptions.DontRequireReceiver);
        }
    }
}
