using UnityEngine;

/// <summary>
/// Points the optional direction sprite and particle along a given vector. Setting transform.up
/// rotates each one so its local up axis matches that vector, and a missing reference is skipped.
/// </summary>
public class LostNode : MonoBehaviour {
    public GameObject Particle;

    public SpriteRenderer DirectionSprite;

    public void AlignDirection(Vector2 direction) {
        if (DirectionSprite != null) {
            DirectionSprite.gameObject.transform.up = direction;
        }

        if (Particle != null) {
            Particle.gameObject.transform.up = direction;
        }
    }
}
