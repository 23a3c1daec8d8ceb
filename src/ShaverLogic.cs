/*
 * Each frame, draws the cable from CablePosition to the plug and shows the power effect while the
 * plug charges. With no plug, it hides the cable and effect and disables the collider.
 */
using UnityEngine;

public class ShaverLogic : MonoBehaviour
{
    public LineRenderer CableLineRenderer;

    public ShaverPlug ShaverPlug;

    public GameObject PowerEffectGameObject;

    public Collider2D Collider2D;

    public Transform CablePosition;

    private void Update()
    {
        if (ShaverPlug != null)
        {
            Collider2D.enabled = true;
            CableLineRenderer.enabled = true;
            CableLineRenderer.SetPositions(new[] {CablePosition.position, ShaverPlug.CablePosition.position});

            PowerEffectGameObject.SetActive(ShaverPlug.Charging);
        }
        else
        {
            Collider2D.enabled = false;
            CableLineRenderer.enabled = false;
            PowerEffectGameObject.SetActive(false);
        }
    }
}
