/*
 * Prepares a jelly-body sprite at Start. It turns manual positioning on, registers itself as the
 * current level's Skin when a level exists, and tints its material and child sprites light grey.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class Skin : MonoBehaviour {
    public JellySprite JellySprite;

    private void Start() {
        JellySprite = GetComponent<JellySprite>();
        JellySprite.m_ManualPositioning = true;
        if (GameplayManager.Instance != null && GameplayManager.Instance.CurrentGameLevel != null) {
            GameplayManager.Instance.CurrentGameLevel.Skin = this;
        }

        JellySprite.GetComponent<Renderer>().sharedMaterial.color =
            new Color32(240, 240, 240, 255);
        GetComponentsInChildren<SpriteRenderer>().ToList()
            .ForEach(r => { r.color = new Color32(240, 240, 240, 255); });
    }

    public void AddForceToSkin(Vector2 position, Vector2 force) {
        var min = float.MaxValue;
        var index = 0;
        // Pushes the non-kinematic reference point nearest to position. If every point is
        // kinematic, index stays 0 and point 0 gets the force.
        for (var i = 0; i < JellySprite.ReferencePoints.Count; i++) {
            if (JellySprite.ReferencePoints[i].Body2D.isKinematic) continue;
            var d = Vector2.Distance(JellySprite.ReferencePoints[i].Body2D.transform.position,
                position);
            if (d < min) {
                index = i;
                min = d;
            }
        }

        JellySprite.ReferencePoints[index].Body2D.AddForce(force);
    }
}
