using UnityEngine;

// From the Unity docs:
// A class that inherits from this class can only be attached 
// to GameObject if that GameObject also has a sprite component attached
[RequireComponent(typeof(tk2dSprite))]
[AddComponentMenu("TordeRel/Bridge/GUI/Region/Link")]
public class Link : MonoBehaviour 
{
	public string activeSprite;
	public float referenceLength;
	
	public void Enable()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(activeSprite);
	}

    public void SetVertices(Transform start, Transform end)
    {
        Vector3 startPosition = start.position;
        // Both ends get the same shift, so the length of the link is unaffected.
        startPosition.z = startPosition.z - 0.5f; // offset for layers
        Vector3 endPosition = end.transform.position;
        endPosition.z = endPosition.z - 0.5f; // offset for layers

        transform.position = startPosition;

        float distance = Vector3.Distance(start.transform.position, end.transform.position); // true distance between start and end
        Vector3 newScale = Vector3.one;
        // Only x is stretched along the line. For example, with referenceLength 2 and a distance
        // of 4, x becomes 2 * 0.25 * 4 = 2.
        newScale.x = referenceLength * 0.25f * distance;
        
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        sprite.scale = newScale;
        
        // LookAt aims the local z axis at the end. The extra -90 degrees about y then turns local
        // x toward the end, along which the sprite is stretched.
        transform.LookAt(endPosition); // rotate such that object points at end
        transform.rotation = transform.rotation * Quaternion.Euler(0, -90, 0);
    }
}
