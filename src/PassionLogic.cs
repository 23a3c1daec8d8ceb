/*
 * Holds the scripted behaviour for several level themes built from fur chains: a fish on a line
 * that leaps once cut, light bulbs that light up, three paint brushes that trace paths, a key
 * whose fall ends the thinking dialogue, motivated fur that drifts until it crosses a height line
 * and respawns, and an achievement unlock. The public methods receive a fur root, and sometimes a
 * child node and its index. They respond by switching joints, gravity and velocities, starting
 * DOTween tweens and coroutines, playing sounds and calling GameplayManager, for example
 * FinishLevel. Counter fields gate one-time events, and the Update timer paces vibration while the
 * fish string is touched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class PassionLogic : MonoBehaviour
{
    #region Script members

    #region Motivated

    public List<Transform> MotivatedFurSpawnPoints;

    public FurRootNode FurMotivatedPrefab;

    /// <summary>
    /// Starts true, so motivated fur does not move until StartMotivated clears it after one second.
    /// SpawnNextMotivatedFur sets it again for the 2.8 s respawn sequence, which pauses the drift
    /// of every motivated fur in MotivatedFurFixedUpdate.
    /// </summary>
    bool _initializingMotivateFur = true;

    #endregion

    #region Thoughts

    public GameObject FishPopEffect;

    /// <summary>
    /// Set once the key's first node falls to y = -15; it stops PlayThinkingDialoguesHelper from
    /// showing further lines.
    /// </summary>
    bool _keyPopped;

    Passion_Action_Clock _passion_Action_Clock_cache;

    #endregion

    #region Unknown

    public AudioClip FishPopSound;

    public SpriteRenderer LighBulbHalo;

    public AudioClip LighUpAudioClip;

    public GameObject PassionSunGameObject;

    public SpriteRenderer SunSprite1;

    public SpriteRenderer SunSprite2;

    public AudioSource PassionBgm;

    public List<Transform> PassionPaintPath1;

    public List<Transform> PassionPaintPath2;

    public List<Transform> PassionPaintPath3;

    public List<AudioClip> PaintingWooHooAudioClips;

    #endregion

    #region Thought action

    /// <summary>
    /// Counts brushes that reached the end of their path. The third one triggers the level finish,
    /// and the count is never reset, so that happens once.
    /// </summary>
    int _passionFinishedDrawingCount;

    #endregion

    /// <summary>
    /// Each respawn of motivated fur raises this, up to 4, and each step lowers the drift speed by
    /// 2: 15, 13, 11, 9, then 7.
    /// </summary>
    int _motivatedFailedCount;

    #endregion

    /// <summary>
    /// Seconds between heavy vibrations while the fish string is held.
    /// </summary>
    float _fishVibrationInterval = 1.5f;

    public void PlayThinkingDialogues(float delay, float interval)
    {
        StartCoroutine(PlayThinkingDialoguesHelper(delay, interval));
    }

    /// <summary>
    /// Waits for delay, then shows at most three lines. Each wait is interval plus the value
    /// returned by ShowNextMenuDialogueText, so a line returning 2 with interval 1 holds for 3 s.
    /// The loop ends early once the key has popped or the level has finished.
    /// </summary>
    IEnumerator PlayThinkingDialoguesHelper(float delay, float interval)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < 3; i++)
        {
            if (_keyPopped || GameplayManager.Instance.CurrentGameLevel.LevelFinished)
            {
                break;
            }

            float time = GameplayManager.Instance.CurrentGameLevel.ShowNextMenuDialogueText();
            yield return new WaitForSeconds(interval + time);
        }

    }

    public void StartMotivated()
    {
        StartCoroutine(StartMotivatedHelper());
    }

    IEnumerator StartMotivatedHelper()
    {
        yield return new WaitForSeconds(1.0f);

        _initializingMotivateFur = false;
    }

    #region Fish

    bool _touchingFishString;

    public FishNodeLogic FishNodeLogic;
    /// <summary>
    /// Zeroing the timer means the first heavy vibration in Update comes a full interval after the
    /// touch, not at once.
    /// </summary>
    public void TouchFishString(FurRootNode rootNode, GameObject clipObject)
    {
        _fishVibrationTimer = 0;
        _touchingFishString = true;
    }

    /// <summary>
    /// Stops the Update vibration; the timer reset keeps a stale count from carrying into the next
    /// touch.
    /// </summary>
    public void LeaveTouchFishString(FurRootNode rootNode, GameObject clipObject)
    {
        _fishVibrationTimer = 0;
        _touchingFishString = false;
    }

    /// <summary>
    /// The first child holds the fish and is kept in FishNodeLogic, so FishJump can spawn its pop
    /// effects at the fish. Enabling every FixedJoint2D makes the line rigid before it is flung
    /// sideways at a random speed between -50 and 100. Then the jump and the delayed anger line
    /// start.
    /// </summary>
    public void FurBreakFromRootFishPoped(FurRootNode rootNode)
    {
        GameplayManager.Instance.HideHintText();
        FishNodeLogic = rootNode.ChildrenNodes[0].GetComponent<FishNodeLogic>();
        Instantiate(FishPopEffect, FishNodeLogic.FishPosition.position, Quaternion.identity);
        rootNode.ChildrenNodes.ForEach(n => n.FixedJoint2D.enabled = true);
        rootNode.RigidBody2D.velocity = new Vector2(UnityEngine.Random.Range(-50f, 100f), 0f);
        AudioManager.Instance.PlaySoundEffect(FishPopSound, 1f);
        StartCoroutine(FishJump(rootNode));

        StartCoroutine(AngerDialogueDelay());

        GameplayManager.Instance.CaptureSharingSreenShoot(0.3f);
    }

    #endregion

    #region Fish

    /// <summary>
    /// The one-frame wait lets the sideways velocity apply before gravity rises to 1.5. For 20
    /// frames it adds an upward speed of 350 × count / 20, from 350 and 332.5 down to 17.5, which
    /// is 3675 in all. After that it hops once a second with no exit: odd hops go right and even
    /// ones left, by 600 to 800 each. FinishLevel runs on the fifth pass, about four seconds in,
    /// and never again; sound and vibration stop once the level is finished.
    /// </summary>
    IEnumerator FishJump(FurRootNode rootNode)
    {
        yield return new WaitForSeconds(Time.deltaTime);
        rootNode.RigidBody2D.gravityScale = 1.5f;
        rootNode.ChildrenNodes.ForEach(n => n.Rigidbody2D.gravityScale = 1.5f);
        int count = 20;
        float force = 350;
        while (count > 0)
        {
            rootNode.RigidBody2D.velocity += new Vector2(0f, force * count / 20);
            count -= 1;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        int finishLevelCount = 0;
        while (true)
        {
            if (finishLevelCount == 4)
            {
                GameplayManager.Instance.CurrentGameLevel.FinishLevel();
            }
            finishLevelCount += 1;
            yield return new WaitForSeconds(1f);
            if (!GameplayManager.Instance.CurrentGameLevel.LevelFinished)
            {
                AudioManager.Instance.PlaySoundEffect(FishPopSound, 1f);
            }
            Instantiate(FishPopEffect, FishNodeLogic.FishPosition.position, Quaternion.identity);
            rootNode.RigidBody2D.velocity += new Vector2((finishLevelCount % 2 == 1 ? 1 : -1) * UnityEngine.Random.Range(600f, 800f), UnityEngine.Random.Range(2000, 2000));
            if (GameplayManager.Instance.CurrentGameLevel != null && !GameplayManager.Instance.CurrentGameLevel.LevelFinished)
            {
                GameplayManager.Instance.CurrentGameLevel.VibrateDeviceMedium();
            }
        }
    }

    /// <summary>
    /// Shows dialogue 1 0.8 s after the fish pops.
    /// </summary>
    IEnumerator AngerDialogueDelay()
    {
        yield return new WaitForSeconds(0.8f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1);
    }

    #endregion

    #region Unknown

    /// <summary>
    /// Counts popped bulbs; only the first and second pops have extra effects.
    /// </summary>
    int _lighBulbPoppedCount;

    /// <summary>
    /// Every pop turns on the root's GameObjectParam1. The first shows dialogue 0. The second hides
    /// the hint, shows dialogue 1 at once and fades the halo in over 0.5 s after a 0.5 s delay; the
    /// light-up sound and screenshot wait for that fade to complete. Later pops only activate the
    /// object.
    /// </summary>
    public void PopLightBulb(FurRootNode rootNode)
    {
        ++_lighBulbPoppedCount;
        rootNode.GameObjectParam1.SetActive(true);

        if (_lighBulbPoppedCount == 1)
        {
            GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
        }

        if (_lighBulbPoppedCount == 2)
        {
            GameplayManager.Instance.HideHintText();
            
            LighBulbHalo.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.5f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect(LighUpAudioClip, 1f);
                GameplayManager.Instance.CaptureSharingSreenShoot(1.5f);
            });
            
            GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1);
        }
    }

    #endregion

    #region Rope

    /// <summary>
    /// Halves the scale of every node except the first five and last five. With FurLength 20,
    /// indices 5 to 14 shrink; with 10 or fewer, nothing changes.
    /// </summary>
    public void OnChildNodeSpawnedFishingLineScale(FurRootNode rootNode, FurChildNode childNode, int index)
    {
        if (index >= 5 && index < rootNode.FurLength - 5)
        {
            childNode.transform.localScale = 0.5f * childNode.transform.localScale;
        }
    }

    #endregion

    #region Passion

    /// <summary>
    /// Only the last node gets a brush. FloatParam1, truncated to an int, picks path 1, 2 or 3,
    /// whose world positions are copied at spawn; any other value leaves the brush without a path.
    /// </summary>
    public void OnChildNodeSpawnedAssignColor(FurRootNode rootNode, FurChildNode childNode, int index)
    {
        if (index == rootNode.FurLength - 1)
        {
            if ((int)rootNode.FloatParam1 == 1)
            {
                childNode.GetComponentInChildren<PassionPaintBrush>().OnSpawned(rootNode, PassionPaintPath1.Select(p => p.position).ToList());
            }
            else if ((int)rootNode.FloatParam1 == 2)
            {
                childNode.GetComponentInChildren<PassionPaintBrush>().OnSpawned(rootNode, PassionPaintPath2.Select(p => p.position).ToList());
            }
            else if ((int)rootNode.FloatParam1 == 3)
            {
                childNode.GetComponentInChildren<PassionPaintBrush>().OnSpawned(rootNode, PassionPaintPath3.Select(p => p.position).ToList());
            }
        }
    }

    public void StartPassion()
    {
        StartCoroutine(StartPassionHelper());
    }

    /// <summary>
    /// DOFade on an AudioSource tweens its volume, so the music rises to full over 2 s, starting
    /// one second after StartPassion.
    /// </summary>
    IEnumerator StartPassionHelper()
    {
        yield return new WaitForSeconds(1f);

        PassionBgm.Play();
        PassionBgm.DOFade(1f, 2).SetEase(Ease.InSine);

        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
    }

    /// <summary>
    /// Fades the music out over 1 s, delayed by the level's finish delay time.
    /// </summary>
    public void EndPassion()
    {
        PassionBgm.DOFade(0, 1).SetDelay(GameplayManager.Instance.CurrentGameLevel.LevelFinishDelayTime)
            .SetEase(Ease.InSine);
    }

    #endregion

    #region Thought

    public Color KeyNodeLerpFromColor;

    public Color KeyNodeLerpToColor;

    /// <summary>
    /// Fixed joints lock the chain into one rigid shape, and zero velocity and gravity stop it
    /// where it broke. Half a second later, PassionBrushDisableJoint swaps the fixed joints for
    /// distance joints. Meanwhile the brush at the last node follows its path, and the callback
    /// counts finished brushes. When the third finishes, it takes a screenshot, fades both sun
    /// sprites in and finishes the level.
    /// </summary>
    public void FurBreakFromRootStartPainting(FurRootNode rootNode)
    {
        rootNode.ChildrenNodes.ForEach(c => c.FixedJoint2D.enabled = true);
        rootNode.RigidBody2D.velocity = Vector2.zero;
        rootNode.RigidBody2D.gravityScale = 0f;
        foreach (FurChildNode n in rootNode.ChildrenNodes)
        {
            n.Rigidbody2D.velocity = Vector2.zero;
            n.Rigidbody2D.gravityScale = 0f;
        }
        StartCoroutine(PassionBrushDisableJoint(rootNode));
        if (PaintingWooHooAudioClips.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so any clip in the list may play.
            AudioManager.Instance.PlaySoundEffect(PaintingWooHooAudioClips[UnityEngine.Random.Range(0, PaintingWooHooAudioClips.Count)], 1f);
        }
        rootNode.LastNode.GetComponentInChildren<PassionPaintBrush>().StartPainting(() =>
        {
            _passionFinishedDrawingCount++;
            if (_passionFinishedDrawingCount == 3)
            {
                GameplayManager.Instance.CaptureSharingSreenShoot(1.5f);
                SunSprite1.DOFade(1f, 1f).SetEase(Ease.InSine);
                SunSprite2.DOFade(1f, 1f).SetEase(Ease.InSine);
                GameplayManager.Instance.CurrentGameLevel.FinishLevel();
            }
        });
    }

    /// <summary>
    /// Velocity and gravity are zeroed again with the joint swap, so the looser chain starts from
    /// rest while the brush drags its tip.
    /// </summary>
    IEnumerator PassionBrushDisableJoint(FurRootNode rootNode)
    {
        yield return new WaitForSeconds(0.5f);
        foreach (FurChildNode n in rootNode.ChildrenNodes)
        {
            n.DistanceJoint2D.enabled = true;
            n.FixedJoint2D.enabled = false;
            n.Rigidbody2D.velocity = Vector2.zero;
            n.Rigidbody2D.gravityScale = 0f;
        }
    }

    /// <summary>
    /// Removes gravity from the whole broken chain, so it no longer falls.
    /// </summary>
    public void FurBreakFromRootSlowDownFur(FurRootNode rootNode)
    {
        rootNode.RigidBody2D.gravityScale = 0f;
        rootNode.ChildrenNodes.ForEach(n => n.Rigidbody2D.gravityScale = 0f);
    }

    #endregion

    #region MotivatedFur


    /// <summary>
    /// Runs each physics step for one motivated fur. It waits while respawning or initializing.
    /// Once the fur's local y reaches 82, it deactivates the fur and spawns the next. Otherwise,
    /// unless the fur is held by the clip or broken, it pushes the root and all children opposite
    /// to GrowDirection.
    /// </summary>
    public void MotivatedFurFixedUpdate(FurRootNode rootNode)
    {
        if (_initializingMotivateFur)
        {
            return;
        }

        if (!GameplayManager.Instance.CurrentGameLevel.Initialized || !rootNode.IsFurInitialized)
        {
            return;
        }

        if (!rootNode.Deactivated && !rootNode.BrokenFromRoot && rootNode.transform.localPosition.y >= 82f)
        {
            rootNode.Deactivate(true);

            SpawnNextMotivatedFur();

            return;
        }

        if (rootNode.TouchingByClip || rootNode.BrokenFromRoot)
        {
            return;
        }

        // Only an already deactivated fur gets here above 82, and it must not be pushed further.
        if (rootNode.transform.localPosition.y > 82f)
        {
            return;
        }
        
        rootNode.ActAsPrefab = false;
        // The speed is 15 minus 2 per failure: after two respawns it is 11, which moves each body
        // 0.22 units in a 0.02 s step.
        Vector2 targetVelocity = rootNode.GrowDirection.normalized * -(15 - _motivatedFailedCount * 2);
        // The Y freeze is lifted only while positions are written and is put back afterwards, so
        // between steps physics cannot move the nodes vertically.
        rootNode.ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation);
        rootNode.RigidBody2D.position = (Vector2)rootNode.transform.position + targetVelocity * Time.fixedDeltaTime;
        foreach (var c in rootNode.ChildrenNodes)
        {
            c.Rigidbody2D.position = (Vector2)c.transform.position + targetVelocity * Time.fixedDeltaTime;
        }
        rootNode.ChildrenNodes.ForEach(c => c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
    }

    /// <summary>
    /// Raising the failure count slows the next fur, and setting the gate halts all drift until the
    /// helper clears it.
    /// </summary>
    public void SpawnNextMotivatedFur()
    {
        if (_motivatedFailedCount < 4)
        {
            _motivatedFailedCount += 1;
        }
        _initializingMotivateFur = true;
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(2);
        StartCoroutine(SpawnNextMotivatedFurHelper());
    }

    /// <summary>
    /// After 1 s a new fur appears at a random spawn point, parented here and initialized. One
    /// second later dialogue 3 shows, and 0.8 s after that drift resumes.
    /// </summary>
    IEnumerator SpawnNextMotivatedFurHelper()
    {
        yield return new WaitForSeconds(1f);
        var nextSpawnPoint = MotivatedFurSpawnPoints[UnityEngine.Random.Range(0, MotivatedFurSpawnPoints.Count)];
        FurRootNode nextMotivatedFur = Instantiate(FurMotivatedPrefab, nextSpawnPoint.position, Quaternion.identity);
        nextMotivatedFur.transform.parent = transform;
        nextMotivatedFur.InitializeFur();

        yield return new WaitForSeconds(1f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(3);

        yield return new WaitForSeconds(0.8f);
        _initializingMotivateFur = false;
    }

    #endregion

    #region Key with Thoughts

    /// <summary>
    /// Index 0 keeps its prefab colour; the others get the lerped colour with alpha forced to 1.
    /// </summary>
    public void OnKeyNodeSpawn(FurRootNode rootNode, FurChildNode childNode, int index)
    {
        if (index == 0)
        {
            return;
        }

        // The factor falls from near 1 after the root towards 0 at the tip, so the nodes shade
        // from KeyNodeLerpToColor to KeyNodeLerpFromColor.
        Color lerpColor = Color.Lerp(KeyNodeLerpFromColor, KeyNodeLerpToColor, (rootNode.FurLength - index) / rootNode.FurLength);
        childNode.SpriteRenderers[0].color = new Color(lerpColor.r, lerpColor.g, lerpColor.b, 1.0f);
    }

    /// <summary>
    /// Keeps vertical speed, clears horizontal speed, sets gravity to 2 and turns colliders off, so
    /// the key chain drops straight down and passes through everything.
    /// </summary>
    public void DetachKey(FurRootNode rootNode)
    {
        GameplayManager.Instance.HideHintText();
        rootNode.RigidBody2D.velocity = new Vector2(0f, rootNode.RigidBody2D.velocity.y);
        rootNode.RigidBody2D.gravityScale = 2f;
        rootNode.ChildrenNodes.ForEach(c => c.Rigidbody2D.velocity = new Vector2(0f, c.Rigidbody2D.velocity.y));
        rootNode.ChildrenNodes.ForEach(c => c.Rigidbody2D.gravityScale = 2f);
        rootNode.ChildrenNodes.ForEach(c => c.Collider2D.enabled = false);
        StartCoroutine(DetachKeyHelper(rootNode));
    }

    /// <summary>
    /// Polls about once per frame until the first node falls to y = -15 or below. It then marks the
    /// key as popped, which ends the thinking dialogues, and hands off to ThoughtsKeyLogic once.
    /// </summary>
    IEnumerator DetachKeyHelper(FurRootNode rootNode)
    {
        while (true)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            if (rootNode.FirstNode.transform.position.y <= -15f)
            {
                _keyPopped = true;
                rootNode.FirstNode.GetComponent<ThoughtsKeyLogic>().DetachKey();
                break;
            }
        }
    }

    #endregion

    float _fishVibrationTimer = 0;

    /// <summary>
    /// The timer always advances. While the string is touched and the level runs, a heavy vibration
    /// fires each time the timer reaches 1.5 s.
    /// </summary>
    void Update()
    {
        if (_touchingFishString && _fishVibrationTimer >= _fishVibrationInterval &&
            GameplayManager.Instance.CurrentGameLevel != null &&
            !GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            _fishVibrationTimer = 0;
            GameplayManager.Instance.CurrentGameLevel.VibrateDeviceHeavy();
        }

        _fishVibrationTimer += Time.deltaTime;
    }

    #region Achievement

    public TextMesh AchievementTextMesh;

    public FurRootNode AchievementRootNode;

    public GameObject AchievementBackUpAnimation;

    public AudioClip UnlockAchievementAudioClip;

    /// <summary>
    /// Stops the chain and gives it normal gravity so it drops; after 1 s the helper handles the
    /// unlock.
    /// </summary>
    public void AchievementBreakFromRoot(FurRootNode rootNode)
    {
        GameplayManager.Instance.HideHintText();
        rootNode.RigidBody2D.velocity = Vector2.zero;
        rootNode.RigidBody2D.gravityScale = 1f;
        rootNode.ChildrenNodes.ForEach(n =>
        {
            n.Rigidbody2D.velocity = Vector2.zero;
            n.Rigidbody2D.gravityScale = 1f;
        });

        StartCoroutine(AchievementBreakFromRootHelper());
    }

    /// <summary>
    /// With a logged-in social platform, it reports full progress and, on success, finishes the
    /// level with a screenshot. On failure or without login, it plays the sound and the backup
    /// animation itself. The played flag is saved as soon as the report is sent, whether or not the
    /// callback has run.
    /// </summary>
    IEnumerator AchievementBreakFromRootHelper()
    {
        yield return new WaitForSeconds(1.0f);

        if (GameplayManager.Instance.SocialPlatformLogged)
        {
            Social.ReportProgress("achievement", 100, result =>
            {
                if (result)
                {
                    GameplayManager.Instance.CurrentGameLevel.FinishLevel();
                    GameplayManager.Instance.CaptureSharingSreenShoot(1f);
                }
                else
                {
                    GameplayManager.Instance.CaptureSharingSreenShoot(1.5f);
                    AudioManager.Instance.PlaySoundEffect(UnlockAchievementAudioClip, 0.5f);
                    AchievementBackUpAnimation.SetActive(true);
                    GameplayManager.Instance.CurrentGameLevel.FinishLevel();
                }
            });
        }
        else
        {
            GameplayManager.Instance.CaptureSharingSreenShoot(1.5f);
            AudioManager.Instance.PlaySoundEffect(UnlockAchievementAudioClip, 0.5f);
            AchievementBackUpAnimation.SetActive(true);
            GameplayManager.Instance.CurrentGameLevel.FinishLevel();
        }
        
        PlayerPrefs.SetInt("PlayedAchievementLevel", 1);
        PlayerPrefs.Save();
    }

    public void StartAchievement()
    {
        // Sets the font for the current language and its material, since a TextMesh draws with its
        // renderer's material. Then it sets the localized text, hides the backup animation and
        // activates the achievement fur.
        AchievementTextMesh.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage];
        MeshRenderer meshRenderer = AchievementTextMesh.GetComponentInChildren<MeshRenderer>();
        meshRenderer.material = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage].material;
        AchievementTextMesh.text = AutoLocalization.LocalizationData.Entity.GetLocalizedText("achievement_unlocked");
        AchievementBackUpAnimation.gameObject.SetActive(false);
        ShowAchievementFur();
    }

    void ShowAchievementFur()
    {
        AchievementRootNode.Activate();
    }

    /// <summary>
    /// Only success changes the flag; a failed login leaves it as it was.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            GameplayManager.Instance.SocialPlatformLogged = true;
        }
    }

    #endregion
}
