/*
 * Loads every configured language table lazily and at most once, on the first call to Awake,
 * Initialize, SetLanguage or GetLanguageImplementation. Awake then picks the starting language. A
 * SetLanguage call made before Awake sets a flag that stops Awake from overriding it with the
 * inspector value.
 */
using UnityEngine;

/// <summary>
/// ConfigurableLocalizer (TxT = Text)
/// 
/// This script offers a set of possible languages, which can be edited in the unity editor itself.
///
/// The texts of each language are imported from a tab delimited text file.
/// 
/// </summary>

[AddComponentMenu("TordeRel/Configurable Localizer")]
public class ConfigurableLocalizer : Localizer, IInitializable {
    [System.Serializable]
    public class LanguageNameAndTextFile {
        public string name; // a language like "EN", "DE", etc
        public TextAsset textFile;
    }

    public LanguageNameAndTextFile[] localisations;
    public string currentLanguage;
    private bool _languagesLoaded = false;
    private bool _languageAlreadySet = false;


    public bool IsInitialized() {
        return _languagesLoaded;
    }

    public void Initialize() {
        _ValidateLanguagesLoaded();
    }

    protected override void Awake() {
        base.Awake();

        Initialize();
        if (localisations.Length == 0) {
            return;
        }

        // An empty or whitespace-only currentLanguage falls back to the first configured entry's
        // name.
        if ((currentLanguage == null) || 
            (currentLanguage.Trim().Length == 0)) {
            currentLanguage = localisations[0].name;
        }

        if (!_languageAlreadySet) { 
            base.SetLanguage(currentLanguage); 
        }
    }
    
    private void _ValidateLanguagesLoaded() {
        if (_languagesLoaded) {
            return;
        }
    
        // Set before loading, so an empty localisations array is reported once and later calls
        // return early.
        _languagesLoaded = true;

        if(localisations.Length == 0) {
            Debug.LogError("No languages implemented");
            return;
        }

        foreach(ConfigurableLocalizer.LanguageNameAndTextFile languageData in localisations) {
            LoadLocalisationTexts(languageData.name, languageData.textFile);
        }
    }

    public void LoadLocalisationTexts(string languageID, TextAsset textTabTable ) {
        LanguageImplementation language = new LanguageImplementation();
        // The first column of each row is the text ID and the second is the text. Rows with fewer
        // than two columns are ignored.
        language.LoadTextsFromTabDelimitedTable(textTabTable.text);
        AddLanguageImplementation(languageID, language);
    }
        
    public override bool SetLanguage(string languageID) {
        _ValidateLanguagesLoaded();
        // The flag is set even when the ID turns out to be unknown, so Awake will then not apply
        // currentLanguage. currentLanguage itself changes only on success.
        _languageAlreadySet = true;
        if(base.SetLanguage(languageID)) {
            currentLanguage = languageID;
            return true;
        }
        return false;
    }
    
    public override LanguageImplementation GetLanguageImplementation(string languageID) {
        _ValidateLanguagesLoaded();
        return base.GetLanguageImplementation(languageID);
    }
}
