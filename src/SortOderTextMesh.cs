/*
 * Places this object's renderer on the "Default" sorting layer with the order given in SortLayer,
 * once at start. Objects without a Renderer are left unchanged.
 */
using UnityEngine;

public class SortOderTextMesh : MonoBehaviour {

    public int SortLayer;

    private int SortingLayerID;
    void Start() {
        // Looks up the "Default" layer by name to get its sorting layer ID for the renderer.
        SortingLayerID = SortingLayer.GetLayerValueFromName("Default");

        Renderer render = this.gameObject.GetComponent<Renderer>();
        if (render != null) {
            render.sortingOrder = SortLayer;
            render.sortingLayerID = SortingLayerID;
        }
    }
}
