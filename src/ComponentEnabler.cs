using UnityEngine;

public static class ComponentEnabler
{
	/// <summary>
	/// Switches every T on the object itself, not those below it.
	/// </summary>
	public static void SetEnabled<T>(GameObject gameObject, bool isEnabled) where T : Behaviour
	{
		foreach (T component in gameObject.GetComponents<T>()) {
			component.enabled = isEnabled;
		}
	}
	
	public static void SetEnabledRenderer(GameObject gameObject, bool isEnabled)
	{
		foreach (Renderer renderer in gameObject.GetComponents<Renderer>()) {
			renderer.enabled = isEnabled;
		}
	}
}
