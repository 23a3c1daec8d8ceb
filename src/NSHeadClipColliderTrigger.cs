/*
 * Holds an IsTriggering flag and two UnityEvents for inspector wiring, next to 2D trigger enter,
 * stay and exit handlers with empty bodies.
 */
using UnityEngine;
using UnityEngine.Events;

public class NSHeadClipColliderTrigger : MonoBehaviour
{

    public bool IsTriggering;

    public UnityEvent OnTriggered;
    public UnityEvent OnTriggering;

    void OnTriggerEnter2D(Collider2D col)
    {
    }


    void OnTriggerStay2D(Collider2D col)
    {
    }


    void OnTriggerExit2D(Collider2D col)
    {

    }
}
