using UnityEngine;

/// <summary>
/// The dialog shown while the score is shared: an error replaces the box's text.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/FacebookBox")]
[RequireComponent(typeof(MessageBox))]
public class FacebookBox : MonoBehaviour
{
	public string error
	{
		get { return GetComponent<MessageBox>().text; }
		set { GetComponent<MessageBox>().text = value; }
	}
}
