// Stand-in for the PostProcess blink camera effect: only its time setting is held.
using UnityEngine;

namespace PostProcess
{
    public class BlinkEffect : MonoBehaviour
    {
        public float time;
    }
}
