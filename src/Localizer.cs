/*
 * Keeps named language tables that map text IDs to strings, and serves lookups from whichever
 * table is current. Language IDs and text IDs are lowercased both on insert and on lookup, so
 * matching ignores case. Duplicates and unknown IDs are logged rather than thrown, and missing
 * texts come back as a visible placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Localizer : SingletonMonoBehaviour<Localizer> {
    public const string errorPrefix  = "ERR";

    public class LanguageImplementation {
        private Dictionary<string, string> _text = new Dictionary<string, string>();

        public void AddText(string textID, string text) {
            try {
                // Dictionary.Add throws on a duplicate key. Catching it keeps the first text and
                // logs the clash, so "Title" and "title" count as duplicates.
                _text.Add(textID.ToLowerInvariant(), text);    
            } catch(System.ArgumentException) {
            Debug.LogError("Duplicate entry with textID '" + textID + "'");
            }
        }
        
        public string GetText(string textID) {
            string text;
            if(!_text.TryGetValue(textID.ToLowerInvariant(), out text)) {
                // Returns e.g. "ERR:menu_start" for an unknown ID, keeping the ID's casing as
                // passed.
                text = errorPrefix + ":" + textID;
                Debug.LogError("Unknown textID: '" + textID + "'");
            };
            return text;
        }
        
        public void ClearTexts() {
            _text.Clear();
        }

        internal void LoadTextsFromTabDelimitedTable(string text) {
            TabDelimitedTableReader table = new TabDelimitedTableReader(text);
            var rows = table.rowCount;
            for(int row = 0; row < rows; row++) {
                string[] tableRow = table.GetRow(row);
                if(tableRow.Length >= 2) {
                    AddText(tableRow[0], tableRow[1]);
                }
            }
        }
    }

    public string identifierPrefix = "LC-"; // all texts to be localized are prefixed with this string

    /// <summary>
    /// Null until SetLanguage succeeds; until then Text returns an error string.
    /// </summary>
    private LanguageImplementation _currentLanguage = null;
    private Dictionary<string, LanguageImplementation> _languages = new Dictionary<string, LanguageImplementation>();

    public virtual bool SetLanguage(string languageID) {
        LanguageImplementation language = GetLanguageImplementation(languageID);
        // A failed lookup leaves the previously current language in place.
        if(language == null) {
            Debug.LogError("Language with ID '" + languageID + "' does not exist");
            return false;
        }
        
        _currentLanguage = language;
        return true;
    }

    public virtual LanguageImplementation GetLanguageImplementation(string languageID) {
        LanguageImplementation language;
        if(!_languages.TryGetValue(languageID.ToLowerInvariant(), out language)) {
            return null;
        }
        return language;
    }
    
    public void AddLanguageImplementation(string languageID, LanguageImplementation language) {
        try {
	        // The first registration of a lowercased ID wins. Later ones are logged and dropped.
	        _languages.Add(languageID.ToLowerInvariant(), language);
        } catch(System.ArgumentException) {
    		Debug.LogError("Language with ID '" + languageID + "' exists already");
        }
    }

    public virtual string Text(string textID) {
        string result;
        if(_currentLanguage != null) {
            result = _currentLanguage.GetText(textID);
        } else {
            Debug.LogError("No localizer language set");
            result = "ERR: No language set";
        }
        return result;
    }
    
    public bool IsIdentifier(string text) {
        // Case-sensitive, unlike the lowercased ID lookups.
        return text.StartsWith(identifierPrefix);
    }
}
