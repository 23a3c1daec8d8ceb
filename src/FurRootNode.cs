/*
 * Builds and drives a chain of fur nodes that grows from a root point. InitializeFur spawns the
 * child nodes along GrowDirection and links each one to the body before it. Update then activates
 * the fur once the fur and the current level are both initialized. Each physics step, FixedUpdate
 * zeroes velocities and shifts the root and every child together: outward by the strongest clip
 * force aligned with GrowDirection, or back toward RootedPosition when no child is touched. Clip
 * heads are reference-counted in ClipHeads so that enter and exit events fire once per head.
 * Leaving a "SkinArea" trigger breaks the fur from its root and notifies the level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;


public class FurRootNode : MonoBehaviour
{
    [SerializeField] public Color ColorParam1;
    
    [SerializeField] public float FloatParam1;
    [SerializeField] public GameObject GameObjectParam1;

    [SerializeField] public AudioClip OverrideBreakRootAudioClip;
    [SerializeField] public AudioClip OverridePullingAudioClip;

    [SerializeField] public GameObject OverrideFurBreakFromRootEffect;
    
    /// <summary>
    /// Each UnityEvent signature gets its own concrete serializable subclass so Unity can serialize
    /// the callback fields below and show them in the inspector.
    /// </summary>
    [System.Serializable] public class OnClipHeadEnterFurEvent : UnityEvent<FurRootNode, GameObject> { };
    [System.Serializable] public class OnClipHeadExitFurEvent : UnityEvent<FurRootNode, GameObject> { };
    [System.Serializable] public class OnClipHeadStayFurEvent : UnityEvent<FurRootNode, GameObject> { };
    [System.Serializable] public class OnBrokenFromRootEvent : UnityEvent<FurRootNode> { };
    [System.Serializable] public class OnFurActivated : UnityEvent<FurRootNode> { };
    [System.Serializable] public class OnChildNodeSpawnedEvent : UnityEvent<FurRootNode, FurChildNode, int> { };
    [System.Serializable] public class OnFurNodeTouchEnter : UnityEvent<FurRootNode, FurChildNode, int> { };
    [System.Serializable] public class OnFurNodeTouchStay : UnityEvent<FurRootNode, FurChildNode, int> { };
    [System.Serializable] public class OnFurNodeTouchLeft : UnityEvent<FurRootNode, FurChildNode, int> { };
    [System.Serializable] public class OnFurNodeBrokenFromRoot : UnityEvent<FurRootNode, FurChildNode, int> { };
    [System.Serializable] public class OnFurUpdated : UnityEvent<FurRootNode> { }
    [System.Serializable] public class OnFurFixedUpdated: UnityEvent<FurRootNode> { }
    [System.Serializable] public class OnFurBeingPulled: UnityEvent<FurRootNode, Vector2> { }

    public OnBrokenFromRootEvent OnBrokenFromRootCallBack;
    public OnChildNodeSpawnedEvent OnChildNodeSpawnedCallBack;
    public OnFurActivated OnFurActivatedCallBack;
    public OnFurNodeTouchEnter OnFurNodeTouchedCallBack;
    public OnFurNodeTouchStay OnFurNodeTouchStayCallBack;
    public OnFurNodeTouchLeft OnFurNodeTouchLeftCallBack;
    public OnFurNodeBrokenFromRoot OnFurNodeBrokenFromRootCallBack;
    public OnClipHeadEnterFurEvent OnClipHeadEnterFurEventCallBack;
    public OnClipHeadExitFurEvent OnClipHeadExitFurEventCallBack;
    public OnClipHeadStayFurEvent OnClipHeadStayFurEventCallBack;
    public OnFurUpdated OnFurUpdatedCallBack;
    public OnFurUpdated OnFurFixedUpdatedCallBack;
    public OnFurBeingPulled OnFurBeingPulledCallBack;
    
    /// <summary>
    /// When true, AttemptMoveFur returns before reading any clip force, so clips never drag this
    /// fur outward.
    /// </summary>
    public bool ActAsPrefab = false;
    /// <summary>
    /// When true, FixedUpdate skips zeroing the root and child velocities at the start of each
    /// step.
    /// </summary>
    public bool DoNotDecelerate;

    public Skin SkinAttached;

    /// <summary>
    /// For each node index, the first part whose inclusive range startIndex..endIndexInclusive
    /// contains it replaces the default prefab, so overlapping ranges resolve to the earlier list
    /// entry.
    /// </summary>
    public List<FurSpecialPart> FurSpecialPart;

    public FurChildNode FurFirstNodePrefab;
    public FurChildNode FurMiddleNodePrefab;
    public FurChildNode FurLastNodePrefab;
    
    public float FurLength;
    public Vector2 GrowDirection;
    /// <summary>
    /// InitializeFur halves this before using it, so the default of 3 scales nodes and spacing by
    /// 1.5.
    /// </summary>
    public float NodeScale = 3f;
    public Rigidbody2D RigidBody2D;

    /// <summary>
    /// Both accessors index ChildrenNodes directly and throw if the list is empty.
    /// </summary>
    public FurChildNode LastNode => ChildrenNodes[ChildrenNodes.Count - 1];
    public FurChildNode FirstNode => ChildrenNodes[0];
    
    public List<FurChildNode> ChildrenNodes;

    public float PullBackForce;

    public float ClipPullForceMulipler;

    /// <summary>
    /// Captured at the end of InitializeFur; pull-back, the sideways nudge and skin forces are all
    /// measured from this point.
    /// </summary>
    public Vector3 RootedPosition;

    public bool CannotBePulled = false;
    public bool CanTouchAfterBreak;

    /// <summary>
    /// Set only by BreakFromRoot; once true, clip events, pulling and skin reaction all stop.
    /// </summary>
    public bool BrokenFromRoot;

    public bool ActivateOnInitialized;
    /// <summary>
    /// Set only by Activate; Update and FixedUpdate do nothing beyond activation polling until it
    /// is true.
    /// </summary>
    private bool _isActiveInLevel;

    /// <summary>
    /// Set by Deactivate; Activate does not clear it, so a deactivated fur stays inert in
    /// FixedUpdate and the clip handlers.
    /// </summary>
    private bool _deactivated;

    /// <summary>
    /// Stores the flag that AttemptMoveFur, AttemptPullMoveFur and ReactToSkin check; in both
    /// branches each child ends up frozen on Y and rotation.
    /// </summary>
    public void ChangeCannotBePulled(bool value)
    {
        CannotBePulled = value;
        if (value)
        {
            ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
        }
        else
        {
            ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
        }
    }
    /// <summary>
    /// Freezes the root on X and rotation so that only its Y position can change in the physics
    /// simulation.
    /// </summary>
    void Start()
    {
        ClipHeads = new Dictionary<GameObject, int>();
        RigidBody2D = GetComponent<Rigidbody2D>();
        RigidBody2D.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;  
    }

    /// <summary>
    /// Counts enter calls per clip head that have not yet been matched by exits; a head is present
    /// only while its count is at least 1.
    /// </summary>
    public Dictionary<GameObject, int> ClipHeads;

    /// <summary>
    /// Only the first enter of a head adds it with count 1 and fires the enter event; repeat enters
    /// just increment. For example, two enters followed by one exit leave a count of 1 and fire no
    /// exit event.
    /// </summary>
    public void ClipHeadEnter(GameObject clipHead)
    {
        if(_deactivated || GameplayManager.Instance.CurrentGameLevel.LevelFinished || BrokenFromRoot) return;
        
        if (ClipHeads.ContainsKey(clipHead))
        {
            ClipHeads[clipHead] = ClipHeads[clipHead] + 1;
        }
        else
        {
            ClipHeads.Add(clipHead, 1);
            if (OnClipHeadEnterFurEventCallBack != null)
            {
                OnClipHeadEnterFurEventCallBack.Invoke(this, clipHead);
            }
        }
    }

    public void ClipHeadExit(GameObject clipHead)
    {
        // Exits for heads that are not tracked are ignored, so a count never drops below zero.
        if(_deactivated || !ClipHeads.ContainsKey(clipHead) || GameplayManager.Instance.CurrentGameLevel.LevelFinished || BrokenFromRoot) return;
        ClipHeads[clipHead] = ClipHeads[clipHead] - 1;
        
        // The head is removed and the exit event fires only when its last outstanding enter has
        // been matched.
        if(ClipHeads[clipHead] == 0)
        {
            ClipHeads.Remove(clipHead);
            if (OnClipHeadExitFurEventCallBack != null)
            {
                OnClipHeadExitFurEventCallBack.Invoke(this, clipHead);
            }
        }
    }

    public bool Deactivated => _deactivated;
    /// <summary>
    /// Clearing ClipHeads also stops the per-frame stay events. When setInactive is true, the
    /// children are hidden but the root object is left active.
    /// </summary>
    public void Deactivate(bool setInactive = true)
    {
        _deactivated = true;
        ClipHeads = new Dictionary<GameObject, int>();
        if (setInactive)
        {
            foreach (var childrenNode in ChildrenNodes)
            {
                childrenNode.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Resets clip tracking and marks the fur active. Update calls it when ActivateOnInitialized is
    /// set; otherwise another caller must.
    /// </summary>
    public void Activate()
    {
        ClipHeads = new Dictionary<GameObject, int>();
        _isActiveInLevel = true;
    }

    /// <summary>
    /// All returns true for an empty list, so a fur with no children counts as initialized once the
    /// root is.
    /// </summary>
    bool _isAllChildNodesInitialized => ChildrenNodes.All(n => n.NodeInitialized);

    public bool IsFurInitialized => _isRootNodeInitialized && _isAllChildNodesInitialized;

    private void OnTriggerExit2D(Collider2D col)
    {
        // Unlike the other handlers, this guard also returns when no level is loaded.
        if(_deactivated || BrokenFromRoot || GameplayManager.Instance.CurrentGameLevel == null || GameplayManager.Instance.CurrentGameLevel.LevelFinished) return;
        if (col.tag == "SkinArea")
        {
            BreakFromRoot();
        }
    }

    /// <summary>
    /// Casting to Vector2 ignores z, so only the planar offset from the root point counts.
    /// </summary>
    public float DistanceToRootedPosition => Vector2.Distance(transform.position, RootedPosition);

    /// <summary>
    /// Runs after every child has been notified. It makes the root body dynamic with gravity scale
    /// 2 so that it falls.
    /// </summary>
    protected virtual void OnBrokenFromRoot()
    {
        RigidBody2D.isKinematic = false;
        RigidBody2D.gravityScale = 2f;
    }
    private float _currentClipForce;

    public virtual int CurrentTouchedNodeCount => ChildrenNodes.Count(n => n.IsClipTouching);

    public virtual bool TouchingByClip => ChildrenNodes.Where(c => c.IsClipTouching).Count() > 0;

    /// <summary>
    /// Returns a single child's force rather than a sum. Among the children whose
    /// NetClipTouchingForce lies within 25 degrees of GrowDirection, it picks the largest
    /// projection onto GrowDirection. For example, with GrowDirection (1,0) and forces (10,0) and
    /// (0,10), the angles are 0 and 90, so the result is (10,0).
    /// </summary>
    public virtual Vector2 CurrentTouchNetForce
    {
        get
        {
            if (ChildrenNodes.Count <= 0)
            {
                return Vector2.zero;
            }
            Vector3 strongestProjectedForce = Vector3.zero;

            for (int i = 0; i < ChildrenNodes.Count; i++)
            {
                var angle = Vector2.Angle(ChildrenNodes[i].NetClipTouchingForce.normalized, GrowDirection.normalized);
                if (angle < 25)
                {
                    
                    if (strongestProjectedForce.sqrMagnitude < Vector3.Project(ChildrenNodes[i].NetClipTouchingForce, GrowDirection).sqrMagnitude)
                    {
                        strongestProjectedForce = Vector3.Project(ChildrenNodes[i].NetClipTouchingForce, GrowDirection);
                    }
                }
            }

            return strongestProjectedForce;
            
        }
    }

    /// <summary>
    /// Eases the fur back toward RootedPosition when no child is touched. It only acts when the
    /// offset from the root points exactly along GrowDirection and is at least 0.1 units long.
    /// </summary>
    public virtual void AttemptPullMoveFur()
    {
        if(_deactivated || GameplayManager.Instance.CurrentGameLevel.LevelFinished || CannotBePulled) return;
        var directionFromRooted = (Vector2) transform.position - (Vector2) RootedPosition;
        if (BrokenFromRoot || TouchingByClip || DistanceToRootedPosition < 0.1f || Vector2.Angle(directionFromRooted.normalized, GrowDirection) != 0) return;
        var pullBackForward = GrowDirection.normalized * -PullBackForce;

        // Constraints are loosened to rotation only while the positions are written, then restored
        // to the Y and rotation freeze.
        ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation);
        
        // With PullBackForce 10 and a fixed step of 0.02, each step moves the fur 10 × 0.73 × 0.02
        // = 0.146 units back.
        pullBackForward *= 0.73f;
        RigidBody2D.position = (Vector2) transform.position + pullBackForward * Time.fixedDeltaTime;
        foreach (var childrenNode in ChildrenNodes)
        {
            childrenNode.Rigidbody2D.position =(Vector2) childrenNode.transform.position + pullBackForward * Time.fixedDeltaTime;    
        }
        
        ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
    }

    /// <summary>
    /// Repeat calls return early. Bodies are unfrozen first, then feedback plays, then the flag is
    /// set, then children and subclasses are notified, and finally the level is told and checks for
    /// completion.
    /// </summary>
    public void BreakFromRoot()
    {
        if(BrokenFromRoot) return;
        RigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation);
        if (GameplayManager.Instance.CurrentGameLevel.LevelId != 202)
        {
            GameplayManager.Instance.VibrateBreakHairRoot();
        }
        if (OverrideBreakRootAudioClip != null)
        {
            AudioManager.Instance.PlaySoundEffect(OverrideBreakRootAudioClip, 1f);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect(AudioManager.Instance.GenericBreakRootAudioClip, 0.3f);  
        }
       

        if (OverrideFurBreakFromRootEffect != null)
        {
            Instantiate(OverrideFurBreakFromRootEffect, transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(GameplayManager.Instance.CurrentGameLevel.FurBreakFromRootEffect, transform.position,
                Quaternion.identity);    
        }
        
        
        // Set before the child notifications, so each child's OnBrokenFromRoot and the callbacks
        // already see the fur as broken.
        BrokenFromRoot = true;
        foreach (var childrenNode in ChildrenNodes)
        {
            childrenNode.OnBrokenFromRoot();
        }
        OnBrokenFromRoot();
        if(OnBrokenFromRootCallBack!= null)
        {
            OnBrokenFromRootCallBack.Invoke(this);
        }
        GameplayManager.Instance.CurrentGameLevel.TriggerOnFurBreakFromRoot(this);
        GameplayManager.Instance.CurrentGameLevel.CheckLevelFinished();
    }

    /// <summary>
    /// Moves the whole chain outward along GrowDirection by the damped clip force. It also stores
    /// that force for ReactToSkin, which runs later in the same FixedUpdate.
    /// </summary>
    public virtual void AttemptMoveFur()
    {
        if(BrokenFromRoot || CannotBePulled) return;

        if(ActAsPrefab) return;
        
        var pullForceMag = CurrentTouchNetForce.magnitude;
        if(pullForceMag <= 0) return;

        // Strong pulls are scaled by 1 minus an eased value of where the force sits between 40 and
        // 170. The result stays within [20, original] when the force exceeds 20, and within [0,
        // original] otherwise. For example, a force of 15 keeps bounds 0 to 15, and a force of 300
        // clamps t to 1 and stays within 20 to 300.
        pullForceMag = Mathf.Clamp(pullForceMag * (1f - EasingFunction.EaseInCubic(0,1,Mathf.Clamp((pullForceMag - 40f) / 130f, 0,1))), 
            pullForceMag > 20 ? 20 : 0, pullForceMag);
        // Both arguments of Max are the multiplier unless it is zero, so the factor is
        // ClipPullForceMulipler, or 1 when it is 0.
        pullForceMag *= Mathf.Max(ClipPullForceMulipler != 0 ? ClipPullForceMulipler : 1f, ClipPullForceMulipler);

        if (GameplayManager.Instance.CurrentGameLevel.LevelId != 102)
        {
            GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();
        }

        // The pulling sound is started only when it is not already playing and the damped force
        // exceeds 5, so it is never restarted mid-clip.
        if (!AudioManager.Instance.HairPullingAudioSource.isPlaying && pullForceMag > 5)
        {
            if (OverridePullingAudioClip != null)
            {
                AudioManager.Instance.HairPullingAudioSource.clip = OverridePullingAudioClip;
                AudioManager.Instance.HairPullingAudioSource.Play();    
            }  
            else
            {
                AudioManager.Instance.HairPullingAudioSource.clip = AudioManager.Instance.GenericPullingAudioClip;
                AudioManager.Instance.HairPullingAudioSource.Play();
            }
        }
        
        _currentClipForce = pullForceMag;
        
        ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation);
        // GrowDirection is not normalized here, unlike in pull-back, so its length scales the
        // step.
        RigidBody2D.position = (Vector2) transform.position + GrowDirection * pullForceMag * Time.fixedDeltaTime;
        foreach (var childrenNode in ChildrenNodes)
        {
            childrenNode.Rigidbody2D.position =(Vector2) childrenNode.transform.position + GrowDirection * pullForceMag * Time.fixedDeltaTime;    
        }
        ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
        
       
        if (OnFurBeingPulledCallBack != null)
        {
            // Reports the root velocity, which FixedUpdate has already zeroed this step unless
            // DoNotDecelerate is set.
            OnFurBeingPulledCallBack.Invoke(this, RigidBody2D.velocity);
        }

       
        
    }

   

    /// <summary>
    /// Order per step: zero velocities, reset the stored clip force, pull outward, pull back, push
    /// the skin, fire the callback, then nudge stray children sideways. Pull-back only runs when no
    /// child is touched.
    /// </summary>
    void FixedUpdate()
    {
        if(_deactivated) return;
        if(!IsFurInitialized || !_isActiveInLevel) return;

        if (!BrokenFromRoot && !DoNotDecelerate)
        {
            if (RigidBody2D != null)
            {
                RigidBody2D.velocity = Vector2.zero;
            }

            foreach (var childrenNode in ChildrenNodes)
            {
                if (childrenNode != null)
                {
                    childrenNode.Rigidbody2D.velocity = Vector2.zero;
                }
            }
        }
        // Reset so that ReactToSkin sees 0 unless AttemptMoveFur records a force in this same
        // step.
        _currentClipForce = 0;
        AttemptMoveFur();
        AttemptPullMoveFur();
        ReactToSkin();
        if (IsFurInitialized && _isActiveInLevel)
        {
            if (OnFurFixedUpdatedCallBack != null) OnFurFixedUpdatedCallBack.Invoke(this);
        }

       
        // Untouched children more than 5 units from the root on x gain a velocity of 10 back
        // toward it. Because velocities are zeroed at the start of the next step, this nudge lasts
        // a single step unless DoNotDecelerate is set.
        if(!BrokenFromRoot && !CannotBePulled && CurrentTouchedNodeCount <= 0 && GameplayManager.Instance.CurrentGameLevel.LevelId != 404)
        {
            foreach (var childrenNode in ChildrenNodes)
            {
                if (childrenNode != null)
                {
                    if (childrenNode.transform.position.x - RootedPosition.x > 5f)
                    {
                        childrenNode.Rigidbody2D.velocity += new Vector2(-10,0);
                    }
                    else if (childrenNode.transform.position.x - RootedPosition.x < -5f)
                    {
                        childrenNode.Rigidbody2D.velocity += new Vector2(10,0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only forces of at least 50 reach the skin. They are applied at RootedPosition and scaled by
    /// 250, so a force of 60 pushes with GrowDirection × 15000.
    /// </summary>
    public virtual void ReactToSkin()
    {
        if(BrokenFromRoot || CannotBePulled) return;
        if(_currentClipForce < 50) return;
      
        SkinAttached.AddForceToSkin(RootedPosition, GrowDirection * _currentClipForce * 250);
    }

    /// <summary>
    /// Each call halves NodeScale and doubles FurLength again, so it is meant to run once. With
    /// NodeScale 3 and FurLength 5, this gives 1.5 and 10, and builds nodes 0 to 9 spaced 1.6 × 1.5
    /// = 2.4 apart.
    /// </summary>
    public void InitializeFur()
    {
        NodeScale /= 2f;
        FurLength *= 2f;
        transform.localScale *= NodeScale;
        RigidBody2D = GetComponent<Rigidbody2D>();
        ChildrenNodes = new List<FurChildNode>();
        FurChildNode lastNode = null;
        // The loop runs while i is below the float FurLength. If the doubled length is not whole,
        // no index equals FurLength - 1, and every node after the first uses the middle prefab;
        // for example, 4.5 yields indices 0 to 4.
        for (int i = 0; i < FurLength; i++)
        {
            if (i == 0)
            {
                FurSpecialPart specialPart = null;
                if (FurSpecialPart != null)
                {
                    specialPart = FurSpecialPart.FirstOrDefault(p => (i >= p.startIndex && i <= p.endIndexInclusive));
                }

                FurChildNode firstNode;
                if (specialPart != null)
                {
                    firstNode = Instantiate(specialPart.NodePrefab);
                }
                else
                {
                    firstNode = Instantiate(FurFirstNodePrefab);
                }
                // Nodes are parented to the level rather than the root, so moving the root does
                // not carry them; AttemptMoveFur shifts each one explicitly.
                firstNode.transform.parent = GameplayManager.Instance.CurrentGameLevel.transform;
                firstNode.transform.position = transform.position;
                firstNode.transform.localScale*=NodeScale;
                lastNode = firstNode;
                // The first node links to the root body, and each later node links to the previous
                // node's body, forming a chain.
                firstNode.SetupCholdNode(0, this, RigidBody2D);
                if (OnChildNodeSpawnedCallBack != null)
                {
                    OnChildNodeSpawnedCallBack.Invoke(this, firstNode, i);
                }
                ChildrenNodes.Add(firstNode);
            }
            else if (i == FurLength - 1)
            {
                FurSpecialPart specialPart = null;
                if (FurSpecialPart != null)
                {
                    specialPart = FurSpecialPart.FirstOrDefault(p => (i >= p.startIndex && i <= p.endIndexInclusive));
                }

                FurChildNode lastFurNode;
                if (specialPart != null)
                {
                    lastFurNode = Instantiate(specialPart.NodePrefab);
                }
                else
                {
                    lastFurNode = Instantiate(FurLastNodePrefab);
                }
                lastFurNode.transform.parent = GameplayManager.Instance.CurrentGameLevel.transform;
                lastFurNode.transform.localScale *= NodeScale;
                lastFurNode.transform.position = transform.position + (Vector3) (i * GrowDirection.normalized * 1.6f * NodeScale);
                lastFurNode.SetupCholdNode(i, this, lastNode.Rigidbody2D);
                lastNode = lastFurNode;
                // Here the node is added before the spawn callback, whereas the first and middle
                // nodes are added after it, so only this callback finds its node already in
                // ChildrenNodes.
                ChildrenNodes.Add(lastFurNode);
                if (OnChildNodeSpawnedCallBack != null)
                {
                    OnChildNodeSpawnedCallBack.Invoke(this, lastFurNode, i);
                }
            }
            else
            {
                FurSpecialPart specialPart = null;
                if (FurSpecialPart != null)
                {
                    specialPart = FurSpecialPart.FirstOrDefault(p => (i >= p.startIndex && i <= p.endIndexInclusive));
                }
                FurChildNode middleNode;
                if (specialPart != null)
                {
                    middleNode = Instantiate(specialPart.NodePrefab);
                }
                else
                {
                    middleNode = Instantiate(FurMiddleNodePrefab);
                }
                middleNode.transform.parent = GameplayManager.Instance.CurrentGameLevel.transform;
                middleNode.transform.localScale *= NodeScale;
                middleNode.transform.position = transform.position + (Vector3) (i * GrowDirection.normalized * 1.6f * NodeScale);
                middleNode.SetupCholdNode(i, this, lastNode.Rigidbody2D);
                lastNode = middleNode;
                if (OnChildNodeSpawnedCallBack != null)
                {
                    OnChildNodeSpawnedCallBack.Invoke(this, middleNode, i);
                }
                ChildrenNodes.Add(middleNode);
                
                

            }
        }

        RootedPosition = transform.position;
        // IsFurInitialized additionally requires every child's NodeInitialized, so the fur may
        // still report as uninitialized after this.
        _isRootNodeInitialized = true;
        if (CannotBePulled)
        {
            ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
        }
        else
        {
            ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
        }
        
    }

    bool _isRootNodeInitialized;

    /// <summary>
    /// Ensures the activation notifications in Update run only once.
    /// </summary>
    bool _activated;

    /// <summary>
    /// Polls each frame until the level and the fur are both initialized. Once the fur is active,
    /// it notifies each child with its index, fires the activation callback a single time, and from
    /// then on raises stay events and the update callback every frame.
    /// </summary>
    void Update()
    {
        if (!_activated)
        {
            if (GameplayManager.Instance.CurrentGameLevel.Initialized)
            {
                if (IsFurInitialized)
                {
                    if (ActivateOnInitialized)
                    {
                        Activate();
                    }
                }
                if (IsFurInitialized && _isActiveInLevel)
                {
                    for (int i = 0; i < ChildrenNodes.Count; i++)
                    {
                        ChildrenNodes[i].OnFurActivatedInLevel(i);
                    }
                    if (OnFurActivatedCallBack != null)
                    {
                        OnFurActivatedCallBack.Invoke(this);
                    }
                    _activated = true;    
                }                
            }
                
        }
        
        
        if(!IsFurInitialized || !_isActiveInLevel) return;
        
        UpdateClipStayEvent();
        if (OnFurUpdatedCallBack != null) OnFurUpdatedCallBack.Invoke(this);
    }

    /// <summary>
    /// Fires the stay event once per tracked clip head each frame, whatever that head's count is.
    /// </summary>
    void UpdateClipStayEvent()
    {
        if(_deactivated) return;
        if (OnClipHeadStayFurEventCallBack != null)
        {
            foreach (var clipHead in ClipHeads.Keys)
            {
                OnClipHeadStayFurEventCallBack.Invoke(this, clipHead);
            }
        }
    }






}
