using UnityEngine;

/// <summary>
/// A box that shows one text in the text mesh on it or below it.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/MessageBox")]
public class MessageBox : MonoBehaviour
{
	private tk2dTextMesh _textMesh;
	
	public string text
	{
		get { return _textMesh.text; }
		set
		{
			_textMesh.text = value;
			_textMesh.Commit();
		}
	}
	
	void Awake()
	{
		_textMesh = GetComponentInChildren<tk2dTextMesh>();
		ReferenceChecker.Check(gameObject, _textMesh);
	}
}
