/*
 * Deactivates its object whenever it is enabled, unless Reversed is set.
 */
using UnityEngine;

public class NSOnlyObject : MonoBehaviour
{
	public bool Reversed;

    void OnEnable()
    {

		if (Reversed)
        {
            return;
        }

		gameObject.SetActive(false);
    }
}
