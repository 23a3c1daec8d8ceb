using UnityEngine;
using DanielLochner.Assets.SimpleScrollSnap;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Has no behaviour; Start and Update are empty.
/// </summary>
public class TheWeirdSharingButton : MonoBehaviour {
    // Use this for initialization
    private void Start() {
      
    }

    // Update is called once per frame
    private void Update() {
    }
}
