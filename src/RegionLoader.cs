using UnityEngine;

/// <summary>
/// Singleton that loads a region's scene and remembers which region is current.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Profile/RegionLoader")]
public class RegionLoader : SingletonMonoBehaviour<RegionLoader>
{
    public const string REGION_PREFIX = "Region";
    public const string LOADING_SCENE = "RegionLoadingScreen";

    public int currentRegion;

    public void LoadRegion(int region)
    {
        currentRegion = region;

        ScreenController.Instance.LoadSceneWithLoadingScene(LOADING_SCENE, GetRegionIdentifier(region));
    }

    /// <summary>
    /// The string identifier of a region, e.g. "Region3" for scene names.
    /// </summary>
    public static string GetRegionIdentifier(int region)
    {
        return REGION_PREFIX + region;
    }
}
