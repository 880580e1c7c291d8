using UnityEngine;

/// <summary>
/// A button that can be turned off by the screen that shows it, apart from its behaviour being
/// switched off.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/SpriteButton")]
public class SpriteButton : Button
{
	public bool isEnabled = true;
	
	protected override bool IsActive()
	{
		return isEnabled && base.IsActive();
	}
}
