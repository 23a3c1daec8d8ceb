/*
 * Links a stressed pump to its clip head.
 */
using UnityEngine;

public class StressPumpParent : MonoBehaviour
{
    public StressedPump StressedPump;

    public ClipHead Cliphead;
}
