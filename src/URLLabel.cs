using UnityEngine;

public static class URLLabel
{
	/// <summary>
	/// The game's web address, from the language table, so each language may have its own.
	/// </summary>
	public static string GetURL()
	{
		return SingletonMonoBehaviour<Localizer>.Instance.Text("LC_URL");
	}
}
