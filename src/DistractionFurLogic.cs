/*
 * Turns a fur strand into a background distraction. Awake randomizes its length, marks it
 * unpullable and starts an empty renderer list, the spawn callback adds each child's sprite
 * renderer, and StartDistraction fades them all to 15% opacity.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistractionFurLogic : MonoBehaviour
{
    public List<SpriteRenderer> FurSpriteRenderers;

    public FurRootNode RootNode;

    private bool _distracting;

    public void StartDistraction()
    {
        _distracting = true;

        RootNode.ChangeCannotBePulled(true);

        FurSpriteRenderers.ForEach(r =>
        {
            // Only alpha changes; each renderer keeps its own colour.
            r.color = new Color(r.color.r, r.color.g, r.color.b, 0.15f);
        });
    }

    public float DelayEffect;

    private void Awake()
    {
        // Length shifts by 5 to 9 in a random direction, since integer Random.Range excludes 10.
        RootNode.FurLength += (Random.value > 0.5f ? 1 : -1) * Random.Range(5, 10);
        // Replaced in Awake, so the list holds only renderers reported through
        // OnDistractionFurNodeSpawned.
        FurSpriteRenderers = new List<SpriteRenderer>();
        DelayEffect = Random.Range(0f, 10f);
        RootNode.ChangeCannotBePulled(true);
    }

    private void Update()
    {
    }

    public void OnDistractionFurNodeSpawned(FurRootNode rootNode, FurChildNode childNode, int index)
    {
        FurSpriteRenderers.Add(childNode.GetComponentInChildren<SpriteRenderer>());
    }
}
