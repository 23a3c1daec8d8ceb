/*
 * Pulses the alpha of a group of red light sprites, with a random phase for each component.
 */
using System.Collections.Generic;
using UnityEngine;

public class FearRedLights : MonoBehaviour {

    public List<SpriteRenderer> SpriteRenderers;

    private float _randomOffset;

    private void Start()
    {
        _randomOffset = Random.Range(0f,1f);
    }

    private void Update()
    {
        SpriteRenderers.ForEach(r =>
        {
            // PingPong runs alpha from 0 to 1 and back every 2 seconds. The 0 to 1 start offset
            // keeps separate instances out of step.
            r.color = new Color(r.color.r, r.color.g, r.color.b, Mathf.PingPong(_randomOffset + Time.time, 1f));
        });
    }
}
