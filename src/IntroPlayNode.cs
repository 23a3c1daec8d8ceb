/*
 * Shows RepeatSprite at Start only when the saved NewestLevelPlayed equals 1000.
 */
using UnityEngine;

public class IntroPlayNode : MonoBehaviour
{
    public GameObject RepeatSprite;

    void Start()
    {
        RepeatSprite.SetActive(PlayerPrefs.GetInt("NewestLevelPlayed", 0) == 1000);
    }
}
