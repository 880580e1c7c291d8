/*
 * Checks the localizer and the language selector on Unity-style objects. BuildLocalizer creates a
 * localizer with the shipped English texts and a one-line German table. The first test reads texts
 * and switches language through that localizer. The theory shows which source the selector takes
 * the language from, so it relies on the same two languages.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class LocalizationTests : EngineTest
{
    internal static ConfigurableLocalizer BuildLocalizer()
    {
        var go = new GameObject("Localizer");
        // The object stays inactive while the component is added and configured, so the
        // component's startup runs only after SetActive(true), with the localisations array
        // already set.
        go.SetActive(false);
        var localizer = go.AddComponent<ConfigurableLocalizer>();
        // The German table is a single tab-separated line ending in \r\n; the later check that it
        // reads "Etat" shows the line ending is not kept in the text.
        localizer.localisations = new[]
        {
            new ConfigurableLocalizer.LanguageNameAndTextFile { name = "English", textFile = Shipped("English.txt") },
            new ConfigurableLocalizer.LanguageNameAndTextFile { name = "German", textFile = new TextAsset("LC_Level_Budget\tEtat\r\n") },
        };
        go.SetActive(true);
        return localizer;
    }

    [Fact]
    public void LocalizerShowsTextsOfTheChosenLanguage()
    {
        var localizer = BuildLocalizer();
        Assert.Same(localizer, Localizer.Instance);
        Assert.Equal("English", localizer.currentLanguage);
        // IDs match regardless of case: "lc_level_BUDGET" finds the LC_Level_Budget entry.
        Assert.Equal("Budget", localizer.Text("lc_level_BUDGET"));
        Assert.Contains("{totalscore}", localizer.Text("LC_fb_totalscore"));
        // Each ID here, with the LC_ prefix added, must exist in the shipped English file; a
        // missing one would come back as an "ERR:" text.
        foreach (string id in ("Achievement_Unlocked Region_Name_Level0 Region_Length_Unit Region_Info_Materials " +
            "Info_Game_Start Info_Game_Finished Info_Game_Finished_Complete Facebook_In_Progress Facebook_Error feedname feedcaption").Split(' '))
        {
            Assert.DoesNotContain("ERR", localizer.Text("LC_" + id));
        }

        // An unknown ID returns "ERR:" followed by the ID, and an error is logged.
        string log = Log(() => Assert.Equal("ERR:LC_Missing", localizer.Text("LC_Missing")));
        Assert.Contains("Error: Unknown textID", log);
        // An unknown language is refused, and English stays in force.
        Assert.False(localizer.SetLanguage("Klingon"));
        Assert.Equal("Budget", localizer.Text("LC_Level_Budget"));
        // Language names match regardless of case.
        Assert.True(localizer.SetLanguage("german"));
        Assert.Equal("Etat", localizer.Text("LC_Level_Budget"));
    }

    [Theory]
    [InlineData("language = \"German\"", "English", "en", "German")]
    [InlineData("language = French", "German", "de", "German")]
    [InlineData(null, "German", "en", "German")]
    [InlineData(null, "", "de-DE", "German")]
    public void SelectorTakesConfigThenPlayerPrefThenSystemLanguage(string cfg, string pref, string os, string expected)
    {
        // Tracing the rows: config "German" beats pref "English". Config "French" names no loaded
        // language, so pref "German" wins. With no config, pref "German" beats OS "en". With an
        // empty pref, the OS culture "de-DE" gives German.
        if (cfg != null)
        {
            File.WriteAllText(Path.Combine(tempFolder, "game.cfg"), cfg);
        }
        PlayerPrefs.SetString("language", pref);
        var culture = CultureInfo.CurrentUICulture;
        // The selector reads the UI culture while it starts, so the old culture is put back only
        // after the selector is activated.
        CultureInfo.CurrentUICulture = new CultureInfo(os);
        var localizer = BuildLocalizer();

        var go = new GameObject("LanguageSelector");
        go.SetActive(false);
        var selector = go.AddComponent<LanguageSelector>();
        // All three sources are enabled so the rows can show their order of precedence.
        selector.setFromGameCFG = selector.setFromPlayerPrefs = selector.setFromOS = true;
        go.SetActive(true);
        CultureInfo.CurrentUICulture = culture;

        Assert.Equal(expected, localizer.currentLanguage);
    }
}
