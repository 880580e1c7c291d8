using UnityEngine;

/// <summary>
/// Helpers for the GUI widgets of a screen.
/// </summary>
public static class Widget
{
	public enum ComponentMask
	{
		All,
		AllButRendererCamera
	}
	
	/// <summary>
	/// Switches the behaviours and renderers of the transform and all below it. With
	/// AllButRendererCamera, renderers and cameras are left as they are.
	/// </summary>
	public static void SetEnabledBranch(Transform branch, ComponentMask mask, bool isEnabled)
	{
		foreach (Component component in branch.gameObject.GetComponents<Component>()) {
			if (component is Renderer) {
				if (mask == ComponentMask.All) {
					((Renderer)component).enabled = isEnabled;
				}
			} else if (component is Behaviour) {
				if (mask == ComponentMask.All || !(component is Camera)) {
					((Behaviour)component).enabled = isEnabled;
				}
			}
		}
		foreach (Transform child in branch) {
			SetEnabledBranch(child, mask, isEnabled);
		}
	}
	
	public static void SetEnabledBranchAll(Transform branch, bool isEnabled)
	{
		SetEnabledBranch(branch, ComponentMask.All, isEnabled);
	}
	
	/// <summary>
	/// No sprite stretcher exists in this code, so there is no widget to hand the camera to.
	/// </summary>
	public static void InitializeTk2dSpriteStretchers(Camera GUICamera)
	{
	}
	
	/// <summary>
	/// No pointable widget exists in this code: buttons get their clicks from the engine, so there
	/// is no widget to hand the camera to.
	/// </summary>
	public static void InitializePointableWidgets(Camera GUICamera)
	{
	}
	
	public static void InitializeScreenEdgeLayouts(Camera GUICamera)
	{
		foreach (ScreenEdgeLayout layout in Object.FindObjectsOfType<ScreenEdgeLayout>()) {
			layout.GUICamera = GUICamera;
		}
	}
}
