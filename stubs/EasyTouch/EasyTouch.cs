// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): QuickTap and QuickTouch read the engine's touches
// each frame and hit-test them against the Collider2D on their own object.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    // What a handler is told about the touch.
    public class Gesture
    {
        public float twistAngle;
    }

    static class TouchHit
    {
        // True when the screen point lands on a collider of this object.
        internal static bool Over(GameObject gameObject, Vector2 screenPosition)
        {
            Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
            foreach (var collider in Physics2D.OverlapPointAll(new Vector2(world.x, world.y))) {
                if (collider.gameObject == gameObject) return true;
            }
            return false;
        }
    }

    // Fires onTap when a touch begins and ends over this object's collider.
    public class QuickTap : MonoBehaviour
    {
        [System.Serializable]
        public class OnTap : UnityEvent<Gesture> { }

        public OnTap onTap = new OnTap();

        private readonly HashSet<int> _pressed = new HashSet<int>();

        private void Update()
        {
            for (int i = 0; i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began) {
                    if (TouchHit.Over(gameObject, touch.position)) _pressed.Add(touch.fingerId);
                } else if (touch.phase == TouchPhase.Ended) {
                    if (_pressed.Remove(touch.fingerId) && TouchHit.Over(gameObject, touch.position)) {
                        onTap.Invoke(new Gesture());
                    }
                } else if (touch.phase == TouchPhase.Canceled) {
                    _pressed.Remove(touch.fingerId);
                }
            }
        }
    }

    // Fires onTouch when a touch begins over this object's collider.
    public class QuickTouch : MonoBehaviour
    {
        [System.Serializable]
        public class OnTouch : UnityEvent<Gesture> { }

        public OnTouch onTouch = new OnTouch();

        private void Update()
        {
            for (int i = 0; i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began && TouchHit.Over(gameObject, touch.position)) {
                    onTouch.Invoke(new Gesture());
                }
            }
        }
    }
}
