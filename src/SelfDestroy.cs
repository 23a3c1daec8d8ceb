using UnityEngine;

/// <summary>
/// Destroys its object Delay seconds after Start; a Delay of 0 destroys it at the end of the frame.
/// </summary>
public class SelfDestroy : MonoBehaviour {
    public float Delay;

    // Use this for initialization
    private void Start() {
        Destroy(gameObject, Delay);
    }
}
