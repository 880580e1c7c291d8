using UnityEngine;

/// <summary>
/// A GUI branch laid out for the screen of its GUI camera.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/ScreenEdgeLayout")]
public class ScreenEdgeLayout : MonoBehaviour
{
	public Camera GUICamera;
}
