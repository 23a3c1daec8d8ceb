/*
 * Runs the scripted reactions of five fur scenarios: love, happy, surprise, kind and fun. Fur
 * roots and their nodes call it on activation, update, clip contact and breaking from the root. In
 * love, heart nodes are chained so a held clip moves the focus from the last child toward the
 * first, and finishing fades the body, scatters the hearts and runs timed dialogue into purchase
 * and rating panels. The happy fur shakes until a clip breaks it, which releases its face with a
 * laugh. Fun runs a coroutine of shooting and ship spawning until the score reaches 1000.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HappyLogic : MonoBehaviour
{
    #region Love Related
    // Love Fur related:
    // Hierarchy Fur
    //                      Heart   Heart Heart Heart Heart  Heart    Heart
    //                      Ball    Ball  Ball  Ball  Ball   Ball     Ball
    // Main Body，
    public FurRootNode HeartRootNode;

    // 心跳动画连接
    public HeartNodeLogic CurrentHeartNodeLogic;

    // 7个心型结点
    public List<HeartNodeLogic> HeartFurLogics;

    // 是否在TapToFocus
    bool _focusing;

    // 偏暗红色的爱心粒子效果
    public ParticleSystem LoveParticle;

    // 粉红色背景
    public SpriteRenderer LoveBackground;

    // The body color
    public SpriteRenderer LoveSkinSprite;

    // 中Duck和Sticky都是 Sprite模式，用两张不同的图，仿造实现手皮效果
    public JellySprite LoveSkinJellySprite;

    // 完成游戏时触发
    public AudioClip LoveFinishFocusAudioClip;

    // 是否已完成本关游戏目标
    bool _loveFinishedFocus;

    #endregion

    #region General

    // 用于本关游戏结束时的黑场过场动画
    public SpriteRenderer FinishLevelCover;

    #endregion

    #region HappyFur Related

    // Hierarchy Fur
    // Happy Head   Happy Face  Happy Face  Happy Face  Happy Face  Happy Face  Happy Face
    // Main Body，the following is ordered from first node (nodeIndex 0) to last node (NodeIndex equals to FurLength - 1

    // HappyFur Background Music
    public AudioSource HappyBGM;

    // Happy Laugh audio source when fur break
    public List<AudioSource> HappyLaughAudioSources;

    // Hap笑脸出生的位置 left and right
    public Transform HappyFaceSpawnPointLeft;
    public Transform HappyFaceSpawnPointRight;

    // Prefab
    public HappyNodeLogic HappyFacePrefab;

    // 地面
    public GameObject HappyGroundGameObject;

    // 当前的fur break index
    int _happyFurBreakIndex;

    // 笑脸随机出的颜色
    public List<Color> FaceColors;

    #endregion

    #region Surprise Related

    // 礼炮声
    public AudioClip SurpriseCheersAudioClip;

    // 喇叭声
    public AudioClip SurpriseHornAudioClip;

    // 枪声
    public AudioClip SurpriseGunAudioClip;

    // 礼炮效果
    public GameObject SurpriseEffect;

    public GameObject SurpriseEffect2;
    public GameObject SurpriseEffect3;

    #endregion

    #region Kind Related

    // 生下钻石时播放的声音
    public AudioSource ChickSoundAudioSource;

    // Hierarchy Fur
    //                                                     Kind Head Kind Last Node    Kind Node Kind Node  Kind Node  Kind Node Kind Node  Kind Node  Kind Node Kind Node  Kind First Node
    //                         Kind Final Destination      Middle Body                                                                           Collider
    // Main Body，the following is ordered from first node (nodeIndex 0) to last node (NodeIndex equals to FurLength - 1

    // Children Node 的根节点
    public FurRootNode KindFurRootNode;

    // 钻石夹判定
    public KindLiftLogic KindLiftLogic;

    // The final destination of a lifted chick
    public Transform ChickFinalDestination;

    #endregion

    #region Fun Related

    // 游戏完成时触发的声音
    public AudioClip FunVictoryAudioClip;


    // Hierarchy Fur
    //                     Fun Gun(Spawn enemies)
    //                     Fun Node     Fun Node    Fun Node    Fun Node     Fun Node     Fun Node    Fun Node    Fun Node    Fun Node    Fun Node     Main Body
    //                     Fun Gift     Ship        Ship        Ship         Ship         Ship        Ship        Ship        Ship        Ship         Fun Root

    // Hierarchy Fur Root
    public FurRootNode FunRootNode;

    // 枪管判定
    public FunGunLogic FunGunLogic;

    // This is the prefab
    public FunEnemyShip FunEnemyShipPrefab;

    // 10 个飞船生成点
    public List<Transform> EnemyShipSpawnPoints;

    // 产生的飞船Keep ref
    public List<FunEnemyShip> EnemyShips;

    // 本局分数
    public int FunCurrentScore;

    // 游戏是否进行中
    bool _gameStarted;

    // 射击时间控制
    float _shootTimer;

    // Spawn飞船时间控制
    float _spawnEnemyTimer;

    // Clip在武器范围内？
    bool _clipTouchingFunFur;

    // 分数显示
    public TextMesh FunScoreTextMesh;

    // 获得了1000分，可以给地面装上碰撞体然后掉落产生撞击音了
    public Collider2D GroundCollider2D;

    #endregion

    #region Love

    /// <summary>
    /// 为每个心型子节点设置HappyLogic、RootNode以及前后结点，最后一个结点作为当前结点。
    /// </summary>
    /// <param name="rootNode"></param>
    public void OnHeartFurActivated(FurRootNode rootNode)
    {
        // Links the hearts into a chain that runs from the last child toward index 0: each node's
        // NextNode is the child before it and its PreviousNode the child after it. With seven
        // hearts, focus starts at index 6 and steps through 5, 4 and so on, and index 0 has no
        // NextNode, so the forward chain ends there. Neighbours are read at i + 1 and i - 1, so at
        // least two children are expected.
        for (int i = 0; i < rootNode.ChildrenNodes.Count; i++)
        {
            var heartNodeLogic = rootNode.ChildrenNodes[i].GetComponent<HeartNodeLogic>();
            heartNodeLogic.HappyLogic = this;
            heartNodeLogic.RootNode = rootNode;
            if (i == 0)
            {
                heartNodeLogic.PreviousNode = rootNode.ChildrenNodes[i + 1].GetComponent<HeartNodeLogic>();
            }
            else if (i == rootNode.ChildrenNodes.Count - 1)
            {
                heartNodeLogic.NextNode = rootNode.ChildrenNodes[i - 1].GetComponent<HeartNodeLogic>();
                // The last child becomes the starting heart, which OnLoveFocusStart resumes from
                // on the first touch.
                CurrentHeartNodeLogic = heartNodeLogic;
            }
            else
            {
                heartNodeLogic.PreviousNode = rootNode.ChildrenNodes[i + 1].GetComponent<HeartNodeLogic>();
                heartNodeLogic.NextNode = rootNode.ChildrenNodes[i - 1].GetComponent<HeartNodeLogic>();
            }
        }
    }

    /// <summary>
    /// Runs when a clip starts touching the love fur; the guards make repeated start signals and
    /// any signal after completion do nothing, so only one heart animation is driven at a time.
    /// </summary>
    public void OnLoveFocusStart(FurRootNode rootNode, GameObject clipObject)
    {
        if (_loveFinishedFocus)
        {
            return;
        }
        if (_focusing)
        {
            return;
        }
        _focusing = true;
        // The hearts update CurrentHeartNodeLogic themselves as focus advances or retreats, so a
        // new touch resumes from whichever heart the chain last reached.
        CurrentHeartNodeLogic.StartFocus();
    }

    /// <summary>
    /// Mirror of OnLoveFocusStart: releasing the clip reverses the current heart, which then passes
    /// the reversal back along PreviousNode links.
    /// </summary>
    public void OnLoveFocusEnd(FurRootNode rootNode, GameObject clipObject)
    {
        if (_loveFinishedFocus)
        {
            return;
        }
        if (!_focusing)
        {
            return;
        }
        _focusing = false;
        CurrentHeartNodeLogic.StartUnfocus();
    }

    /// <summary>
    /// Completes the love fur once; the flag set below makes any later call return at the top.
    /// </summary>
    public void LoveFurFinishedFocus(FurRootNode rootNode)
    {
        if (_loveFinishedFocus)
        {
            return;
        }
        GameplayManager.Instance.HideHintText();
        GameplayManager.Instance.CaptureSharingSreenShoot(0);
        LoveParticle.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect(LoveFinishFocusAudioClip, 1f);
        GameplayManager.Instance.CurrentGameLevel.VibrateDeviceHeavy();
        _loveFinishedFocus = true;
        // The jelly body's material alpha and the plain body sprite both fade to 0 over 3 seconds.
        // The jelly fade writes to sharedMaterial, which every renderer using that material sees,
        // and FinishLoveLevel sets that alpha back to 1.
        var jellyRenderer = LoveSkinJellySprite.GetComponent<Renderer>();
        DOTween.To(
            () => jellyRenderer.sharedMaterial.color,
            x => jellyRenderer.sharedMaterial.color = x,
            new Color(jellyRenderer.sharedMaterial.color.r, jellyRenderer.sharedMaterial.color.g,
                jellyRenderer.sharedMaterial.color.b, 0),
            3f
        ).SetEase(Ease.OutSine);
        // 3秒淡出
        LoveSkinSprite.DOColor(new Color(LoveSkinSprite.color.r, LoveSkinSprite.color.g, LoveSkinSprite.color.b, 0),
            3f).SetEase(Ease.OutSine);
        // Only the first heart gets the HeartBeat trigger, and it is also left out of the push
        // below.
        HeartRootNode.ChildrenNodes[0].gameObject.GetComponent<Animator>().SetTrigger("HeartBeat");
        // After the root is deactivated, each node's collider and both joints are turned off so
        // the hearts no longer hold each other.
        HeartRootNode.Deactivate(false);
        HeartRootNode.ChildrenNodes.ForEach(n =>
        {
            n.Collider2D.enabled = false;
            n.FixedJoint2D.enabled = false;
            n.DistanceJoint2D.enabled = false;
        });
        // 游戏完成后爱心组件可以Release了
        rootNode.ChangeCannotBePulled(false);
        // Every heart except index 0 gets its rotation frozen and is pushed up by 4000, with a
        // sideways force of 500 to 999 in a random direction, for example (-730, 4000).
        HeartRootNode.ChildrenNodes.GetRange(1, HeartRootNode.ChildrenNodes.Count - 1).ForEach(n =>
        {
            n.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
            n.Rigidbody2D.AddForce(new Vector2((Random.value > 0.5f ? 1 : -1) * Random.Range(500, 1000), 4000));
        });
        LoveBackground.DOColor(GameConstant.ThemeBgColor.Grateful, 3f).SetEase(Ease.OutSine);
        StartCoroutine(ShowLoveIAPMessagePart1());
    }

    /// <summary>
    /// Timeline: a 2 second pause, five lines at 4 seconds each and a 0.5 second blank, so the
    /// purchase panel opens about 22.5 seconds after the finish.
    /// </summary>
    IEnumerator ShowLoveIAPMessagePart1()
    {
        // Wait for a beat...
        yield return new WaitForSeconds(2f);
        yield return ShowLoveDialogues(0, 5);
        ShowLoveIAPPanel();
    }

    public void ShowLoveIAPPanel()
    {
        if (GameplayManager.Instance.IsMainLandChinaRegion())
        {
            GameplayManager.Instance.IAPPanel_China_Android.ShowPanel();
        }
        else
        {
            GameplayManager.Instance.IAPPanel.ShowPanel();
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key that was never set, so players who have not rated see
    /// the remaining dialogue and the rating panel, while the others go straight to the level
    /// finish.
    /// </summary>
    public void ShowDialogueSecondPart()
    {
        if (PlayerPrefs.GetInt("GameRated") == 0)
        {
            StartCoroutine(ShowLoveIAPMessagePart2());
        }
        else
        {
            GameplayManager.Instance.CurrentGameLevel.FinishLevel();
        }
    }

    IEnumerator ShowLoveIAPMessagePart2()
    {
        yield return ShowLoveDialogues(5, 8);
        ShowLoveRateGamePanel();
    }

    /// <summary>
    /// Shows the localized text for keys level_dialogue_&lt;LevelId&gt;_&lt;i&gt;, with i running
    /// from 'from' up to but not including 'to', holding each for 4 seconds; ShowLoveDialogues(0,
    /// 5) therefore takes 20 seconds plus the final 0.5 second pause.
    /// </summary>
    IEnumerator ShowLoveDialogues(int from, int to)
    {
        // 展示通关爱心对话
        for (int i = from; i < to; i++)
        {
            GameplayManager.Instance.ShowFullScreenDialogue(
                AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" +
                                                                          GameplayManager.Instance.CurrentGameLevel
                                                                              .LevelId + "_" + i));
            yield return new WaitForSeconds(4f);
        }

        // An empty string clears the dialogue before the next panel opens.
        GameplayManager.Instance.ShowFullScreenDialogue(string.Empty);
        yield return new WaitForSeconds(0.5f);
    }

    public void ShowLoveRateGamePanel()
    {
        GameplayManager.Instance.RateGamePanel.ShowPanel();
    }

    /// <summary>
    /// Fades the black cover in over 1 second, and only in its completion callback stops the
    /// particles, restores the shared jelly material's alpha to 1 and finishes the level, so the
    /// reset happens while the screen is covered.
    /// </summary>
    public void FinishLoveLevel()
    {
        FinishLevelCover.DOFade(1f, 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            // 还原不透明度
            LoveParticle.Stop();
            var jellyRenderer = LoveSkinJellySprite.GetComponent<Renderer>();
            jellyRenderer.sharedMaterial.color = new Color(jellyRenderer.sharedMaterial.color.r,
                jellyRenderer.sharedMaterial.color.g, jellyRenderer.sharedMaterial.color.b, 1);
            GameplayManager.Instance.CurrentGameLevel.FinishLevel();
        });
    }

    #endregion

    #region Happy

    /// <summary>
    /// fur未从根部断开时，lastNode（HappyHead）在原地左右来回震动，for an illusion of life
    /// </summary>
    /// <param name="rootNode"></param>
    public void HappyFurUpdate(FurRootNode rootNode)
    {
        // Once the fur is broken, the head is left to physics; before that, its velocity is
        // overwritten on every call, with y forced to 0. PingPong(t*8, 2) climbs from 0 to 2 and
        // back every 0.5 seconds, so x swings from +500 through 0 to -500; at t = 0.125 it is
        // exactly 0.
        if (rootNode.BrokenFromRoot)
        {
            return;
        }
        // 在原地微微左右震动
        rootNode.LastNode.Rigidbody2D.velocity =
            new Vector2(1 - Mathf.PingPong(Time.time * 8, 2), 0) * 500;
    }

    /// <summary>
    /// 子节点生成后，把最后一个子节点的笑脸颜色设为根节点的ColorParam1
    /// </summary>
    /// <param name="rootNode"></param>
    /// <param name="childNode"></param>
    /// <param name="index"></param>
    public void OnHappyNodeSpawned(
        FurRootNode rootNode, FurChildNode childNode, int index)
    {
        // FurLength is cast to int, so only the last spawned node matches: for a length of 7 that
        // is index 6.
        if (index == (int)rootNode.FurLength - 1)
        {
            childNode.GetComponentInChildren<HappyNodeLogic>().FaceSpriteRenderer.color = rootNode.ColorParam1;
        }
    }
    

    /// <summary>
    /// 夹子头碰到Happy Fur时，使其从根部断开
    /// </summary>
    /// <param name="rootNode"></param>
    /// <param name="clip"></param>
    public void OnClipHeadEnterHappyFur(FurRootNode rootNode, GameObject clip)
    {
        rootNode.BreakFromRoot();
    }

    /// <summary>
    /// 从根部断开后，启动最末端的笑脸，其余节点淡出，并播放下一段笑声
    /// </summary>
    /// <param name="rootNode"></param>
    public void HappyFurBreakFromRoot(FurRootNode rootNode)
    {
        // Start the motion for the last node
        rootNode.LastNode.GetComponentInChildren<HappyNodeLogic>().StartHappyNode();
        // Every node except the last fades its first sprite to transparent over 0.5 seconds,
        // leaving only the released face visible.
        rootNode.ChildrenNodes.GetRange(0, rootNode.ChildrenNodes.Count - 1).Select(c => c.SpriteRenderers[0]).ToList()
            .ForEach(r => r.DOFade(0f, 0.5f).SetEase(Ease.OutQuint));
        // Only the first four breaks play a laugh: each one starts the next of the four sources
        // and lowers its volume to 0.1 over 2 seconds. The index stops at 4, so a fifth break
        // plays nothing.
        if (_happyFurBreakIndex < 4)
        {
            HappyLaughAudioSources[_happyFurBreakIndex].Play();
            HappyLaughAudioSources[_happyFurBreakIndex].DOFade(0.1f, 2f).SetEase(Ease.InSine);
            _happyFurBreakIndex++;
        }
    }

    public IEnumerator SpawnHappyFaces()
    {
        // Turns the glow filter on at intensity 0 and raises it to 0.3 over 3 seconds, while all
        // four laugh sources return to full volume.
        GameplayManager.Instance.CameraFilterPack_Glow_GlowEffect.enabled = true;
        GameplayManager.Instance.CameraFilterPack_Glow_GlowEffect.Intensity = 0;
        DOTween.To(
            () => GameplayManager.Instance.CameraFilterPack_Glow_GlowEffect.Intensity,
            x => GameplayManager.Instance.CameraFilterPack_Glow_GlowEffect.Intensity = x,
            0.3f,
            3f
        ).SetEase(Ease.InSine);
        GameplayManager.Instance.CaptureSharingSreenShoot(3);
        HappyLaughAudioSources[0].DOFade(1f, 3f).SetEase(Ease.InSine);
        HappyLaughAudioSources[1].DOFade(1f, 3f).SetEase(Ease.InSine);
        HappyLaughAudioSources[2].DOFade(1f, 3f).SetEase(Ease.InSine);
        HappyLaughAudioSources[3].DOFade(1f, 3f).SetEase(Ease.InSine);
        // 30 rounds 0.25 seconds apart, each spawning one face on each side: 60 faces over 7.5
        // seconds. The left face is pushed right and up, the right one left and up, and both take
        // FaceColors[i % count], so with three colours round 4 uses colour 1; FaceColors must not
        // be empty.
        var spawnCount = 30;
        for (var i = 0; i < spawnCount; i++)
        {
            yield return new WaitForSeconds(0.25f);
            var face1 = Instantiate(HappyFacePrefab,
                HappyFaceSpawnPointLeft.position, Quaternion.identity,
                transform);
            face1.Rigidbody2D.AddForce(new Vector2(1500, 3000));
            face1.FaceSpriteRenderer.color = FaceColors[i % FaceColors.Count];
            var face2 = Instantiate(HappyFacePrefab,
                HappyFaceSpawnPointRight.position,
                Quaternion.identity, transform);
            face2.FaceSpriteRenderer.color = FaceColors[i % FaceColors.Count];
            face2.Rigidbody2D.AddForce(new Vector2(-1500, 3000));
        }
    }

    public void StartHappy()
    {
        HappyBGM.Play();
    }

    /// <summary>
    /// Fades the music over 2 seconds and the four laughs over 1 second, and hides the ground
    /// object.
    /// </summary>
    public void EndHappy()
    {
        HappyBGM.DOFade(0f, 2f).SetEase(Ease.OutSine);
        HappyLaughAudioSources[0].DOFade(0f, 1f).SetEase(Ease.OutSine);
        HappyLaughAudioSources[1].DOFade(0f, 1f).SetEase(Ease.OutSine);
        HappyLaughAudioSources[2].DOFade(0f, 1f).SetEase(Ease.OutSine);
        HappyLaughAudioSources[3].DOFade(0f, 1f).SetEase(Ease.OutSine);
        HappyGroundGameObject.SetActive(false);
    }

    #endregion

    #region Surprise

    /// <summary>
    /// 创建礼炮特效，然后给根fur一个垂直于地面的速度
    /// </summary>
    /// <param name="rootNode"></param>
    public void SurpriseFurBreakFromRoot(FurRootNode rootNode)
    {
        // The first effect, the horn and the first gunshot start together. Then the root and each
        // child separately gain a downward speed of 300 to 499, so the pieces fall at slightly
        // different rates.
        GameplayManager.Instance.HideHintText();
        SurpriseEffect.SetActive(true);
        AudioManager.Instance.PlaySoundEffect(SurpriseHornAudioClip, 1f);
        AudioManager.Instance.PlaySoundEffect(SurpriseGunAudioClip, 1f);

        // Give the root node and its children a random downward velocity
        rootNode.RigidBody2D.velocity += new Vector2(0, -Random.Range(300, 500));
        foreach (var node in rootNode.ChildrenNodes)
        {
            node.Rigidbody2D.velocity += new Vector2(0, -Random.Range(300, 500));
        }

        StartCoroutine(SurpriseFurBreakFromRootHelper());
    }

    /// <summary>
    /// Timeline after the break: the second gunshot and effect at 0.5 seconds, the third at 1
    /// second, the first menu dialogue line at 2 seconds and the cheers at 2.5 seconds.
    /// </summary>
    IEnumerator SurpriseFurBreakFromRootHelper()
    {
        GameplayManager.Instance.CaptureSharingSreenShoot(1.8f);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect(SurpriseGunAudioClip, 1f);
        SurpriseEffect2.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        SurpriseEffect3.SetActive(true);
        AudioManager.Instance.PlaySoundEffect(SurpriseGunAudioClip, 1f);
        yield return new WaitForSeconds(1f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect(SurpriseCheersAudioClip, 1f);
    }

    #endregion

    #region Kind

    /// <summary>
    /// LastNode的高度低于-28.5时，fur的ActAsPrefab设为true，否则为false
    /// </summary>
    /// <param name="rootNode"></param>
    public void KindFurUpdate(FurRootNode rootNode)
    {
        // Once the level is finished the flag is no longer changed, so it keeps its last value.
        if (GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            return;
        }
        // Re-evaluated on every call, so the flag follows the last node: at y = -30 it is true,
        // and it turns false again if the node rises above -28.5.
        if (rootNode.LastNode.transform.position.y <= -28.5)
        {
            rootNode.ActAsPrefab = true;
        }
        else
        {
            rootNode.ActAsPrefab = false;
        }
    }

    public void OnKindFurActivated(FurRootNode rootNode)
    {
        // Takes the lift helper from the fur's last node and gives it the root, the chick
        // destination and this object, replacing whatever KindLiftLogic held before.
        KindLiftLogic = rootNode.LastNode.GetComponent<KindLiftLogic>();
        KindLiftLogic.FurRootNode = rootNode;
        KindLiftLogic.ChickenFinalPosition = ChickFinalDestination;
        KindLiftLogic.HappyLogic = this;
    }

    public void FinishKind()
    {
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    #endregion

    #region Fun

    /// <summary>
    /// 关闭所有子节点的DistanceJoint2D，取得末端的枪管逻辑，然后开始游戏
    /// </summary>
    /// <param name="rootNode"></param>
    public void OnFunFurActivated(FurRootNode rootNode)
    {
        // The joints stay off for the whole game and are turned back on in WinFunGame just before
        // the fur breaks.
        rootNode.ChildrenNodes.ForEach(n => n.DistanceJoint2D.enabled = false);
        FunGunLogic = rootNode.LastNode.gameObject.GetComponent<FunGunLogic>();
        StartFun();
    }

    /// <summary>
    /// 告诉HappyLogic，已触碰游戏机枪管范围
    /// </summary>
    /// <param name="rootNode"></param>
    /// <param name="clip"></param>
    public void OnClipEnterFunFur(FurRootNode rootNode, GameObject clip)
    {
        // The flag only gates shooting in FunGameLoop; ships keep spawning regardless.
        _clipTouchingFunFur = true;
    }

    /// <summary>
    /// 告诉HappyLogic，已离开游戏机枪管范围
    /// </summary>
    /// <param name="rootNode"></param>
    /// <param name="clipe"></param>
    public void OnClipLeaveFunFur(FurRootNode rootNode, GameObject clipe)
    {
        _clipTouchingFunFur = false;
    }

    /// <summary>
    /// 清空飞船列表，开始游戏并启动FunGameLoop()
    /// </summary>
    public void StartFun()
    {
        // Each start makes a fresh ship list; the loop coroutine keeps running while _gameStarted
        // is true.
        EnemyShips = new List<FunEnemyShip>();
        _gameStarted = true;
        StartCoroutine(FunGameLoop());
    }

    /// <summary>
    /// 每击毁一艘飞船加50分，满1000分时闪烁记分牌并获胜
    /// </summary>
    public void ShipGetDestroyed()
    {
        // Each destroyed ship adds 50, so 20 ships reach 1000. Clearing _gameStarted ends
        // FunGameLoop at its next check and makes any later call add nothing.
        if (!_gameStarted)
        {
            return;
        }
        FunCurrentScore += 50;
        FunScoreTextMesh.text = FunCurrentScore.ToString();
        if (FunCurrentScore >= 1000)
        {
            StartCoroutine(FunWinBlinkTextMesh());
            _gameStarted = false;
            WinFunGame();
        }
    }

    /// <summary>
    /// Toggles the score text on and off every 0.4 seconds; the loop ends only when the text object
    /// is destroyed, which Unity's null comparison reports as null.
    /// </summary>
    IEnumerator FunWinBlinkTextMesh()
    {
        while (FunScoreTextMesh != null)
        {
            yield return new WaitForSeconds(0.4f);
            FunScoreTextMesh.gameObject.SetActive(!FunScoreTextMesh.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// 销毁所有飞船，启用礼物碰撞体，恢复DistanceJoint2D，关闭节点碰撞体，清零速度，打开地面碰撞体并从根部断开
    /// </summary>
    public void WinFunGame()
    {
        // Ships already destroyed compare equal to null in Unity and are skipped.
        EnemyShips.ForEach(s =>
        {
            if (s != null)
            {
                Destroy(s.gameObject);
            }
        });
        // The gift at the first node becomes collidable, the node colliders go off, the joints
        // come back and all velocities are zeroed before the fur breaks. The ground collider is
        // switched on so falling pieces strike it.
        FunRootNode.FirstNode.gameObject.GetComponentInChildren<FunGift>().GiftCollider.enabled = true;
        FunRootNode.ChildrenNodes.ForEach(n => n.DistanceJoint2D.enabled = true);
        FunRootNode.ChildrenNodes.ForEach(n => n.Collider2D.enabled = false);
        FunRootNode.RigidBody2D.velocity = Vector2.zero;
        FunRootNode.ChildrenNodes.ForEach(n => n.Rigidbody2D.velocity = Vector2.zero);
        GroundCollider2D.enabled = true;
        AudioManager.Instance.PlaySoundEffect(FunVictoryAudioClip, 1f);
        FunRootNode.BreakFromRoot();
    }

    /// <summary>
    /// 游戏进行中时，夹子触碰枪管则每0.25秒射击一次，每0.4秒生成一艘飞船
    /// </summary>
    /// <returns></returns>
    IEnumerator FunGameLoop()
    {
        // The timers add up frame time, and WaitForSeconds(Time.deltaTime) resumes roughly once
        // per frame. The shoot timer keeps growing while the clip is away, so a new touch fires at
        // once and then every 0.25 seconds; a ship spawns every 0.4 seconds either way.
        while (_gameStarted)
        {
            _shootTimer += Time.deltaTime;
            _spawnEnemyTimer += Time.deltaTime;
            if (_shootTimer >= 0.25f && _clipTouchingFunFur)
            {
                _shootTimer = 0f;
                FunGunLogic.ShootBullet();
            }
            if (_spawnEnemyTimer >= 0.4f)
            {
                _spawnEnemyTimer = 0f;
                SpawnFunEnemyShip();
            }
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// 在随机的生成点产生一艘飞船，瞄准末端附近的一个子节点
    /// </summary>
    void SpawnFunEnemyShip()
    {
        // Instantiate with a parent places the ship at a random spawn point, and moving it under
        // this object keeps that world position. Random.Range has an exclusive maximum, so with 11
        // children the target index is 6 to 9, one of the four nodes before the last; at least
        // five children are needed.
        var ship =
            Instantiate(FunEnemyShipPrefab, EnemyShipSpawnPoints[Random.Range(0, EnemyShipSpawnPoints.Count)]);
        ship.transform.parent = transform;
        ship.HappyLogic = this;
        ship.SetTarget(FunRootNode.ChildrenNodes[Random.Range(FunRootNode.ChildrenNodes.Count - 5, FunRootNode.ChildrenNodes.Count - 1)].transform);
        EnemyShips.Add(ship);
    }

    #endregion
}
