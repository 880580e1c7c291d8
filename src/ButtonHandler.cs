using UnityEngine;

/// <summary>
/// Told by the buttons on its object or below it when they are pressed, entered or left.
/// </summary>
public abstract class ButtonHandler : MonoBehaviour
{
	public abstract void OnButtonPressed(Button button);
	
	public abstract void OnButtonEntered(Button button);
	
	public abstract void OnButtonExited(Button button);
}
