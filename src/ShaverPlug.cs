/*
 * Cable anchor and charging flag that a charger sets.
 */
using UnityEngine;

public class ShaverPlug : MonoBehaviour
{
    public Transform CablePosition;

    public bool Charging;
}
