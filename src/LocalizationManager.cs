/*
 * Switches the game between the English and Russian locales of Unity Localization and remembers
 * the choice in PlayerPrefs under "Language". Initialize must run first. It waits for the
 * localization system, finds both locales by code, then applies the saved language. Until that
 * finishes, SetLanguage does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class LocalizationManager : MonoBehaviour
{
    private Locale englishLocale;
    private Locale russianLocale;
    private Locale currentLocale;

    private bool isInitialized = false;


    public void Initialize()
    {
        // Keeps the manager across scene loads so the chosen locale and its state survive.
        DontDestroyOnLoad(gameObject);
        StartCoroutine(InitializeLocalization());
    }

    private IEnumerator InitializeLocalization()
    {
        yield return LocalizationSettings.InitializationOperation;

        foreach (var locale in LocalizationSettings.AvailableLocales.Locales)
        {
            if (locale.Identifier.Code == "en")
                englishLocale = locale;
            else if (locale.Identifier.Code == "ru")
                russianLocale = locale;
        }

        // Set before applying the saved language because SetLanguage returns early while the flag
        // is false.
        isInitialized = true;

        string savedLang = PlayerPrefs.GetString("Language", "en");
        SetLanguage(savedLang);

        Debug.Log($"[LocalizationManager] Initialized with language: {savedLang}");
    }

    public void SetLanguage(string languageCode)
    {
        if (!isInitialized)
        {
            return;
        }

        // Any code other than "en" selects the Russian locale. If that locale was not found it is
        // null, and nothing changes or is saved.
        Locale newLocale = languageCode == "en" ? englishLocale : russianLocale;

        if (newLocale != null && newLocale != currentLocale)
        {
            currentLocale = newLocale;
            LocalizationSettings.SelectedLocale = currentLocale;
            PlayerPrefs.SetString("Language", languageCode);
            PlayerPrefs.Save();
            Debug.Log($"[LocalizationManager] Language changed to: {languageCode}");
        }
    }

    public void SetEnglish()
    {
        SetLanguage("en");
    }

    public void SetRussian()
    {
        SetLanguage("ru");
    }

    public string GetCurrentLanguage()
    {
        return currentLocale?.Identifier.Code ?? "en";
    }

    public bool IsRussian()
    {
        return GetCurrentLanguage() == "ru";
    }

    public bool IsEnglish()
    {
        return GetCurrentLanguage() == "en";
    }

    public bool IsInitialized() => isInitialized;
}
