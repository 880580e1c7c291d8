/*
 * Runs a tutorial as a queue of inspector-configured elements. ShowTutorial shows the first
 * element's localized text in a message box, spawns glow objects at the elements to highlight and
 * may show or hide foldouts. It keeps the remaining elements for later. Each OK press destroys the
 * box and shows the next element. After the last element, OK clears the glows and returns Ingame
 * to its edit state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Handles a generic tutorial which consists of
/// message boxes and a little "Highlighting" of
/// some elements by means of animation
/// It can be configured by means of the inspector,
/// i.e. this class should not be overwritten in
/// order to configure a specific tutorial.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/TutorialButtonHandler")]
public class TutorialButtonHandler : ButtonHandler
{
	[Serializable]
	public class TutorialElement
	{
		public enum FoldoutAction
		{
			None,
			Show,
			Hide
		}
		
		public string text;
		public Transform[] elementsToHighlight;
		public Transform[] highlightPrefabs;
		public FoldoutAction foldoutAction = FoldoutAction.None;
	}
	
	private Ingame ingame;
	public GameObject messageBoxPrefab = default;
	private GameObject _messageBox;
	private List<TutorialButtonHandler.TutorialElement> _followUpTutorialElements;
	private List<Transform> tutorialGlows = new List<Transform>();
	private Camera _GUICamera;

	void Awake()
	{
		_followUpTutorialElements = null;
	}
	
	void Start()
	{
		// Both the foldout step in ShowTutorial and the OK handler use this Ingame found on the
		// root object.
		ingame = transform.root.GetComponent<Ingame>();
	}
	
	public void ShowTutorial(List<TutorialElement> tutorialElements, Camera GUICamera)
	{
		// Glows from the previous element are removed before the new ones are spawned.
		_ClearOldGlowObjects();
		_GUICamera = GUICamera;
		
		// The list needs at least one element. The first one is taken out of the caller's own
		// list, which shrinks with each step.
		TutorialElement tutorialElement = tutorialElements[0];
		tutorialElements.RemoveAt(0);
		// This stores the same list reference, not a copy, so each OK consumes one more element.
		_followUpTutorialElements = tutorialElements; // remaining tutorial elements are used after this one
		
		_messageBox = (GameObject)Instantiate(messageBoxPrefab, transform.position, Quaternion.identity);
		_messageBox.transform.parent = transform;
		_messageBox.GetComponent<MessageBox>().text = SingletonMonoBehaviour<Localizer>.Instance.Text(tutorialElement.text);

		Widget.InitializePointableWidgets(_GUICamera);
		
		// Highlight
		if (tutorialElement.elementsToHighlight.Length != tutorialElement.highlightPrefabs.Length) {
			Debug.LogError("Length of elements to highlight and highlight prefabs does not match!");
		}
		// Elements and prefabs are paired by index; entries beyond the shorter array are ignored.
		for (int i = 0; i < Mathf.Min(tutorialElement.elementsToHighlight.Length, tutorialElement.highlightPrefabs.Length); i++) {
			Transform elementToHighlight = tutorialElement.elementsToHighlight[i];
			Transform highlightPrefab = tutorialElement.highlightPrefabs[i];
			Transform highlightObject = (Transform)Instantiate(highlightPrefab, elementToHighlight.position, Quaternion.identity);
			Vector3 p = highlightObject.position;
			// Every glow gets the same fixed depth, whatever the highlighted element's z is.
			p.z = 3.0f;
			highlightObject.position = p;
			tutorialGlows.Add(highlightObject);

            // When the glow root has no animation, its first child must carry one.
            if (highlightObject.animation != null) {
			    highlightObject.animation.Play();
            } else {
                highlightObject.transform.GetChild(0).animation.Play();
            }
		}
		
		// Foldout
		switch (tutorialElement.foldoutAction) {
		case TutorialElement.FoldoutAction.Show:
			ingame.ShowFoldouts();
			break;
		case TutorialElement.FoldoutAction.Hide:
			ingame.HideFoldouts();
			break;
		default:
			break;
		}
	}
	
	private void _ClearOldGlowObjects()
	{
		foreach (Transform tutorialGlow in tutorialGlows) {
			Destroy(tutorialGlow.gameObject);
		}
		tutorialGlows.Clear();
	}

	public override void OnButtonPressed(Button button)
	{
		switch (button.name) {
		case "OKButton":
			Destroy(_messageBox);
			_messageBox = null;
			
			// A null or empty follow-up list ends the tutorial.
			if (_followUpTutorialElements != null && _followUpTutorialElements.Count > 0) {
				ShowTutorial(_followUpTutorialElements, _GUICamera);
			} else {
				_ClearOldGlowObjects();
				ingame.SetEditState();
			}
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
