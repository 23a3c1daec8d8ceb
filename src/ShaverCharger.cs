/*
 * Trigger zone that snaps any "ShaverPlug"-tagged collider to ChargePosition and sets Charging
 * while the plug overlaps. Enter and exit notify AngerLogic. The same flag is mirrored onto
 * ClipControl's shaver plug whenever that reference is not null.
 */
using UnityEngine;

public class ShaverCharger : MonoBehaviour
{
    public bool Charging;
    public Transform ChargePosition;
    public AngerLogic AngerLogic;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "ShaverPlug")
        {
            AngerLogic.OnShaverPlugged();
            col.gameObject.transform.position = ChargePosition.position;
            Charging = true;
            if (GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug != null)
            {
                GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug.Charging = true;
            }
        }
    }

    /// <summary>
    /// Re-snaps the plug on every stay callback, so dragging it inside the zone keeps pulling it
    /// back to ChargePosition; a screenshot is requested on each of these callbacks.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "ShaverPlug")
        {
            col.gameObject.transform.position = ChargePosition.position;
            Charging = true;
            if (GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug != null)
            {
                GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug.Charging = true;
                GameplayManager.Instance.CaptureSharingSreenShoot(0.2f);
            }
        }
    }

    /// <summary>
    /// Clears the flags but leaves the plug where it is.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "ShaverPlug")
        {
            AngerLogic.OnShaverUnPlugged();
            Charging = false;
            if (GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug != null)
            {
                GameplayManager.Instance.ClipControl._shaverPart2ShaverPlug.Charging = false;
            }
        }
    }
}
