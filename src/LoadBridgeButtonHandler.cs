using UnityEngine;

/// <summary>
/// Handles the load-bridge panel: shows the info of the chosen level, goes back to the region map
/// or plays the level.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Region/LoadBridgeButtonHandler")]
public class LoadBridgeButtonHandler : ButtonHandler
{
	public RegionMapButtonHandler regionMapButtonHandler;
	public bool isUsedInRegionScreen;
	
	public tk2dTextMesh levelNameLabel = default;
	public tk2dTextMesh lengthLabel = default;
	public tk2dTextMesh materialsLabel = default;
	// Each is shown only when its material is available in the level.
	public GameObject woodIcon = default;
	public GameObject steelIcon = default;
	public GameObject concreteIcon = default;
	public GameObject cableIcon = default;
	
	private int _region;
	private int _level;
	
	/// <summary>
	/// No saved-bridge slots exist in this code; the region screen passes -1 for the slot, which is
	/// not used.
	/// </summary>
	public void OnEnter(int region, int level, int slot)
	{
		_region = region;
		_level = level;
		
		LevelLoader levelLoader = SingletonMonoBehaviour<LevelLoader>.Instance;
		levelNameLabel.text = levelLoader.GetLocalizedLevelName(level);
		levelNameLabel.Commit();
		lengthLabel.text = levelLoader.GetLocalizedLevelInfoLength(region, level);
		lengthLabel.Commit();
		materialsLabel.text = levelLoader.GetLocalizedLevelInfoMaterial(region, level);
		materialsLabel.Commit();
		
		woodIcon.SetActive(levelLoader.IsWoodAvailable(region, level));
		steelIcon.SetActive(levelLoader.IsSteelAvailable(region, level));
		concreteIcon.SetActive(levelLoader.IsConcreteAvailable(region, level));
		cableIcon.SetActive(levelLoader.IsCableAvailable(region, level));
	}
	
	// ButtonHandler implementation
	
	public override void OnButtonPressed(Button button)
	{
		switch (button.name) {
		case "BackButton":
			// Only the region screen has a map to go back to.
			if (isUsedInRegionScreen) {
				regionMapButtonHandler.transform.parent.GetComponent<RegionGUI>().SetMapState();
			}
			break;
		case "PlayButton":
			SingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel(_region, _level);
			break;
		default:
			Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
			break;
		}
	}
	
	public override void OnButtonEntered(Button button)
	{
		
	}
	
	public override void OnButtonExited(Button button)
	{
		
	}
}
