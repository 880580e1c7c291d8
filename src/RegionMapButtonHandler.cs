using UnityEngine;
using System;

/// <summary>
/// Handles the level buttons of the region map. Each level node is its level's button, named
/// "Level<n>Button", and shows the level as done or to do; the links that leave a passed level
/// are enabled.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Region/RegionMapButtonHandler")]
public class RegionMapButtonHandler : ButtonHandler
{
	public int level;
	
	// Unity methods
	
	void Start()
	{
		// The region map is in place below this object once every Awake has run.
		_ShowLevels();
	}
	
	void _ShowLevels()
	{
		PlayerProfile profile = SingletonMonoBehaviour<PlayerProfile>.Instance;
		int region = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
		foreach (Node node in GetComponentsInChildren<Node>()) {
			int nodeLevel = _GetLevel(node.name);
			string spriteName;
			if (profile.IsAccomplished(region, nodeLevel)) {
				spriteName = nodeLevel == level ? node.doneSelectedSprite : node.doneSprite;
			} else {
				spriteName = nodeLevel == level ? node.toDoSelectedSprite : node.toDoSprite;
			}
			tk2dSprite sprite = node.GetComponent<tk2dSprite>();
			sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
			
			// links[i] runs from predecessors[i] to this node.
			for (int i = 0; i < node.predecessors.Length; i++) {
				if (profile.IsAccomplished(region, _GetLevel(node.predecessors[i].name))) {
					node.links[i].Enable();
				}
			}
		}
	}
	
	/// <summary>
	/// The level of a "Level<n>Button" name, or -1 for any other name.
	/// </summary>
	int _GetLevel(string buttonName)
	{
		if (buttonName.EndsWith("Button")) {
			String prefix = buttonName.Substring(0, buttonName.Length - "Button".Length);
			if (prefix.StartsWith(LevelLoader.LEVEL_PREFIX)) {
				return Identifier.ExtractNumberFromIdentifier(prefix);
			}
		}
		return -1;
	}
	
	// ButtonHandler implementation
	
	public override void OnButtonPressed(Button button)
	{
		int pressedLevel = _GetLevel(button.name);
		if (pressedLevel < 0) {
			Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
			return;
		}
		level = pressedLevel;
		_ShowLevels();
		transform.parent.GetComponent<RegionGUI>().SetLoadState();
	}
	
	public override void OnButtonEntered(Button button)
	{
		
	}
	
	public override void OnButtonExited(Button button)
	{
		
	}
}
