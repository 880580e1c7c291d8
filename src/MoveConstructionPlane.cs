using UnityEngine;

/// <summary>
/// Script to move the construction plane in the background of the main menu a bit deeper
/// </summary>
public class MoveConstructionPlane : MonoBehaviour {
	
	float ZAmount = -0.35f;
	
	// Use this for initialization
	void Start () {
		// Translate works in local space, so this moves along local Y once at start.
		transform.Translate(new Vector3(0,ZAmount,0));
	}
	
	// Update is called once per frame
	void Update () {
	}
}
