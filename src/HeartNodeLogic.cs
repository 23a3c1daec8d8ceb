/*
 * Controls one heart of the love fur as a link in a chain. Focusing plays its animation forward
 * and passes focus to NextNode; unfocusing plays it backward and passes back to PreviousNode. Each
 * heart writes itself into HappyLogic.CurrentHeartNodeLogic when it takes over, and only that
 * heart polls its animation position. The Speed parameter is 0 at start, 1 forward and -1 in
 * reverse.
 */
using DG.Tweening;
using UnityEngine;

public class HeartNodeLogic : MonoBehaviour
{
    public SpriteRenderer HeartSprite;

    // Where we find the current node pointer
    public HappyLogic HappyLogic;
    public Animator Animator;

    // 动画关键结点判定
    public HeartNodeLogic NextNode;
    public HeartNodeLogic PreviousNode;
    public FurRootNode RootNode;

    // 是否在TapToFocus
    private bool _focusing;
    // 是否正在退回
    private bool _unfocusing;

    // The heart beat sound
    public AudioClip HeartBeat;

    private void Start()
    {
        Animator.SetFloat("Speed", 0);
    }

    /// <summary>
    /// 以正向的播放速度开始动画，并设为当前心
    /// </summary>
    public void StartFocus()
    {
        _focusing = true;
        _unfocusing = false;
        HappyLogic.CurrentHeartNodeLogic = this;
        Animator.SetFloat("Speed", 1);
        GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();
    }

    /// <summary>
    /// 以逆向的播放速度开始动画，并设为当前心
    /// </summary>
    public void StartUnfocus()
    {
        _unfocusing = true;
        _focusing = false;
        HappyLogic.CurrentHeartNodeLogic = this;
        Animator.SetFloat("Speed", -1);
    }

    /// <summary>
    /// 从当前到下一个心
    /// </summary>
    public void FocusNextNode()
    {
        // The flag lets the hand-over happen once per focus, so repeated calls on the same heart
        // do nothing; a heart without a NextNode just clears its flag.
        if (!_focusing)
        {
            return;
        }
        _focusing = false;
        if (NextNode != null)
        {
            NextNode.StartFocus();
        }
    }

    public void StopAnimation()
    {
        Animator.SetFloat("Speed", 0);
    }

    public void FinishFocus()
    {
        HappyLogic.LoveFurFinishedFocus(RootNode);
    }

    /// <summary>
    /// 从当前到上一个心
    /// </summary>
    public void UnfocusPreviousNode()
    {
        if (!_unfocusing)
        {
            return;
        }
        _unfocusing = false;
        Animator.SetFloat("Speed", 0);
        if (PreviousNode != null)
        {
            PreviousNode.StartUnfocus();
        }
    }


    private void Update()
    {
        // Only the current heart checks whether its reversed animation has reached the start
        if (HappyLogic.CurrentHeartNodeLogic != this)
        {
            return;
        }
        var animatorStateInfo = Animator.GetCurrentAnimatorStateInfo(0);
        var animatorClipInfos = Animator.GetCurrentAnimatorClipInfo(0);
        // Clip length times normalized time gives the position in seconds. When the reversed
        // animation reaches 0 or less while unfocusing, the heart stops and passes the reversal to
        // PreviousNode.
        var normalizedTime = animatorClipInfos[0].clip.length * animatorStateInfo.normalizedTime;
        if (normalizedTime <= 0 && _unfocusing)
        {
            UnfocusPreviousNode();
        }
    }

    public void HeartBeatVibrate()
    {
        if (GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(HeartBeat, 1f);
        GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();
    }
}
