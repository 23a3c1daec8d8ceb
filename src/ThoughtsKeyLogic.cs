/*
 * DetachKey reparents the key to the level and enables its tap, touch and collider. The first
 * touch before the level ends finishes the level and shows dialogue 3 one second later.
 */
using System.Collections;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class ThoughtsKeyLogic : MonoBehaviour
{
    public Transform KeyTransform;

    public QuickTap QuickTap;

    public QuickTouch QuickTouch;

    public BoxCollider2D BoxCollider2D;
    public Animator KeyAnimator;
    public AudioClip KeySound;
    /// <summary>
    /// Stops a second touch from running the finish sequence again.
    /// </summary>
    private bool _tapped;

    public void DetachKey()
    {
        // After reparenting, the key follows the level object rather than its old parent.
        KeyTransform.parent = GameplayManager.Instance.CurrentGameLevel.gameObject.transform;
        QuickTap.enabled = true;
        QuickTouch.enabled = true;
        BoxCollider2D.enabled = true;
    }

    public void OnKeyTouched(Gesture gesture)
    {
        if (_tapped || GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            return;
        }

        _tapped = true;
        KeyAnimator.enabled = true;
        AudioManager.Instance.PlaySoundEffect(KeySound);
        GameplayManager.Instance.CurrentGameLevel.VibrateDeviceHeavy();
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
        StartCoroutine(OnKeyTouchedHelper());
    }

    private IEnumerator OnKeyTouchedHelper()
    {
        yield return new WaitForSeconds(1f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(3);
        GameplayManager.Instance.CaptureSharingSreenShoot(0.1f);
    }
}
