/*
 * Fills a clock while focused and drains it eight times faster otherwise, turning a pointer to
 * match, and disables the fur's colliders once the clock is full.
 */
using UnityEngine;

public class Passion_Action_Clock : MonoBehaviour
{
    public Color NormalClockColor;
    public Color TimeUpClockColor;
    public float TimeLimit;

    public bool RanOutTime;

    public SpriteRenderer TimerSpriteRenderer;
    public GameObject ClockPointer;

    public bool _focusing;

    float _currentAngle;

    float _currentTimer;

    FurChildNode _furNode;

    // Use this for initialization
    void Start()
    {
        _furNode = GetComponent<FurChildNode>();
    }

    public void Focus()
    {
        _focusing = true;
    }

    public void Unfocus()
    {
        _focusing = false;
    }

    // Update is called once per frame
    void Update()
    {
        // With a TimeLimit of 4, the clock fills in 4 seconds and empties in 0.5. While RanOutTime
        // is set it drains even under focus.
        if (_focusing && !RanOutTime)
        {
            _currentTimer += Time.deltaTime;
        }
        else
        {
            _currentTimer -= Time.deltaTime * 8;
        }
        _currentTimer = Mathf.Clamp(_currentTimer, 0, TimeLimit);

        // Maps the clamped timer to 0 to 360 degrees, so TimeLimit must be nonzero.
        _currentAngle = 360f * (_currentTimer / TimeLimit);


        ClockPointer.transform.eulerAngles = new Vector3(0, 0, _currentAngle);


        // RanOutTime stays set until the timer drains to zero.
        if (_currentTimer <= 0)
        {
            RanOutTime = false;
        }



        // Once the root has broken, colours and colliders are left unchanged.
        if (_furNode != null)
        {
            if (_furNode.RootNode.BrokenFromRoot)
            {
                return;
            }
        }


        // Requires a FurChildNode on this object, because _furNode is dereferenced here.
        if (_currentTimer >= TimeLimit || RanOutTime)
        {
            TimerSpriteRenderer.color = TimeUpClockColor;
            RanOutTime = true;

            _furNode.RootNode.ChildrenNodes.ForEach(n => { n.Collider2D.enabled = false; });
        }
        else
        {
            TimerSpriteRenderer.color = NormalClockColor;
            _furNode.RootNode.ChildrenNodes.ForEach(n => { n.Collider2D.enabled = true; });

        }
    }
}
