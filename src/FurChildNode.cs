/*
 * A Unity component for one segment of a fur strand that is chained to another physics body and
 * reports clip contacts to its FurRootNode. Awake hides the node and disables its collider until
 * OnFurActivatedInLevel turns them on, and SetupCholdNode wires the joints, root and index.
 * Collision callbacks sort touching "Clip" objects into left and right lists by x position, which
 * IsClipTouching and NetClipTouchingForce read. OnBrokenFromRoot detaches the node and flings it
 * along the root's grow direction, and FurSpecialPart marks an inclusive index range that uses its
 * own node prefab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FurChildNode : MonoBehaviour
{
    public List<SpriteRenderer> SpriteRenderers;

    public bool NodeInitialized = false;


    public Rigidbody2D Rigidbody2D;

    public DistanceJoint2D DistanceJoint2D;

    public FixedJoint2D FixedJoint2D;

    private List<ClipHead> _touchingClipHeadsOnTheLeft;

    private List<ClipHead> _touchingClipHeadsOnTheRight;

    public virtual void OnBrokenFromRoot()
    {
        this.Rigidbody2D.isKinematic = false;
        this.Rigidbody2D.gravityScale = 2f;
        this.Collider2D.isTrigger = true;
        // With the fixed joint off and the collider made a trigger, the node falls under gravity
        // and stops colliding with clips.
        this.FixedJoint2D.enabled = false;
        // The launch speed scales the grow direction, so a unit direction (0,1) gives a velocity
        // of (0,30).
        Rigidbody2D.velocity = RootNode.GrowDirection * 30f;
        if (RootNode.OnFurNodeBrokenFromRootCallBack != null)
        {
            RootNode.OnFurNodeBrokenFromRootCallBack.Invoke(RootNode, this, this.FurIndex);
        }
    }

    public FurRootNode RootNode;

    public const float NodeGapDistance = 0.8f;

    public Collider2D Collider2D;

    public virtual bool IsClipTouching
    {
        // Contact on one side only counts as not touching; at least one clip must be on each side,
        // and the node must not be inside a skin area.
        get { return _underSkin == false && _touchingClipHeadsOnTheLeft.Count > 0 && _touchingClipHeadsOnTheRight.Count > 0; }
    }

    public Vector2 ChildNodeVelocity;

    public virtual Vector2 NetClipTouchingForce
    {
        get
        {
            if (!IsClipTouching) return Vector2.zero;
            // The Count guard matters because Aggregate without a seed throws on an empty
            // sequence.
            var forceL = _touchingClipHeadsOnTheLeft.Count > 0 ? _touchingClipHeadsOnTheLeft.Select(c => c.Veloctiy).Aggregate((c, n) => c + n) : Vector2.zero;
            var forceR = _touchingClipHeadsOnTheRight.Count > 0 ? _touchingClipHeadsOnTheRight.Select(c => c.Veloctiy).Aggregate((c, n) => c + n) : Vector2.zero;
            // This returns the average of the two side sums, so a left sum of (2,0) and a right
            // sum of (0,4) give (1,2).
            return 0.5f * (forceL + forceR);
        }
    }

    public int FurIndex;

    public virtual void OnFurActivatedInLevel(int i)
    {
        Collider2D.enabled = true;
        this.SpriteRenderers.ForEach(r => r.enabled = true);
    }

    public void SetupCholdNode(int index, FurRootNode rootNode, Rigidbody2D bodyConnectTo)
    {
        RootNode = rootNode;
        DistanceJoint2D.connectedBody = bodyConnectTo;
        FixedJoint2D.connectedBody = bodyConnectTo;
        DistanceJoint2D.autoConfigureDistance = false;
        // The distance is fixed at the current separation, and autoConfigureDistance is off so the
        // joint keeps that value once enabled.
        DistanceJoint2D.distance = Vector2.Distance(this.transform.position, DistanceJoint2D.connectedBody.transform.position);
        DistanceJoint2D.enabled = false;
        NodeInitialized = true;
        FurIndex = index;
        // The offset is cumulative on the prefab's order, so index 3 draws three orders above the
        // base.
        SpriteRenderers.ForEach(r => r.sortingOrder += index);
    }

    private void Awake()
    {
        Rigidbody2D = GetComponent<Rigidbody2D>();
        DistanceJoint2D = GetComponent<DistanceJoint2D>();
        FixedJoint2D = GetComponent<FixedJoint2D>();
        Collider2D = GetComponent<Collider2D>();
        // The contact lists are created only here, so the collision handlers and IsClipTouching
        // depend on Awake having run.
        _touchingClipHeadsOnTheLeft = new List<ClipHead>();
        _touchingClipHeadsOnTheRight = new List<ClipHead>();
        this.Collider2D.enabled = false;
        if (SpriteRenderers == null || SpriteRenderers.Count == 0)
            SpriteRenderers = this.GetComponentsInChildren<SpriteRenderer>().ToList();
        SpriteRenderers.ForEach(r => r.enabled = false);
    }
    private bool _underSkin;

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Entering a skin area is ignored when there is no current level or its LevelId is 405,
        // but exiting always clears the flag.
        if(col.tag=="SkinArea" && GameplayManager.Instance.CurrentGameLevel!=null &&GameplayManager.Instance.CurrentGameLevel.LevelId != 405)
        {
            _underSkin = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "SkinArea")
        {
            _underSkin = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Clip")
        {
            if (IsObjectOnLeft(coll.transform))
            {
                var clipHead = coll.gameObject.GetComponent<ClipHead>();
                // Removing the clip from the opposite list first keeps each clip in one list as it
                // crosses sides. When the x positions are equal, the left branch wins because it
                // is checked first.
                _touchingClipHeadsOnTheRight.Remove(clipHead);
                if (!_touchingClipHeadsOnTheLeft.Contains(clipHead))
                    _touchingClipHeadsOnTheLeft.Add(clipHead);
            }
            else if (IsObjectOnRight(coll.transform))
            {
                var clipHead = coll.gameObject.GetComponent<ClipHead>();
                _touchingClipHeadsOnTheLeft.Remove(clipHead);
                if (!_touchingClipHeadsOnTheRight.Contains(clipHead))
                    _touchingClipHeadsOnTheRight.Add(clipHead);
            }
            if (RootNode.OnFurNodeTouchedCallBack != null)
            {
                RootNode.OnFurNodeTouchedCallBack.Invoke(RootNode, this, this.FurIndex);
            }
            // ClipHeadEnter is sent only on first contact; the stay handler updates sides and
            // fires its callback without it.
            RootNode.ClipHeadEnter(coll.gameObject);
        }
    }

    private void OnCollisionStay2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Clip")
        {
            if (IsObjectOnLeft(coll.transform))
            {
                var clipHead = coll.gameObject.GetComponent<ClipHead>();
                _touchingClipHeadsOnTheRight.Remove(clipHead);
                if (!_touchingClipHeadsOnTheLeft.Contains(clipHead))
                _touchingClipHeadsOnTheLeft.Add(clipHead);
            }
            else if (IsObjectOnRight(coll.transform))
            {
                var clipHead = coll.gameObject.GetComponent<ClipHead>();
                _touchingClipHeadsOnTheLeft.Remove(clipHead);
                if (!_touchingClipHeadsOnTheRight.Contains(clipHead))
                    _touchingClipHeadsOnTheRight.Add(clipHead);
            }
            if (RootNode.OnFurNodeTouchStayCallBack != null)
            {
                RootNode.OnFurNodeTouchStayCallBack.Invoke(RootNode, this, this.FurIndex);
            }
        }
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Clip")
        {
            // The clip is removed from both lists because its last recorded side is unknown here;
            // removing an absent item does nothing.
            _touchingClipHeadsOnTheLeft.Remove(coll.gameObject.GetComponent<ClipHead>());
            _touchingClipHeadsOnTheRight.Remove(coll.gameObject.GetComponent<ClipHead>());
            if (RootNode.OnFurNodeTouchLeftCallBack != null)
            {
                RootNode.OnFurNodeTouchLeftCallBack.Invoke(RootNode, this, this.FurIndex);
            }
            RootNode.ClipHeadExit(coll.gameObject);
        }
    }

    /// <summary>
    /// Use the node's plane
    /// </summary>
    private bool IsObjectOnLeft(Transform obj)
    {
        return (obj.position.x <= transform.position.x);
    }

    /// <summary>
    /// Use the node's plane
    /// </summary>
    private bool IsObjectOnRight(Transform obj)
    {
        // Because the collision handlers test left first, the equal-x case never reaches this
        // method from them.
        return (obj.position.x >= transform.position.x);
    }
}

/// <summary>
/// A specialized part of fur, right now only used in opera singer level (405), 
/// part of the fur will use a special prefab (the dress, for example)
/// </summary>
[System.Serializable]
public class FurSpecialPart
{
    /// <summary>
    /// Inclusive
    /// </summary>
    public int startIndex;
    /// <summary>
    /// Inclusive
    /// </summary>
    public int endIndexInclusive;

    /// <summary>
    /// This prefab replaces the default node for indices from startIndex through endIndexInclusive.
    /// </summary>
    public FurChildNode NodePrefab;
}
