/*
 * Gives a decoration a random sprite from its list and a random tilt when it starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmotionEmojiDecoration : MonoBehaviour
{
    public List<Sprite> RandomSprites;
    public SpriteRenderer SpriteRenderer;

    private void Start()
    {
        // RandomSprites needs at least one entry; the tilt is a whole number of degrees from -45
        // to 44.
        SpriteRenderer.sprite = RandomSprites[Random.Range(0, RandomSprites.Count)];
        transform.Rotate(new Vector3(0f, 0f, Random.Range(-45, 45)));

    }

}
