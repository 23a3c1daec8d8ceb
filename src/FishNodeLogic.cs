/*
 * Holds one scene reference, FishPosition, for other components to read.
 */
using UnityEngine;

public class FishNodeLogic : MonoBehaviour
{

    public Transform FishPosition;
}
