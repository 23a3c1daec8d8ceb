using UnityEngine;

/// <summary>
/// The tip of one finger, tagged "Clip"; ClipControl moves it and sets its velocity.
/// </summary>
public class ClipHead : MonoBehaviour
{
    // World units per second.
    public Vector2 Veloctiy;
}
