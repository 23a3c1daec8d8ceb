/*
 * Times how long "ToiletFur" colliders stay inside the pump trigger. Leaving after more than 0.3 s
 * counts as a release: AngerLogic.PumpRelease runs and two sounds play.
 */
using UnityEngine;

public class StressedPump : MonoBehaviour
{
    public ClipHead ClipHead;

    public AngerLogic AngerLogic;
    public AudioClip ReleaseSound2;
    public AudioClip ReleaseSound;

    /// <summary>
    /// Reset on each enter; stay time from all overlapping ToiletFur colliders adds into this one
    /// value.
    /// </summary>
    private float _suckingTime;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "ToiletFur")
        {
            _suckingTime = 0f;
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.tag == "ToiletFur")
        {
            _suckingTime += Time.deltaTime;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "ToiletFur" && _suckingTime > 0.3f)
        {
            AngerLogic.PumpRelease();
            AudioManager.Instance.PlaySoundEffect(ReleaseSound);
            AudioManager.Instance.PlaySoundEffect(ReleaseSound2);
        }
    }
}
