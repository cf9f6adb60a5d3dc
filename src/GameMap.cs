using UnityEngine;

// Controls the generating structures collecting ...
[ExecuteInEditMode]
public class GameMap : MonoBehaviour
{
    // The scriptable object storing details for ...
    public MapDetails m_mapDetails;

    // The minimum and maximum area in scene unit ...
    public Rect mapExtents = new Rect(100.0f, 100.0f, 100.0f, 100.0f);

    // The generated nodes.
    private BoardNode[] nodes;

} // End of GameMap
