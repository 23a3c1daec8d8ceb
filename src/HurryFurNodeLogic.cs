/*
 * Detaches a fur node when a charging shaver hits it or when the node drops to y -40 or below.
 * Shaving cascades through PreviousNode links, and each node reports once to the level's
 * AngerLogic.
 */
using UnityEngine;

public class HurryFurNodeLogic : MonoBehaviour
{
    bool _shaved;
    public FurChildNode FurChildNode;
    public HurryFurNodeLogic PreviousNode;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Shaver")
        {
            // Contact shaves only while the shaver plug is present and charging and the first
            // shaver part is present; otherwise the hit is ignored.
            if (GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug != null
                && GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug.Charging &&
                GameplayManager.Instance.ClipControl._shaverPart1ShaverLogic != null)
            {
                if (GameplayManager.Instance != null && !GameplayManager.Instance.CannotVibrate)
                {
                    GameplayManager.Instance.VibrateSuper();
                }
                ShavedOff();
                Destroy(gameObject);
            }
        }
    }

    void Update()
    {
        // If the node goes below -40, it indicates that it falls off the ground and gets shaved
        if (transform.position.y <= -40f && !_shaved)
        {
            ShavedOff();
        }
    }

    void ShavedOff()
    {
        // The flag stops repeat reports and ends the recursion. Shaving one node also frees every
        // node reachable through PreviousNode, releasing its joints and dropping it under gravity
        // scale 50.
        if (_shaved)
        {
            return;
        }
        _shaved = true;
        if (PreviousNode != null)
        {
            PreviousNode.ShavedOff();
        }
        FurChildNode.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        FurChildNode.Rigidbody2D.gravityScale = 50;
        FurChildNode.FixedJoint2D.enabled = false;
        FurChildNode.DistanceJoint2D.enabled = false;
        GameplayManager.Instance.CurrentGameLevel.gameObject.GetComponent<AngerLogic>().HurryFurNodeGetShaved();
    }
}
