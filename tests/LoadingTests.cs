/*
 * Checks that levels and regions load by way of a loading-screen scene: the loaded scene name is
 * the loading screen right after the call and the target one frame later. It also checks that
 * level facts read from the shipped table come out localised. The localizer and game are set up by
 * helpers from other test classes.
 */
using UnityEngine;
using Xunit;

public class LoadingTests : EngineTest
{
    [Fact]
    public void LevelLoadsThroughItsLoadingScreen()
    {
        LocalizationTests.BuildLocalizer();
        PlayerProfileTests.BuildGame();
        var loader = LevelLoader.Instance;
        // With no level loaded yet, the level name reads "n/a".
        Assert.Equal("n/a", loader.GetLocalizedCurrentLevelName());
        loader.LoadLevel(2, 3);
        Assert.Equal("LevelLoadingScreen", Application.loadedLevelName);
        Engine.Frame();
        Assert.Equal("Region2Level3", Application.loadedLevelName);
        Assert.Equal(3, loader.currentLevel);
        Assert.Equal("Canyon", loader.GetLocalizedCurrentLevelName());
    }

    [Fact]
    public void RegionLoadsThroughItsLoadingScreen()
    {
        PlayerProfileTests.BuildGame();
        RegionLoader.Instance.LoadRegion(3);
        Assert.Equal(3, RegionLoader.Instance.currentRegion);
        Assert.Equal("RegionLoadingScreen", Application.loadedLevelName);
        Engine.Frame();
        Assert.Equal("Region3", Application.loadedLevelName);
    }

    [Fact]
    public void LevelInfoMatchesTheTable()
    {
        LocalizationTests.BuildLocalizer();
        PlayerProfileTests.BuildGame();
        var loader = LevelLoader.Instance;
        // The letters W, S, O and C stand for wood, steel, concrete and cable being available; for
        // example, "SC" means steel and cable only.
        System.Func<int, int, string> materials = (r, l) =>
            (loader.IsWoodAvailable(r, l) ? "W" : "") + (loader.IsSteelAvailable(r, l) ? "S" : "") +
            (loader.IsConcreteAvailable(r, l) ? "O" : "") + (loader.IsCableAvailable(r, l) ? "C" : "");
        Assert.Equal("12 m", loader.GetLocalizedLevelInfoLength(0, 0));
        Assert.Equal("W", materials(0, 0));
        Assert.Equal("SC", materials(1, 4));
        Assert.Equal("WOC", materials(3, 2));
        Assert.Equal("84 m", loader.GetLocalizedLevelInfoLength(4, 5));
        Assert.Equal("WSOC", materials(4, 5));
    }
}
