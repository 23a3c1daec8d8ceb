/*
 * On Awake, applies the configured sorting layer name and order to this object's MeshRenderer.
 */
using UnityEngine;

public class TextMeshSortingAdjust : MonoBehaviour {
    public int SortingOrder;
    public string SortingLayerName = "Default";

    void Awake() {
        gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
        gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
    }
}
