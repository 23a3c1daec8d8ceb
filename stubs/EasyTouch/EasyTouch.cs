// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): QuickTap, QuickTouch, QuickDrag and QuickTwist read
// the engine's touches each frame and hit-test them against the Collider2D on their own object.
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

    // Moves its object with a finger that began over its collider: onDragStart when the touch begins,
    // onDragEnd when it lifts.
    public class QuickDrag : MonoBehaviour
    {
        [System.Serializable]
        public class OnDragStart : UnityEvent<Gesture> { }

        [System.Serializable]
        public class OnDragEnd : UnityEvent<Gesture> { }

        public OnDragStart onDragStart = new OnDragStart();
        public OnDragEnd onDragEnd = new OnDragEnd();

        private int _finger = -1;

        private void Update()
        {
            for (int i = 0; i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                if (_finger < 0 && touch.phase == TouchPhase.Began && TouchHit.Over(gameObject, touch.position)) {
                    _finger = touch.fingerId;
                    onDragStart.Invoke(new Gesture());
                } else if (touch.fingerId == _finger && touch.phase == TouchPhase.Moved) {
                    Vector3 now = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0f));
                    Vector2 from = touch.position - touch.deltaPosition;
                    Vector3 before = Camera.main.ScreenToWorldPoint(new Vector3(from.x, from.y, 0f));
                    transform.position += new Vector3(now.x - before.x, now.y - before.y, 0f);
                } else if (touch.fingerId == _finger && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)) {
                    _finger = -1;
                    onDragEnd.Invoke(new Gesture());
                }
            }
        }
    }

    // Fires onTwistAction each frame two fingers turn about each other, once they are down with their
    // midpoint over this object's collider; twistAngle is the turn since the last frame in degrees,
    // anticlockwise positive.
    public class QuickTwist : MonoBehaviour
    {
        [System.Serializable]
        public class OnTwistAction : UnityEvent<Gesture> { }

        public OnTwistAction onTwistAction = new OnTwistAction();

        private bool _twisting;

        private void Update()
        {
            if (Input.touchCount != 2 || Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended) {
                _twisting = false;
                return;
            }
            Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
            if (!_twisting) {
                _twisting = TouchHit.Over(gameObject, (a.position + b.position) * 0.5f);
                return;
            }
            Vector2 before = (b.position - b.deltaPosition) - (a.position - a.deltaPosition);
            Vector2 now = b.position - a.position;
            float angle = (float)System.Math.Atan2(before.x * now.y - before.y * now.x, Vector2.Dot(before, now)) * Mathf.Rad2Deg;
            if (angle != 0f) {
                onTwistAction.Invoke(new Gesture { twistAngle = angle });
            }
        }
    }
}
