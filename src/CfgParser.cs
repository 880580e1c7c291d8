/*
 * Parses key=value text into a string dictionary once, in the constructor, and offers typed
 * lookups that return false instead of throwing. Each Get leaves its ref argument untouched when
 * the key is missing or its value does not parse, so a caller can preset a default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class CfgParser {

    private Dictionary<string, string> _entries = new Dictionary<string, string>();

    public CfgParser(string cfgText) {
        _Parse(cfgText);
    }

    private void _Parse(string cfgText) {
        // CRLF and lone CR endings become LF, so every platform's line breaks split the same way.
        string[] lines = cfgText.Replace("\r\n", "\n").Replace("\r", "\n").Split(new string[] {"\n"}, StringSplitOptions.None);
        int lineCount = lines.Length;

        for (int lineIndex = 0; lineIndex < lineCount; lineIndex++) {
            string line = lines[lineIndex];
            // A limit of 2 keeps any further '=' inside the value, so "a=b=c" gives key "a" and
            // value "b=c". Lines without '=' give one part and are skipped.
            string[] keyAndValue = line.Split(new char[] {'='}, 2);
            if (keyAndValue.GetLength(0) != 2) {
                continue;
            }
            string key = keyAndValue[0].TrimEnd().TrimStart();
            string val = keyAndValue[1].TrimEnd().TrimStart();
            if(val.StartsWith("\"")) {
                // Drops the first and last characters, so a quoted "abc" becomes abc.
                val = val.Substring(1, val.Length - 2);
            }
            // A repeated key overwrites the earlier one, so the last occurrence wins.
            _entries[key] = val;
        }
    }

    public bool Get(string id, ref string txt) {
        try {
            // The indexer throws KeyNotFoundException for a missing key, and the catch turns that
            // into false.
            txt = _entries[id];
            return true;
        } catch(Exception) { 
            // might cast an exception
            return false;
        }
    }

    public bool Get(string id, ref int value) {
        try {
            string txt = _entries[id];
            int iVal;
            if (!int.TryParse(txt, out iVal)) {
                return false;
            }

            value = iVal;
            return true;
        } catch(Exception) { // might cast an exception
            return false;
        }
    }

    public bool Get(string id, ref bool value) {
        try {
            string txt = _entries[id];
            int iVal;
            if (!int.TryParse(txt, out iVal)) {
                return false;
            }

            // Booleans are stored as integers: 0 is false and any other integer, e.g. 2, is true.
            // The text "true" does not parse and gives false as the return value.
            value = (iVal == 0) ? false : true;
            return true;
        } catch(Exception) { // might cast an exception
            return false;
        }
    }

    public bool Get(string id, ref float value) {
        try {
            string txt = _entries[id];
            float fVal;
            // The invariant culture makes '.' the decimal separator on every locale, so "1.5"
            // always parses as one and a half.
            if (!float.TryParse(txt, NumberStyles.Float, CultureInfo.InvariantCulture, out fVal)) {
                return false;
            }

            value = fVal;
            return true;
        } catch(Exception) { // might cast an exception
            return false;
        }
    }
}
