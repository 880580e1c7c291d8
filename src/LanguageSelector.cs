/*
 * Chooses the active language on Awake by trying up to three sources in order: the game config key
 * "language", the "language" PlayerPrefs string, and the operating system language. Each source
 * has its own flag and is used only if the Localizer singleton has a language with that ID. The
 * first match wins.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/LanguageSelector")]
public class LanguageSelector : MonoBehaviour {

    public bool setFromGameCFG = false;
    public bool setFromPlayerPrefs = false;
    public bool setFromOS = true;

    void Awake() {
        SetLanguage();
    }

    public void SetLanguage() {
        string language = string.Empty;
        
        // Short-circuit order: the config lookup runs only when the flag is set, and a missing key
        // or unknown language falls through to the next source.
        if (setFromGameCFG && GameCfgFile.Cfg.Get("language", ref language) && _SelectLanguage(language)) {
            return;
        }

        if (setFromPlayerPrefs) {
            language = PlayerPrefs.GetString("language");
            if (language.Length > 0) {
                Debug.Log("PlayerPref Language: " + language);
                if (_SelectLanguage(language)) {
                    return;
                }
            }
        }

        if (setFromOS) {
            // SystemLanguage enum names such as English or German become the ID, so language
            // tables must be registered under those names. Localizer matches them
            // case-insensitively.
            language = Application.systemLanguage.ToString();
            _SelectLanguage(language);
            return;
        }
    }

    private bool _SelectLanguage(string langID) {
        // Checking first avoids the error that SetLanguage logs for an unknown ID.
        if (Localizer.Instance.GetLanguageImplementation(langID) != null) {
            Localizer.Instance.SetLanguage(langID);
            return true;
        }

        return false;
    }

    /// <summary>
    /// True for an exact match or a hyphenated dialect, e.g. "en-gb" against "en", but false for
    /// "eng".
    /// </summary>
    private bool _IsLanguageOrDialect(string langToTest, string langIdToTestAgainst) {
        return (langToTest == langIdToTestAgainst) ||
               (langToTest.StartsWith(langIdToTestAgainst + "-"));
    }

    /// <summary>
    /// Maps an iOS language code to a language name after lowercasing it, so "zh-Hans" is compared
    /// as "zh-hans". The two Chinese script codes are tested before the generic "zh" prefix so that
    /// prefix does not catch them. Unknown codes come back lowercased.
    /// </summary>
    private string _Translate_iOS_Language_Code(string langID) {
        /*
        This is the list of language *CODES* which can occur in iOS

        "en", // English
        "de", // German
        "fr", // French
        "it", // Italian
        "es", // Spanish
        "zh-Hans", // Simplified Chinese
        "zh-Hant"  // Traditional Chinese
        */

        langID = langID.ToLowerInvariant();
        if (langID.Length == 0) {
            return langID;
        }
        if (_IsLanguageOrDialect(langID, "en")) {
            return "English";
        }
        if (_IsLanguageOrDialect(langID, "de")) {
            return "German";
        }
        if (_IsLanguageOrDialect(langID, "fr")) {
            return "French";
        }
        if (_IsLanguageOrDialect(langID, "it")) {
            return "Italian";
        }
        if (_IsLanguageOrDialect(langID, "es")) {
            return "Spanish";
        }
        if (langID == "zh-hans") {
            return "Chinese_Simplified";
        }
        if (langID == "zh-hant") {
            return "Chinese_Traditional";
        }
        if (_IsLanguageOrDialect(langID, "zh")) {
            return "Chinese";
        }
         
        return langID;
    }
}
