/*
 * On Awake, creates one Link for each predecessor, stretched from that predecessor to this node
 * and parented under it on the GUI layer. The links property returns them in the same order as
 * predecessors.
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

    Link[] _links;
    public Link[] links
    {
        get
        {
            return _links;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // An empty predecessors array gives an empty links array.
        _links = new Link[predecessors.Length];
        for (int i = 0; i < predecessors.Length; i++)
        {
            _links[i] = _LinkNodes(predecessors[i], transform);
        }
    }

    Link _LinkNodes(Transform a, Transform b)
    {
        // The link starts at the predecessor's position; SetVertices then repositions, scales and
        // rotates it toward this node.
        var link = Instantiate(linkPrefab, a.position, Quaternion.identity);
        link.gameObject.layer = LayerMask.NameToLayer("GUI");
        link.transform.parent = transform;
        link.name = a.name + "Link";

        link.SetVertices(a, b);

        return link;
    }
}
