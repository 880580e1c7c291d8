using UnityEngine;

/// <summary>
/// Passes the engine's mouse messages to the nearest ButtonHandler on its object or above it. A
/// switched-off button passes nothing.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Button")]
public class Button : MonoBehaviour
{
	// Unity methods
	
	void OnMouseUpAsButton()
	{
		ButtonHandler handler = _GetHandler();
		if (handler != null) {
			handler.OnButtonPressed(this);
		}
	}
	
	void OnMouseEnter()
	{
		ButtonHandler handler = _GetHandler();
		if (handler != null) {
			handler.OnButtonEntered(this);
		}
	}
	
	void OnMouseExit()
	{
		ButtonHandler handler = _GetHandler();
		if (handler != null) {
			handler.OnButtonExited(this);
		}
	}
	
	protected virtual bool IsActive()
	{
		return enabled;
	}
	
	/// <summary>
	/// Null, and nothing told, while the button is not active. With no handler at all, an error is
	/// logged.
	/// </summary>
	ButtonHandler _GetHandler()
	{
		if (!IsActive()) {
			return null;
		}
		for (Transform t = transform; t != null; t = t.parent) {
			ButtonHandler handler = t.GetComponent<ButtonHandler>();
			if (handler != null) {
				return handler;
			}
		}
		Debug.LogError(name + ": no ButtonHandler on the button or above it");
		return null;
	}
}
