/*
 * Converts a board connection to a serializable form by replacing its node reference with the GUID
 * of the workshop asset holding that node, then rebuilds a live connection from the GUID. The copy
 * constructor and GetConnection move the same four values in opposite directions through
 * WorkshopController.Instance.
 */
using System;
using UnityEngine;

[Serializable]
public class BoardNodeConnectionContainer
{ 
    public BoardNodeTransition transition = default;
    public BoardNodeConnectionDirection connection_type;
    public SerializableGuid nodeGUID;
    public bool disabledOnStart;

    public BoardNodeConnectionContainer() { }
    
    public BoardNodeConnectionContainer(BoardNodeConnection connection)
    {
        this.transition = connection.transition;
        this.connection_type = connection.connection_type;
        // Only the node is translated, by looking up the asset that wraps the node object.
        this.nodeGUID = WorkshopController.Instance.GetAssetWithObject(connection.node).guid;
        this.disabledOnStart = connection.disabledOnStart;
    }

    public BoardNodeConnection GetConnection()
    {
        var asset = WorkshopController.Instance.GetAssetWithGuid(nodeGUID);
        // When the GUID resolves to no asset or to one without a Unity object, the method logs an
        // error and returns null, so callers must handle null.
        if (asset?.unityObject != null)
        {
            var connection = new BoardNodeConnection();
            connection.transition = this.transition;
            connection.connection_type = this.connection_type;
            connection.node = (BoardNode)(object)asset.unityObject;
            connection.disabledOnStart = this.disabledOnStart;
            return connection;
        }

        Debug.LogError("A board space connection was missing its unityObject. It is likely the node was deleted but the connection remained. Returning null.");
        return null;
    }
}
