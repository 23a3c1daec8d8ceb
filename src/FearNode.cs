/*
 * Turns a fear light off by stopping its animator and hiding the light object.
 */
using UnityEngine;

public class FearNode : MonoBehaviour
{
    public Animator Animator;
    public GameObject LightGameObject;

    public void LightOff()
    {
        Animator.enabled = false;
        LightGameObject.SetActive(false);
    }
}
