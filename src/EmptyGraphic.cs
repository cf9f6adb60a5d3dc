/*
 * Draws an invisible UI graphic by emitting an empty mesh.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyGraphic : Graphic {

    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
    }
}
