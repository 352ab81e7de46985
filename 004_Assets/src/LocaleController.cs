/*
 * Sets the TextMeshPro text on the same object to the localized text for Key, on Start and again
 * whenever setReference changes the key.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaltaBex.Client;

public class LocaleController : MonoBehaviour
{
    public BaseWindowController WindowController;
    private LocaleFormat _localeFormat;

    public string Key = "No key";

    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<TextMeshProUGUI>().text = GetLocale();
    }

    /// <summary>
    /// Shows the text of another key.
    /// </summary>
    public void setReference(string reference)
    {
        Key = reference;
        gameObject.GetComponent<TextMeshProUGUI>().text = GetLocale();
    }

    public string getReference()
    {
        return Key;
    }

    string GetLocale() {
        string result;
        if (WindowController) {
            _localeFormat = new LocaleFormat(WindowController.ManagerObject);
            // With a window controller set, Key itself serves as the format string, filled from a
            // LocaleFormat built on the window's ManagerObject, in place of a locale lookup.
            result = string.Format(Key, _localeFormat);
        }
        else {
            result = LocaleManager.InstanceGetString(Key);
        }
        return result;
    }
}
