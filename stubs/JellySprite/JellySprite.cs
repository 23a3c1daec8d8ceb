// Stand-in for JellySprite: the soft-body sprite, reduced to its positioning flag and the list of
// physics points that make up the body.
using System.Collections.Generic;
using UnityEngine;

public class JellySprite : MonoBehaviour
{
    // One physics point of the body; serializable, so a copied skin keeps its points.
    [System.Serializable]
    public class ReferencePoint
    {
        public Rigidbody2D Body2D;

        public ReferencePoint() { }

        public ReferencePoint(Rigidbody2D body)
        {
            Body2D = body;
        }
    }

    public bool m_ManualPositioning;
    public List<ReferencePoint> ReferencePoints = new List<ReferencePoint>();
}
