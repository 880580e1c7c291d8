using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the root of a level's GUI: the foldout panels, the level's state and its tutorial.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Ingame")]
public class Ingame : MonoBehaviour
{
	public enum State
	{
		Starting,
		Tutorial,
		Edit
	}
	
	public GameObject[] foldouts = {};
	public List<TutorialButtonHandler.TutorialElement> tutorialElements = new List<TutorialButtonHandler.TutorialElement>();
	public TutorialButtonHandler tutorialButtonHandler;
	public Camera GUICamera;
	private State _state = State.Starting;
	
	public State state
	{
		get { return _state; }
	}
	
	// Unity methods
	
	/// <summary>
	/// The tutorial starts in the first Update, not in Start, because TutorialButtonHandler finds
	/// this component in its own Start, which may run after this one's. A level without a tutorial
	/// goes straight to edit state.
	/// </summary>
	void Update()
	{
		if (_state != State.Starting) {
			return;
		}
		if (tutorialElements.Count > 0) {
			_state = State.Tutorial;
			tutorialButtonHandler.ShowTutorial(tutorialElements, GUICamera);
		} else {
			SetEditState();
		}
	}
	
	public void ShowFoldouts()
	{
		_SetFoldoutsActive(true);
	}
	
	public void HideFoldouts()
	{
		_SetFoldoutsActive(false);
	}
	
	public void SetEditState()
	{
		_state = State.Edit;
	}
	
	void _SetFoldoutsActive(bool isActive)
	{
		foreach (GameObject foldout in foldouts) {
			foldout.SetActive(isActive);
		}
	}
}
