/*
 * Builds one Link per predecessor when the object wakes. Each link spans from the predecessor's
 * position to this node, and links keeps the links in the same order as predecessors.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/Region/Linker")]
public class Node : MonoBehaviour 
{
	public Link linkPrefab;
    public Transform[] predecessors;
	
	public string toDoSprite;
	public string toDoSelectedSprite;
	
	public string doneSprite;
	public string doneSelectedSprite;
	
	private Link[] _links;

    public Link[] links
    {
        get { return _links; }
    }
	
	void Awake()
	{
        _links = new Link[predecessors.Length];
		for (int i = 0; i < predecessors.Length; i++) {
        	_links[i] = _LinkNodes(predecessors[i], transform);
		}
	}

    private Link _LinkNodes(Transform a, Transform b)
    {
		// The link is created at the predecessor, parented under this node and named after it, so
		// a predecessor "A" gives "ALink". SetVertices then fixes its final position, length and
		// rotation.
		Link link = Instantiate(linkPrefab, a.position, Quaternion.identity) as Link;
		link.gameObject.layer = LayerMask.NameToLayer("GUI");
		link.transform.parent = transform;
		link.name = a.name + "Link";
		link.SetVertices(a, b);
        return link;
	}
}
