/*
 * Runs several fur-pulling level variants from one component. Procrastination levels finish after
 * a timed delay once a fur drops low enough or the alarm is first clicked. The boring level spawns
 * a new fur and lowers camera contrast each time one breaks. The distraction level times its
 * dialogue before unlocking the real fur. The tired level drives a camera blink effect in Update
 * that now and then shoves a fur sideways. Private flags keep the one-shot events from repeating,
 * and GameplayManager.Instance supplies the current level, screenshots and the blink effect.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LazyLogic : MonoBehaviour {
    public Passion_Action_Clock ProcrastinationClockPrefab;

    public CameraFilterPack_Color_Contrast BoringCameraEffect;

    public FurRootNode FirstBoringFurRootNode;

    public FurRootNode BoringFurRootNodePrefab;

    public Transform BoringFurSpawnPoint;

    public int BoringFurNum;

    /// <summary>
    /// Set on the first trigger and never reset here, so Procrastination1FurUpdate acts only once
    /// per component lifetime.
    /// </summary>
    private bool _procrastination1EventTriggered;

    public Animator Procrastination2FurAnimator;

    public Transform Procrastination2Alarm;

    public AudioSource Procrastination2AlarmAudioSource;

    /// <summary>
    /// Stops a second click from restarting the shake, the sound and the finish coroutine.
    /// </summary>
    private bool _alarmClicked;

    public FurRootNode DistractionRealFurRootNode;

    public List<DistractionFurLogic> DistractionFurLogics;

    public FurRootNode TiredFurRootNode;

    public AudioSource SnoozingAudioSource;

    /// <summary>
    /// Set by StartTired, which Update needs before it does any blink work.
    /// </summary>
    private bool _startTiredAnimation;

    /// <summary>
    /// Once set, Update stops ping-ponging the blink and lets it rise toward 1.
    /// </summary>
    private bool _endTiredAnimation;

    /// <summary>
    /// Armed while the blink is low (time &lt;= 0.5) and cleared by RandomMoveFur, so each blink
    /// cycle moves the fur at most once.
    /// </summary>
    private bool _tiredRandomFurMove;

    /// <summary>
    /// Fires once, when the fur's last node reaches y &lt;= -25. It locks the fur, plays the
    /// dialogue and disables child colliders. It then finishes the level after 4 s and starts
    /// pulling the fur back up after 5 s.
    /// </summary>
    public void Procrastination1FurUpdate(FurRootNode rootNode) {
        if (rootNode.LastNode.transform.position.y <= -25f && !_procrastination1EventTriggered) {
            _procrastination1EventTriggered = true;
            rootNode.ChangeCannotBePulled(true);
            rootNode.LastNode.GetComponent<ProcrastinationLogic>().PlayDialogue1();
            rootNode.ChildrenNodes.ForEach(n => { n.Collider2D.enabled = false; });
            StartCoroutine(Procrastination1Event());
            StartCoroutine(Procrastination1PullBackFur(rootNode));
        }
    }

    private IEnumerator Procrastination1Event() {
        yield return new WaitForSeconds(4f);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    /// <summary>
    /// Freezing rotation first keeps the fur from spinning while it is pushed straight up at 25
    /// units per second.
    /// </summary>
    private IEnumerator Procrastination1PullBackFur(FurRootNode rootNode) {
        yield return new WaitForSeconds(5f);
        var pullSpeed = new Vector2(0, 25f);
        rootNode.RigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        rootNode.ChildrenNodes.ForEach(c => { c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation; });
        // The loop never exits on its own. It keeps overriding physics velocity until Unity stops
        // the coroutine, for example when this object is disabled or destroyed.
        while (true) {
            // Waiting Time.deltaTime seconds roughly equals waiting one frame.
            yield return new WaitForSeconds(Time.deltaTime);
            rootNode.RigidBody2D.velocity = pullSpeed;
            foreach (FurChildNode childrenNode in rootNode.ChildrenNodes) {
                childrenNode.Rigidbody2D.velocity = pullSpeed;
            }
        }
    }

    public void Procrastination2ClickAlarm(HedgehogTeam.EasyTouch.Gesture gesture) {
        if (_alarmClicked) {
            return;
        }

        Procrastination2FurAnimator.enabled = true;
        _alarmClicked = true;
        // Shakes the alarm for 60 s with strength 2 and vibrato 20, which outlasts the 7 s wait
        // before FinishLevel.
        Procrastination2Alarm.DOShakePosition(60f, 2f, 20);
        Procrastination2AlarmAudioSource.Play();
        StartCoroutine(Procrastination2ClickAlarmHelper());
    }

    /// <summary>
    /// Passes null because Procrastination2ClickAlarm never reads the gesture.
    /// </summary>
    public void NSProcrastination2ClickAlarm() {
        Procrastination2ClickAlarm(null);
    }

    private IEnumerator Procrastination2ClickAlarmHelper() {
        yield return new WaitForSeconds(7f);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    public void StartBoring() {
        // Adds a new contrast component to the main camera on each call. SpawnBoringFur and
        // EndBoring tween this field, so StartBoring must run before them.
        BoringCameraEffect = Camera.main.gameObject.AddComponent<CameraFilterPack_Color_Contrast>();
        BoringCameraEffect.Contrast = 1.5f;
    }

    public void MoreBoring() {
        GameplayManager.Instance.CurrentGameLevel.ShowNextMenuDialogueText();
    }

    public void SpawnBoringFur() {
        // The target is computed from the current, possibly mid-tween, contrast. Starting at 1.5,
        // successive spawns aim for 1.34, then 1.18, and so on.
        var cameraContrast = BoringCameraEffect.Contrast - 0.16f;
        DOTween.To(() => BoringCameraEffect.Contrast, x => BoringCameraEffect.Contrast = x, cameraContrast, 1f)
            .SetEase(Ease.InCubic);
        // The static ChangeContrast is tweened to the same target as the instance value, so the
        // two stay in step.
        DOTween.To(() => CameraFilterPack_Color_Contrast.ChangeContrast, x => CameraFilterPack_Color_Contrast.ChangeContrast = x, cameraContrast, 1f).SetEase(Ease.InCubic);
        var furRootNode = Instantiate(BoringFurRootNodePrefab, BoringFurSpawnPoint.position, Quaternion.identity);
        furRootNode.transform.parent = transform;
        furRootNode.InitializeFur();
        // ActAsPrefab is cleared only after InitializeFur has run on the new copy.
        furRootNode.ActAsPrefab = false;
    }

    public void EndBoring() {
        var cameraContrast = 1.5f;
        DOTween.To(() => BoringCameraEffect.Contrast, x => BoringCameraEffect.Contrast = x, cameraContrast, 1f)
            .SetEase(Ease.InCubic);
        DOTween.To(() => CameraFilterPack_Color_Contrast.ChangeContrast, x => CameraFilterPack_Color_Contrast.ChangeContrast = x, cameraContrast, 1f).SetEase(Ease.InCubic);
        // Restores both contrast values to 1.5 over 1 s while the level finishes.
        GameplayManager.Instance.CurrentGameLevel.ShowNextMenuDialogueText();
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    /// <summary>
    /// Breaking fur number BoringFurNum ends the level. Any other index spawns the next fur,
    /// advances dialogue on indices 1, 3, 5, 6 and 7, and takes a screenshot on index 8.
    /// </summary>
    public void OnBoringRootBreakFromRoot(int index, FurRootNode rootNode) {
        if (index == BoringFurNum) {
            EndBoring();
            return;
        }

        SpawnBoringFur();
        if (index == 1 || index == 3 || index == 5 || index == 6 || index == 7) {
            MoreBoring();
        }

        if (index == 8) {
            GameplayManager.Instance.CaptureSharingSreenShoot(0.3f);
        }
    }

    public void DistractionFurBreakFromRoot(FurRootNode rootNode) {
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(3);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    public void StartDistraction() {
        DistractionRealFurRootNode.ChangeCannotBePulled(true);
        StartCoroutine(StartDistractionHelper());
    }

    /// <summary>
    /// Each wait uses the duration returned by ShowMenuDialogueTextOfIndex plus padding, so the
    /// real fur stays locked until dialogues 0 and 1 have played.
    /// </summary>
    private IEnumerator StartDistractionHelper() {
        yield return new WaitForSeconds(1f);
        DistractionRealFurRootNode.ChangeCannotBePulled(true);
        yield return new WaitForSeconds(GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0) + 2f);
        yield return new WaitForSeconds(GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1) + 0.5f);
        GameplayManager.Instance.CaptureSharingSreenShoot(0f);
        // Distract Hedgehog
        DistractionFurLogics.ForEach(l => { l.StartDistraction(); });
        // The real fur becomes pullable only after every DistractionFurLogic has started.
        DistractionRealFurRootNode.ChangeCannotBePulled(false);
        yield return new WaitForSeconds(GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(2));
    }

    public void StartTired() {
        GameplayManager.Instance.CameraBlinkEffect.enabled = true;
        GameplayManager.Instance.CameraBlinkEffect.time = 0.3f;
        _startTiredAnimation = true;
    }

    public void FinishTired() {
        _endTiredAnimation = true;
        SnoozingAudioSource.Play();
        // Fades the snore in over 1 s, then fades it out over 1 s after a delay of
        // LevelFinishDelayTime - 1. The fade-out therefore ends LevelFinishDelayTime + 1 s after
        // the call.
        SnoozingAudioSource.DOFade(1f, 1f).SetEase(Ease.InSine).OnComplete(() => { SnoozingAudioSource.DOFade(0, 1).SetEase(Ease.OutSine).SetDelay(GameplayManager.Instance.CurrentGameLevel.LevelFinishDelayTime - 1f); });
    }

    /// <summary>
    /// Skips when the fur is already broken or the level isn't initialized. Clearing
    /// _tiredRandomFurMove makes Update wait for the next low blink before calling again.
    /// </summary>
    private void RandomMoveFur() {
        if (TiredFurRootNode.BrokenFromRoot || !GameplayManager.Instance.CurrentGameLevel.Initialized) {
            return;
        }

        _tiredRandomFurMove = false;
        float moveEffect;
        // The shift always points toward x = 0. The int overload of Random.Range yields 10 to 21,
        // so a fur at x = 5 moves by -10 to -21.
        if (TiredFurRootNode.transform.position.x > 0) {
            moveEffect = (-Random.Range(10, 22));
        } else {
            moveEffect = Random.Range(10, 22);
        }

        var newPosition = new Vector2(TiredFurRootNode.RigidBody2D.position.x + moveEffect, TiredFurRootNode.RigidBody2D.position.y);
        TiredFurRootNode.RigidBody2D.MovePosition(newPosition);
        // Children are moved by the same offset so the chain keeps its shape.
        for (int i = 0; i < TiredFurRootNode.ChildrenNodes.Count; i++) {
            TiredFurRootNode.ChildrenNodes[i].Rigidbody2D.MovePosition(new Vector2(TiredFurRootNode.ChildrenNodes[i].Rigidbody2D.position.x + moveEffect,
                TiredFurRootNode.ChildrenNodes[i].Rigidbody2D.position.y));
        }

        // Only the x of RootedPosition follows the move; y and z keep their old values.
        TiredFurRootNode.RootedPosition = new Vector3(newPosition.x, TiredFurRootNode.RootedPosition.y, TiredFurRootNode.RootedPosition.z);
    }

    /// <summary>
    /// Phase of the blink ping-pong. It advances only while the tired animation hasn't ended.
    /// </summary>
    private float effectTimer;

    private void Update() {
        if (_startTiredAnimation) {
            if (!_endTiredAnimation) {
                // Blink time ranges from 0.3 to 1.0. For example, effectTimer = 0.9 gives 0.3 +
                // PingPong(0.9, 0.7) = 0.3 + 0.5 = 0.8.
                GameplayManager.Instance.CameraBlinkEffect.time = 0.3f + Mathf.PingPong(effectTimer, 0.7f);
            }

            // Runs on every frame the blink time is at least 0.7, not just once.
            if (GameplayManager.Instance.CameraBlinkEffect.time >= 0.7f) {
                GameplayManager.Instance.CaptureSharingSreenShoot(0f);
            }

            if (GameplayManager.Instance.CameraBlinkEffect.time <= 0.5f) {
                _tiredRandomFurMove = true;
            }

            // Moves the fur when the blink reaches 0.9 after having been at or below 0.5.
            if (!_endTiredAnimation && _tiredRandomFurMove && GameplayManager.Instance.CameraBlinkEffect.time >= 0.9f) {
                RandomMoveFur();
            }

            if (!_endTiredAnimation) {
                // The phase advances at 0.2 × deltaTime while the blink is at or below 0.4 and at
                // a random 0.4 to 0.6 × deltaTime otherwise.
                if (GameplayManager.Instance.CameraBlinkEffect.time <= 0.4f) {
                    effectTimer += Time.deltaTime * 0.2f;
                } else {
                    effectTimer += Random.Range(Time.deltaTime * 0.4f, Time.deltaTime * 0.6f);
                }
            }

            if (_endTiredAnimation) {
                // After FinishTired, the time rises by 0.3 per second and is clamped to the 0.3 to
                // 1 range.
                var endTimer = GameplayManager.Instance.CameraBlinkEffect.time + Time.deltaTime * 0.3f;
                endTimer = Mathf.Clamp(endTimer, 0.3f, 1f);
                GameplayManager.Instance.CameraBlinkEffect.time = endTimer;
            }
        }
    }
}
