using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Acts as a power button pressed by a clip object. The button tracks the one clip touching it.
/// When that clip moves upward faster than 10, the first such contact attaches the button to the
/// win fur and enables its animator, and each later contact after _off fires the Press trigger.
/// Loading runs the shutdown sequence once and ends with SadLogic.WinPowerOff.
/// </summary>
public class LonelyWinPowerButton : MonoBehaviour {
    public List<SpriteRenderer> PowerIconSpriteRenderers;

    public SadLogic SadLogic;

    public Animator ButtonAnimator;

    public SpriteRenderer LoadingIcon;

    public AudioClip WinPowerOffAudioClip;

    private ClipHead CurrentClip;

    private bool _off;

    private void Start() {
        transform.parent = SadLogic.WinFurRootNode.transform;
    }

    /// <summary>
    /// Reset only when a new clip is picked up, so each contact triggers the button at most once.
    /// </summary>
    private bool _currentClipTouched;

    public void OnClipEnter(Collision2D coll) {
        // Ignores other clips while one is already tracked.
        if (CurrentClip != null) {
            return;
        }

        if (coll.gameObject.tag == "Clip") {
            _currentClipTouched = false;
            CurrentClip = coll.gameObject.GetComponent<ClipHead>();
        }
    }

    public void OnClipExit(Collision2D coll) {
        // Only the tracked clip leaving clears it; other clips exiting don't.
        if (coll.gameObject.tag == "Clip" && coll.gameObject.GetComponent<ClipHead>() == CurrentClip) {
            CurrentClip = null;
        }
    }

    private void Update() {
        if (CurrentClip != null) {
            if (CurrentClip.Veloctiy.y > 10f) {
                if (!_off && !_currentClipTouched) {
                    transform.parent = SadLogic.WinFurRootNode.LastNode.transform;
                    ButtonAnimator.enabled = true;
                    _currentClipTouched = true;
                } else if (!_currentClipTouched) {
                    ButtonAnimator.SetTrigger("Press");
                    _currentClipTouched = true;
                }
            }
        }
    }

    /// <summary>
    /// Runs once. It fades the power icons, shows the loading icon and calls WinShutDown, then
    /// plays the power-off sound after 0.5 s. After 0.8 s more, it spins the icon four times (two
    /// turns per 2 s spin, 2.1 s apart), then fades it out and calls WinPowerOff about 9.7 s after
    /// starting.
    /// </summary>
    public IEnumerator Loading() {
        if (_off) {
            yield break;
        }

        _off = true;
        PowerIconSpriteRenderers.ForEach(s => { s.DOFade(0, 1f).SetEase(Ease.OutSine); });
        LoadingIcon.DOFade(1, 1f).SetEase(Ease.InSine).SetDelay(0.5f);
        GameplayManager.Instance.VibrateDeviceMedium();
        SadLogic.WinShutDown();
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect(WinPowerOffAudioClip);
        yield return new WaitForSeconds(0.8f);
        var timeCount = 0;
        while (timeCount < 4) {
            LoadingIcon.gameObject.transform.DORotate(new Vector3(0, 0, 360f * 2), 2f, RotateMode.FastBeyond360).SetEase(Ease.OutSine);
            yield return new WaitForSeconds(2.1f);
            timeCount++;
        }
        LoadingIcon.DOFade(0, 1f).SetEase(Ease.OutSine).SetDelay(0.5f);
        SadLogic.WinPowerOff();
    }
}
