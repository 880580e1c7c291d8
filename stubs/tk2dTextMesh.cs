// Stand-in for the 2D Toolkit's text mesh (tk2dTextMesh), which can't be had: keeps what it is given.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public int maxChars = 16;
	public Color color = Color.white;

	/// <summary>Stand-in only: the text as the last Commit built it (cut to maxChars), what the renderer shows.</summary>
	public string committedText = "";
	/// <summary>Stand-in only: the colour of the last Commit.</summary>
	public Color committedColor = Color.white;

	public void Commit()
	{
		string t = text ?? "";
		committedText = t.Length > maxChars ? t.Substring(0, maxChars) : t;
		committedColor = color;
	}
}
