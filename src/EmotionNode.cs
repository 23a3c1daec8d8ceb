/*
 * Shows a face sprite chosen by index from EmotionSprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmotionNode : MonoBehaviour
{
    public List<Sprite> EmotionSprites;

    public SpriteRenderer SpriteRenderer;

    public void ChangeSprite(int index)
    {
        // index must lie within the bounds of EmotionSprites.
        SpriteRenderer.sprite = EmotionSprites[index];
    }
}
