/*
 * Reads only the last character of an identifier as a number, so "Level12" yields 2. An empty
 * string or a non-digit last character throws.
 */
using UnityEngine;

public class Identifier
{
    private static string _GetDigitStringFromIdentifier(string identifier)
    {
        return identifier.Substring(identifier.Length - 1);
    }

    private static int _ParseDigit(string digitString)
    {
        return int.Parse(digitString);
    }

    public static int ExtractNumberFromIdentifier(string identifier)
    {
        return _ParseDigit(_GetDigitStringFromIdentifier(identifier));
    }
}
