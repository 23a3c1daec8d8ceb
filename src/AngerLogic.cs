/*
 * Runs several level variants from one component: an angry fur that calms after ten seconds
 * untouched, a stressed fur pumped until it breaks, a hurry level ended by shaving enough nodes,
 * an obsessive level ended by a break or a one-minute timeout, and a determined level ended by
 * shaking the device or tapping an alarm. The Start methods set the flags that Update checks. Fur
 * and clip callbacks report the player's actions. Update advances timers, colours and sound
 * volumes for whichever variant is active. Most paths end in FinishLevel and a sharing screenshot
 * through GameplayManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class AngerLogic : MonoBehaviour
{

    /// <summary>
    /// Seconds before a touch on the angry fur may show another line and fling the strands. It
    /// starts at zero, so the first touch reacts at once, and Update only counts it down during the
    /// angry level.
    /// </summary>
    private float _currentangryDialogueCooldown;
    private float _angryDialogueCooldown = 2.5f;

    public FurRootNode AngryFur;

    /// <summary>
    /// Seconds the angry fur must go untouched to calm down. It is also the divisor for colour,
    /// particle size and fire volume, so at the full 10 the fur is fully angry.
    /// </summary>
    private const float AngryFurCooldownTime = 10f;
    private float _currentAngryFurCooldown;

    public AudioSource AngryClamDownAudioSource;

    private bool _inAngryLevel;

    public Color AngryFurColor;

    public Color CalmFurColor;

    private bool _calmed;

    /// <summary>
    /// One entry per child of the activated angry fur, filled in OnAngerFurActivated. Update only
    /// resizes the particles once this list is non-null.
    /// </summary>
    private List<ParticleSystem> AngerFurParticleSystems;


    public AudioSource AngryFireAmbientAudioSource;

    public void StartAnger()
    {
        GameplayManager.Instance.CaptureSharingSreenShoot(1.5f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1);
        // Starting at the full cooldown makes Update draw the fur fully angry and play the fire
        // ambience at full volume.
        _currentAngryFurCooldown = AngryFurCooldownTime;
        _inAngryLevel = true;
    }

    public void OnAngerFurActivated(FurRootNode rootNode)
    {
        AngerFurParticleSystems = new List<ParticleSystem>();
        for (var i = 0; i < rootNode.ChildrenNodes.Count; i++)
        {
            AngerFurParticleSystems.Add(rootNode.ChildrenNodes[i].GetComponentInChildren<ParticleSystem>());
            // Odd-index strands have their particles hidden, and even ones get a random tilt of
            // -60 to 59 degrees, so only half show flames. Hidden entries stay in the list, so
            // index i still matches child i.
            if (i % 2 != 0)
            {
                AngerFurParticleSystems[i].gameObject.SetActive(false);
            }
            else
            {
                AngerFurParticleSystems[i].gameObject.transform.Rotate(Vector3.back * Random.Range(-60, 60));
            }
        }
    }

    public GameObject AngerSkin;

    private int _angerTouchedCount;

    public void OnClipEnterAngerFur(FurRootNode rootNode, GameObject clip)
    {
        // Once calmed, a touch only gives a light vibration and no longer resets the calm-down
        // timer.
        if (_calmed)
        {
            GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();
            return;
        }

        // The dialogue cooldown limits lines and flings to one per 2.5 seconds, but the calm-down
        // timer below is reset on every touch regardless.
        if (_currentangryDialogueCooldown <= 0)
        {
            _angerTouchedCount++;
            _currentangryDialogueCooldown = _angryDialogueCooldown;

            if (_angerTouchedCount == 2)
            {
                GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(2);
            }
            else if (_angerTouchedCount >= 2)
            {
                GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(UnityEngine.Random.Range(0, 3));
            }
            else
            {
                GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(UnityEngine.Random.Range(0, 2));
            }

            // Each strand is shot sideways at 1000 to 1999 units per second in a randomly chosen
            // direction.
            AngryFur.ChildrenNodes.ForEach(n => { n.Rigidbody2D.velocity = new Vector2((UnityEngine.Random.value > 0.5f ? 1 : -1) * Random.Range(1000, 2000), 0); });
        }

        // Every contact restarts the full ten-second wait, so the fur calms only after the player
        // leaves it alone that long.
        _currentAngryFurCooldown = AngryFurCooldownTime;

        GameplayManager.Instance.CurrentGameLevel.VibrateDeviceHeavy();
    }

    public void OnClipStayAngerFur(FurRootNode rootNode, GameObject clipe)
    {
        if (_calmed)
        {
            return;
        }

        if (_currentangryDialogueCooldown <= 0)
        {
            _currentangryDialogueCooldown = _angryDialogueCooldown;
            GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(UnityEngine.Random.Range(0, 2));

            AngryFur.ChildrenNodes.ForEach(n => { n.Rigidbody2D.velocity = new Vector2((UnityEngine.Random.value > 0.5f ? 1 : -1) * Random.Range(1000, 2000), 0); });

        }

        _currentAngryFurCooldown = AngryFurCooldownTime;

        if (GameplayManager.Instance != null && !GameplayManager.Instance.CannotVibrate)
        {
            GameplayManager.Instance.VibrateSuper();
        }
    }

    public AudioSource PoopAudioSource;
    public GameObject PoopEffect;

    public FurRootNode StressedRootNode;

    public ParticleSystem ReleaseParticleSystem;

    public void StartStressed()
    {
        GameplayManager.Instance.ClipControl.StartStressed(this);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
    }

    /// <summary>
    /// Each pump plays the release particles, pushes the stressed root down at 5 units per second
    /// and steps every child 5 units down. It also locks the children's horizontal position and
    /// rotation, so they move only vertically.
    /// </summary>
    public void PumpRelease()
    {
        ReleaseParticleSystem.Play();
        GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();

        StressedRootNode.RigidBody2D.velocity = Vector2.down * 5;

        StressedRootNode.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        });

        StressedRootNode.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.position += Vector2.down * 5;
        });

    }

    public void StressedFurBrokenFromRoot(FurRootNode rootNode)
    {
        // Sends the whole stressed fur down at 100 units per second and gives the broken strand
        // gravity 5; the helper raises it to 12 shortly after.
        StressedRootNode.RigidBody2D.velocity = Vector2.down * 100f;

        StressedRootNode.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.velocity = Vector2.down * 100f;
        });

        rootNode.RigidBody2D.gravityScale = 5;

        rootNode.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.gravityScale = 5f;
        });

        PoopEffect.SetActive(true);
        GameplayManager.Instance.ClipControl.EndStressed();
        PoopAudioSource.Play();

        // The poop sound fades out over one second, starting a second after the level's finish
        // delay, while FinishLevel is called straight away.
        PoopAudioSource.DOFade(0, 1f).SetEase(Ease.OutSine).SetDelay(GameplayManager.Instance.CurrentGameLevel.LevelFinishDelayTime + 1f);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();

        StartCoroutine(StressedFurBrokenFromRootHelper(rootNode));
    }

    private IEnumerator StressedFurBrokenFromRootHelper(FurRootNode rootNode)
    {
        // Waits about two frames, measured with the current frame's delta, before the heavier
        // gravity applies.
        yield return new WaitForSeconds(Time.deltaTime * 2);

        rootNode.RigidBody2D.gravityScale = 12f;

        rootNode.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.gravityScale = 12f;
        });

        // The screenshot and the closing line come 1.5 seconds after the strand drops.
        yield return new WaitForSeconds(1.5f);

        GameplayManager.Instance.CaptureSharingSreenShoot(0.8f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1);
    }

    private int _shavedCount;

    private bool _shavingFinished;

    /// <summary>
    /// Called for each shaved hurry node. The level ends at the 670th call, and the flag stops
    /// later calls from ending it again.
    /// </summary>
    public void HurryFurNodeGetShaved()
    {
        _shavedCount++;

        if (!_shavingFinished && _shavedCount >= 670)
        {
            _shavingFinished = true;

            EndHurry();
        }
    }

    public FurRootNode HurryRootNode;
    public AudioSource HurryShaverAudioSource;
    public ShaverCharger ShaverCharger;

    public void HurryFurActivated(FurRootNode rootNode)
    {
        // Links each child to the next one as its PreviousNode, so the last child gets no link.
        // With fewer than two children the loop does nothing.
        for (var i = 0; i < rootNode.ChildrenNodes.Count - 1; i++)
        {
            rootNode.ChildrenNodes[i].GetComponent<HurryFurNodeLogic>().PreviousNode =
                rootNode.ChildrenNodes[i + 1].GetComponent<HurryFurNodeLogic>();
        }
    }

    private bool _hurryLevel;

    public void StartHurry()
    {
        // Setting this flag makes Update start and stop the shaver sound with the charger's
        // charging state.
        _hurryLevel = true;
        GameplayManager.Instance.ClipControl.ShaverMode = true;

        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
    }

    public void EndHurry()
    {
        GameplayManager.Instance.ClipControl.ShaverMode = false;
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    public void OnShaverPlugged()
    {
        HurryShaverAudioSource.Play();
    }

    public void OnShaverUnPlugged()
    {
        HurryShaverAudioSource.Stop();
    }

    private bool _obsessiveFinished;

    public void StartObsessive()
    {
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
        StartCoroutine(EndObsessive());
        StartCoroutine(PlayRandomDialogue());
        GameplayManager.Instance.CaptureSharingSreenShoot(1.5f);
    }

    private IEnumerator PlayRandomDialogue()
    {
        while (!_obsessiveFinished)
        {
            // Integer Random.Range gives a pause of 3 or 4 seconds. The flag is checked again
            // after the wait, so no line plays once the level has ended.
            yield return new WaitForSeconds(Random.Range(3, 5));
            if (!_obsessiveFinished)
            {
                GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1);
            }

        }
    }

    private IEnumerator EndObsessive()
    {
        yield return new WaitForSeconds(60);
        // An earlier break sets the flag, so the timeout then does nothing and FinishLevel runs
        // only once.
        if (!_obsessiveFinished)
        {
            _obsessiveFinished = true;
            GameplayManager.Instance.CurrentGameLevel.FinishLevel();
        }
    }

    public void OnObsessiveFurBrokenFromRoot(FurRootNode rootNode)
    {
        _obsessiveFinished = true;
        // Resets the sharing image state left from the start-of-level capture before asking for a
        // new screenshot half a second after the break.
        GameplayManager.Instance.CurrentGameLevel.SharingTexture = null;
        GameplayManager.Instance.CurrentGameLevel._screenShootcaptured = false;
        GameplayManager.Instance.CaptureSharingSreenShoot(.5f);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    public GameObject HintIcon;

    public QuickTap DetermineAlarmQuickTap;

    public AudioSource DetermineAlarmRingSound;
    public Animator AlarmAnimator;

    public GameObject DetermineAlarm;
    public FurRootNode DeterminedFur;

    private bool _startedDeterminedDetection;

    /// <summary>
    /// With an accelerometer, the level is played by shaking: the tap control and alarm object are
    /// hidden, the ring sound starts silent, and Update raises its volume as the device shakes.
    /// Otherwise the alarm is shown and the tap control enabled, leading to
    /// DeterminedButtonClicked.
    /// </summary>
    public void StartDetermined()
    {
        if (SystemInfo.supportsAccelerometer)
        {
            _startedDeterminedDetection = true;
            DetermineAlarmQuickTap.enabled = false;
            DetermineAlarm.SetActive(false);
			_determinedAlarmSpeed = 0;
			DetermineAlarmRingSound.Play();
			AlarmAnimator.enabled = true;
			DetermineAlarmRingSound.volume = 0;
            HintIcon.SetActive(true);
        }
        else
        {
            DetermineAlarmQuickTap.enabled = true;
            DetermineAlarm.SetActive(true) ;
        }

    }

    /// <summary>
    /// Shake ending: one second after the third shake step, takes the screenshot, drops the fur
    /// with gravity 3, and the helper finishes the level four seconds later.
    /// </summary>
    public IEnumerator DropDetermineFurDelay()
    {
        yield return new WaitForSeconds(1);

        GameplayManager.Instance.CaptureSharingSreenShoot(0.8f);

        DeterminedFur.BreakFromRoot();

        DeterminedFur.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.gravityScale = 3;
        });

        StartCoroutine(DropDetermineFurHelper());

    }

    private IEnumerator DropDetermineFurHelper()
    {
        yield return new WaitForSeconds(4);

        AlarmAnimator.enabled = false;

        DetermineAlarmRingSound.Stop();
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }


    public void DeterminedButtonClicked(Gesture gesture)
    {
        DetermineAlarmQuickTap.enabled = false;
        StartCoroutine(EndDetermined());
    }

    public void NSDeterminedButtonClicked()
    {
        // Passes null because DeterminedButtonClicked does not read the gesture.
        DeterminedButtonClicked(null);
    }

    private IEnumerator EndDetermined()
    {
        float audioLength = 0;

        AlarmAnimator.enabled = true;

        // The 60-second shake outlasts the whole sequence and is stopped by DOKill before the
        // level finishes.
        Camera.main.gameObject.transform.DOShakePosition(60, 3, 20);
        DetermineAlarmRingSound.Play();

        if (GameplayManager.Instance != null && !GameplayManager.Instance.CannotVibrate)
        {
            GameplayManager.Instance.VibrateSuper();
        }

        yield return new WaitForSeconds(1);

        audioLength = GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);

        if (GameplayManager.Instance != null && !GameplayManager.Instance.CannotVibrate)
        {
            GameplayManager.Instance.VibrateSuper();
        }

        yield return new WaitForSeconds(audioLength + 1);

        audioLength = GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1);

        if (GameplayManager.Instance != null && !GameplayManager.Instance.CannotVibrate)
        {
            GameplayManager.Instance.VibrateSuper();
        }

        yield return new WaitForSeconds(audioLength + 1);

        audioLength = GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(2);

        if (GameplayManager.Instance != null && !GameplayManager.Instance.CannotVibrate)
        {
            GameplayManager.Instance.VibrateSuper();
        }

        yield return new WaitForSeconds(audioLength);

        DeterminedFur.BreakFromRoot();
        DeterminedFur.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.gravityScale = 3;
        });

        GameplayManager.Instance.CaptureSharingSreenShoot(0.8f);


        yield return new WaitForSeconds(audioLength + 4);

        Camera.main.gameObject.transform.DOKill();
        DetermineAlarmRingSound.Stop();
        AlarmAnimator.enabled = false;
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    //Accelerometer Detect

    private float _determineTimer;
    private int _currentDeterminedDialogueIndex;

    private void Start()
    {
        // With a 1/60 s interval and a 1 s kernel, the factor is about 0.0167. The low-pass value
        // therefore follows the raw acceleration slowly, tracking the device's steady tilt.
        lowPassFilterFactor = (accelerometerUpdateInterval / lowPassKernelWidthInSeconds);
        // Squared here so Update can compare it with sqrMagnitude: 1.8 becomes 3.24.
        shakeDetectionThreshold *= shakeDetectionThreshold;
        lowPassValue = Input.acceleration;
        _currentDeterminedDialogueIndex = 0;

    }

    private float _determinedAlarmSpeed;

    private float accelerometerUpdateInterval = (1.0f / 60.0f);
    private float lowPassKernelWidthInSeconds = 1f;
    private float lowPassFilterFactor;
    private Vector3 lowPassValue;
    private float shakeDetectionThreshold = 1.8f;

    private void Update()
    {
        // In toilet mode, the stressed fur loses 10% of its velocity each frame until it breaks or
        // the level ends.
        if (GameplayManager.Instance.ClipControl.ToiletMode && !StressedRootNode.BrokenFromRoot &&
            !GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            StressedRootNode.RigidBody2D.velocity *= 0.9f;
            StressedRootNode.ChildrenNodes.ForEach(n =>
            {
                n.Rigidbody2D.velocity *= 0.9f;
            });
        }

        if (_startedDeterminedDetection)
        {
            Vector3 acceleration = Input.acceleration;
            lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
            // Subtracting the slow average leaves only sudden changes, so holding the device
            // tilted does not count as shaking.
            Vector3 deltaAcceleration = acceleration - lowPassValue;


            float accelerationSquareMagnitude = deltaAcceleration.sqrMagnitude;
            if (accelerationSquareMagnitude >= shakeDetectionThreshold)
            {
                HintIcon.SetActive(false);

                _determineTimer -= Time.deltaTime;

                if (_determineTimer <= 0)
                {
                    _currentDeterminedDialogueIndex++;

                    if (_currentDeterminedDialogueIndex == 3)
                    {
                        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(_currentDeterminedDialogueIndex - 1);
                        _determineTimer = 9999999f;
                        StartCoroutine(DropDetermineFurDelay());
                        _determinedAlarmSpeed = 1f;
                    }
                    else if (_currentDeterminedDialogueIndex < 3)
                    {
                        _determineTimer = 0.5f;
                        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(_currentDeterminedDialogueIndex - 1);
                    }

                }

                // Vibrates while shaking, but only until the third step.
                if (_currentDeterminedDialogueIndex < 3 && GameplayManager.Instance != null && !GameplayManager.Instance.CannotVibrate)
                {
                    GameplayManager.Instance.VibrateSuper();
                }
            }
            else
            {
                // The hint returns when shaking stops before the third step and stays hidden after
                // it.
                if (_currentDeterminedDialogueIndex < 3)
                {
                    HintIcon.SetActive(true);
                }
                else
                {
                    HintIcon.SetActive(false);
                }
            }

            // Below a squared delta of 1, the alarm speed falls by one per second. Above it, the
            // speed rises by half the squared delta per second, so a value of 4 adds 2 per second.
            // The result is then clamped to 0 to 1.
            if (accelerationSquareMagnitude < 1f)
            {
                _determinedAlarmSpeed -= Time.deltaTime;

            }
            else
            {
                _determinedAlarmSpeed += accelerationSquareMagnitude / 2f * Time.deltaTime;
            }

            _determinedAlarmSpeed = Mathf.Clamp(_determinedAlarmSpeed, 0f, 1f);

            // Volume is half the speed, so at most 0.5. It goes silent once the third step is
            // reached, while the animator keeps the speed.
            DetermineAlarmRingSound.volume = _determinedAlarmSpeed * 0.5f;

            if (_currentDeterminedDialogueIndex >= 3)
            {
                DetermineAlarmRingSound.volume = 0;
            }

            AlarmAnimator.SetFloat("Speed", _determinedAlarmSpeed);
        }

        if (_inAngryLevel)
        {
            if (!_calmed)
            {
                // Colour and particle size follow the remaining cooldown: with 5 s left the colour
                // is halfway between calm and angry, and the particle size is 6 × 5 / 10 = 3.
                var currentColor = Color.Lerp(CalmFurColor, AngryFurColor, _currentAngryFurCooldown / AngryFurCooldownTime);
                AngryFur.ChildrenNodes.ForEach(n =>
                {
                    n.SpriteRenderers.ForEach(r => { r.color = currentColor; });
                });

                var particleSize = 6f * _currentAngryFurCooldown / AngryFurCooldownTime;

                if (AngerFurParticleSystems != null)
                {
                    AngerFurParticleSystems.ForEach(p =>
                    {
                        var main = p.main;
                        main.startSizeMultiplier = particleSize;
                    });
                }
            }

            


            if (!_calmed && _currentAngryFurCooldown <= 0)
            {
                GameplayManager.Instance.HideHintText();
                AngryFur.ChangeCannotBePulled(false);
                GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(3);
                _calmed = true;
                AngerFurParticleSystems.ForEach(p => { p.gameObject.SetActive(false); });
                AngryFireAmbientAudioSource.Stop();
                AngryClamDownAudioSource.Stop();
            }

            _currentAngryFurCooldown -= Time.deltaTime;
            _currentangryDialogueCooldown -= Time.deltaTime;

            // The calm-down sound starts when less than 5 seconds remain and stops whenever a
            // touch pushes the cooldown back to 5 or more.
            if (!_calmed && !AngryClamDownAudioSource.isPlaying && _currentAngryFurCooldown < 5)
            {
                AngryClamDownAudioSource.Play();
            }
            else if (_currentAngryFurCooldown >= 5)
            {
                AngryClamDownAudioSource.Stop();
            }

            // Calm-down volume is 0.5 with 5 s left and falls to 0 at zero, while the fire
            // ambience scales down from 1 at the full 10 s.
            AngryClamDownAudioSource.volume = _currentAngryFurCooldown / 5f * 0.5f;
            AngryFireAmbientAudioSource.volume = _currentAngryFurCooldown / AngryFurCooldownTime;

        }

        if (_hurryLevel)
        {
            // The shaver sound follows the charger: it starts when charging begins and is not
            // already playing, and stops when charging ends.
            if (ShaverCharger.Charging && !HurryShaverAudioSource.isPlaying)
            {
                HurryShaverAudioSource.Play();
            }
            else if(!ShaverCharger.Charging)
            {
                HurryShaverAudioSource.Stop();
            }
        }

    }
}
