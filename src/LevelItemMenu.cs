/*
 * Builds a vertical list of level entries from GameConstant.LevelIdMap and scrolls it to a chosen
 * level, then fades it away. InitMenu stacks one item and one background per shown level downward
 * by SpriteHeight, and gathers every SpriteRenderer and TextMesh (items, backgrounds, mask,
 * margins) so the whole menu can be made opaque or hidden in one pass. ShowMenu may rebuild the
 * list, parks the menu high up, parents the current game level under it, and picks one of four
 * show routines from the from/to levels. Each routine places PinTransform at the target item's
 * height and parents the menu to it, so tweening the pin to y = 0 brings the target to the centre.
 * ShowMenuHelper then runs the timed mask, arrow and callback steps and ends in HideMenu; InitMenu
 * must have filled the lists before any show routine runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelItemMenu : MonoBehaviour
{
    public Transform TopMargin;
    public Transform BottomMargin;

    public LevelMenuItem LevelMenuItemPrefab;
    public List<LevelMenuItem> LevelMenuItems;

    /// <summary>
    /// Scroll anchor. The menu is parented to it with its world position kept, so moving the pin
    /// moves the whole list.
    /// </summary>
    public Transform PinTransform;
    /// <summary>
    /// Vertical step between rows, set in InitMenu from the prefab sprite's height.
    /// </summary>
    public float SpriteHeight;
    /// <summary>
    /// Running y offset of the next free row. It is 0 or negative, because rows stack downward.
    /// </summary>
    public float TotalSpriteHeight;
    /// <summary>
    /// Every renderer whose alpha the show routines set to 1 and HideMenu sets to 0. It is refilled
    /// on each InitMenu.
    /// </summary>
    public List<SpriteRenderer> SpriteRenderers;
    public List<TextMesh> TextMeshes;
    public List<GameObject> LevelMenuItemBgs;

    public Animator ArrowsNS, ArrowsNormal;
    public Animator Arrows;
    public GameObject LevelMenuItemBgPrefab;

    public Animator MaskAnimator;
    public SpriteRenderer TopMaskSpriteRenderer;
    public SpriteRenderer BottomMaskSpriteRenderer;

    public AudioClip CuriousAudioClip;
    public AudioClip TransitionEffect;

    /// <summary>
    /// Destroys all items and backgrounds, resets the saved NewestLevelPlayed to 0 and rebuilds.
    /// After the reset, the slot rules in InitMenu show level 201 again.
    /// </summary>
    public void ReinitMenu()
    {
        for (int i = 0; i < LevelMenuItems.Count; i++)
        {
            Destroy(LevelMenuItems[i].gameObject);
        }

        for (int i = 0; i < LevelMenuItemBgs.Count; i++)
        {
            Destroy(LevelMenuItemBgs[i].gameObject);
        }

        LevelMenuItems = new List<LevelMenuItem>();
        SpriteRenderers = new List<SpriteRenderer>();
        LevelMenuItemBgs = new List<GameObject>();
        TextMeshes = new List<TextMesh>();

        PlayerPrefs.SetInt("NewestLevelPlayed", 0);
        PlayerPrefs.Save();

        InitMenu();
    }
    /// <summary>
    /// Same teardown as ReinitMenu, but it keeps the saved progress, so the rebuilt list matches
    /// the player's current NewestLevelPlayed.
    /// </summary>
    public void ReinitMenuIntroPlay()
    {
        for (int i = 0; i < LevelMenuItems.Count; i++)
        {
            Destroy(LevelMenuItems[i].gameObject);
        }

        for (int i = 0; i < LevelMenuItemBgs.Count; i++)
        {
            Destroy(LevelMenuItemBgs[i].gameObject);
        }

        LevelMenuItems = new List<LevelMenuItem>();
        SpriteRenderers = new List<SpriteRenderer>();
        LevelMenuItemBgs = new List<GameObject>();
        TextMeshes = new List<TextMesh>();

        InitMenu();
    }
    public void InitMenu()
    {
        Arrows = ArrowsNormal;

        // Every row offset and the bottom margin scale with this value, so changing the prefab
        // sprite size changes the whole layout.
        SpriteHeight = LevelMenuItemPrefab.SpriteImageColorAssigner.SpriteRenderer.size.y * 13.38543f;

        LevelMenuItems = new List<LevelMenuItem>();
        SpriteRenderers = new List<SpriteRenderer>();
        TextMeshes = new List<TextMesh>();
        LevelMenuItemBgs = new List<GameObject>();

        int newestLevelPlayed = PlayerPrefs.GetInt("NewestLevelPlayed", 0);
        TotalSpriteHeight = 0;
        foreach (var levelId in GameConstant.LevelIdMap)
        {
            // Id 0 in the map never gets a row.
            if (levelId == 0)
            {
                continue;
            }
            // Levels 201, 205 and 305 share one slot, and only one of them is built. 201 is built
            // while newest < 201, 205 while 201 <= newest < 205, and 305 once newest >= 205. All
            // other ids always get a row. Example: newest = 203 builds 205 and skips 201 and 305.
            if ((levelId != 201 && levelId != 205 && levelId != 305) || (levelId == 201 && newestLevelPlayed < 201) || (levelId == 205 && newestLevelPlayed >= 201 && newestLevelPlayed < 205) || (levelId == 305 && newestLevelPlayed >= 205))
            {
                GameObject levelMenuItemBg = Instantiate(LevelMenuItemBgPrefab);
                LevelMenuItemBgs.Add(levelMenuItemBg);

                LevelMenuItem levelMenuItem = Instantiate(LevelMenuItemPrefab);
                levelMenuItem.LevelId = levelId;
                levelMenuItem.transform.parent = this.transform;
                // The row is placed at the current offset before the offset moves down. Item k
                // (from 0) sits at local y = -k * SpriteHeight, and z = -1 keeps it in front.
                levelMenuItem.transform.localPosition = new Vector3(0, TotalSpriteHeight, -1);
                levelMenuItem.Init(newestLevelPlayed);

                levelMenuItemBg.transform.parent = this.transform;
                levelMenuItemBg.transform.localPosition = new Vector3(0, TotalSpriteHeight, -1);

                // With 10 rows built, TotalSpriteHeight ends at -10 * SpriteHeight.
                TotalSpriteHeight -= SpriteHeight;

                LevelMenuItems.Add(levelMenuItem);
                SpriteRenderers.AddRange(levelMenuItem.gameObject.GetComponentsInChildren<SpriteRenderer>(true));
                TextMeshes.AddRange(levelMenuItem.gameObject.GetComponentsInChildren<TextMesh>(true));

                // For backgrounds, only components on the root object are collected, not those on
                // its children.
                SpriteRenderers.AddRange(levelMenuItemBg.GetComponents<SpriteRenderer>());
                TextMeshes.AddRange(levelMenuItemBg.GetComponents<TextMesh>());
            }
        }
        // The mask and both margins join the fade lists, so they turn opaque and hidden together
        // with the rows.
        SpriteRenderers.AddRange(MaskAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>(true));
        TextMeshes.AddRange(MaskAnimator.gameObject.GetComponentsInChildren<TextMesh>(true));

        SpriteRenderers.AddRange(TopMargin.gameObject.GetComponentsInChildren<SpriteRenderer>(true));
        TextMeshes.AddRange(TopMargin.gameObject.GetComponentsInChildren<TextMesh>(true));
        SpriteRenderers.AddRange(BottomMargin.gameObject.GetComponentsInChildren<SpriteRenderer>(true));
        TextMeshes.AddRange(BottomMargin.gameObject.GetComponentsInChildren<TextMesh>(true));

        TopMargin.localPosition = new Vector3(TopMargin.position.x, 12, TopMargin.position.z);
        // The bottom margin sits 12 units above the next free row, just below the last item. The
        // top margin is fixed at local y 12.
        BottomMargin.localPosition = new Vector3(BottomMargin.position.x, TotalSpriteHeight + 12, BottomMargin.position.z);

        foreach (var levelMenuItem in LevelMenuItems)
        {
            // The 205 and 305 slot items always start unlocked, even when their id is above the
            // saved progress. Any other item is unlocked only if its id is at or below
            // newestLevelPlayed.
            if (levelMenuItem.LevelId <= newestLevelPlayed || levelMenuItem.LevelId == 205 || levelMenuItem.LevelId == 305)
            {
                levelMenuItem.UnlockItemInstant();
            }
            else
            {
                levelMenuItem.LockItemInstant();
            }
        }

        // Moves the menu up by the list's full height plus 200. Example: 10 rows of height h give
        // y = 10h + 200.
        transform.position = new Vector3(transform.position.x, -TotalSpriteHeight + 200, transform.position.z);
    }
    public void UnlockSurprise()
    {
        // First throws if no item with id 102 is in the list.
        var surpriseItem = LevelMenuItems.First(i => i.LevelId == 102);
        surpriseItem.LevelTitle.text = GameConstant.GetLevelCoverWord(102);
    }
    public void ShowMenu(int fromLevel, int tolevel, System.Action onMenuShown)
    {
        // A saved value of 1000 triggers a full reset to progress 0 before showing. When fromLevel
        // is 0, the list is instead rebuilt from the saved progress.
        if (PlayerPrefs.GetInt("NewestLevelPlayed", 0) == 1000)
        {
            ReinitMenu();
        }
        else if (fromLevel == 0)
        {
            ReinitMenuIntroPlay();
        }

        MaskAnimator.gameObject.SetActive(false);

        // Every row's TopGap is switched on here. ShowMenuHelper later turns off only the
        // target's.
        LevelMenuItems.ForEach(m => m.TopGap.SetActive(true));

        // The menu is detached and parked at y = 500. The current level is then parented under it,
        // so the level moves with the scrolling list.
        transform.parent = null;
        transform.position = new Vector3(transform.position.x, 500, transform.position.z);

        if (GameplayManager.Instance.CurrentGameLevel != null)
        {
            GameplayManager.Instance.CurrentGameLevel.gameObject.transform.parent = transform;
        }

        // The first special transition runs only when going from 201 to the id right after 201 in
        // LevelIdMap. The second uses the same test for 205. Any move to 305 takes the third path.
        if (fromLevel == 201 && tolevel == GameConstant.LevelIdMap[GameConstant.LevelIdMap.IndexOf(201) + 1])
        {
            ShowMenuProcrastination1(tolevel, onMenuShown);
        }
        else if (fromLevel == 205 && tolevel == GameConstant.LevelIdMap[GameConstant.LevelIdMap.IndexOf(205) + 1])
        {
            ShowMenuProcrastination2(tolevel, onMenuShown);
        }
        else if (tolevel == 305)
        {
            ShowMenuProcrastination3(tolevel, onMenuShown);
        }
        else
        {
            NormalShowMenu(tolevel, onMenuShown);
        }
    }
    void ShowMenuProcrastination1(int level, System.Action onMenuShown)
    {
        // Restores full alpha that HideMenu set to 0 on the previous showing.
        SpriteRenderers.ForEach(r => r.color = new Color(r.color.r, r.color.g, r.color.b, 1));
        TextMeshes.ForEach(m => m.color = new Color(m.color.r, m.color.g, m.color.b, 1));
        LevelMenuItems.ForEach(item => item.Refresh());

        var targetedMenuItem = LevelMenuItems.First(item => item.LevelId == level);
        // The pin goes to the target's y before the menu is parented to it. Moving the pin to 0
        // then puts the target row at world y 0.
        PinTransform.position = new Vector3(PinTransform.position.x, targetedMenuItem.transform.position.y, PinTransform.position.z);

        TopMaskSpriteRenderer.color = new Color(targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.r, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.g, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.b, 1);
        BottomMaskSpriteRenderer.color = new Color(targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.r, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.g, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.b, 1);

        transform.parent = PinTransform;

        // Rows later in LevelIdMap scroll faster. Example: index 10 gives 4.5 - 0.5 = 4.0 seconds.
        var tweenDuration = 4.5f - 0.05f * GameConstant.LevelIdMap.IndexOf(targetedMenuItem.LevelId);

        Arrows.gameObject.SetActive(true);
        // The third argument turns on DOTween snapping, so positions are rounded to whole units
        // during the move.
        PinTransform.transform.DOMove(new Vector3(PinTransform.transform.position.x, 0, PinTransform.transform.position.z), tweenDuration, true).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            // Once the scroll ends, item 201 is swapped to 205. Rows above 205 slide down one row
            // at once, and rows below 201 follow after 2.1 seconds.
            LevelMenuItems.First(item => item.LevelId == 201).ChangeItem(205);
            LevelMenuItems.Where(item => item.LevelId > 205).ToList().ForEach(item => item.transform.DOBlendableMoveBy(new Vector3(0, -SpriteHeight, 0), 1).SetEase(Ease.InSine));
            LevelMenuItems.Where(item => item.LevelId < 201).ToList().ForEach(item => item.transform.DOBlendableMoveBy(new Vector3(0, -SpriteHeight, 0), 1).SetEase(Ease.InSine).SetDelay(2.1f));
            // The item with id 205 drops by one row per item with id in (201, 205]. Example: items
            // 202, 203, 204 and 205 make it drop 4 rows over 1.1 seconds after a 1.1 second delay.
            // Unlock and the helper wait for this drop to finish.
            LevelMenuItems.First(i => i.LevelId == 205).transform.DOBlendableMoveBy(new Vector3(0, -SpriteHeight * LevelMenuItems.Count(menuItem => menuItem.LevelId > 201 && menuItem.LevelId <= 205), 0), 1.1f).SetEase(Ease.InSine).SetDelay(1.1f).OnComplete(() =>
            {
                LevelMenuItems.First(item => item.LevelId == level).UnlockItem();
                StartCoroutine(ShowMenuHelper(onMenuShown, 1, targetedMenuItem));
            });
        });
    }
    void ShowMenuProcrastination2(int level, System.Action onMenuShown)
    {
        SpriteRenderers.ForEach(r => r.color = new Color(r.color.r, r.color.g, r.color.b, 1));
        TextMeshes.ForEach(m => m.color = new Color(m.color.r, m.color.g, m.color.b, 1));
        LevelMenuItems.ForEach(item => item.Refresh());

        var targetedMenuItem = LevelMenuItems.First(item => item.LevelId == level);

        TopMaskSpriteRenderer.color = new Color(targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.r, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.g, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.b, 1);
        BottomMaskSpriteRenderer.color = new Color(targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.r, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.g, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.b, 1);

        PinTransform.position = new Vector3(PinTransform.position.x, targetedMenuItem.transform.position.y, PinTransform.position.z);

        transform.parent = PinTransform;

        var tweenDuration = 4.5f - 0.05f * GameConstant.LevelIdMap.IndexOf(targetedMenuItem.LevelId);

        Arrows.gameObject.SetActive(true);
        PinTransform.transform.DOMove(new Vector3(PinTransform.transform.position.x, 0, PinTransform.transform.position.z), tweenDuration, true).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            // Same sequence as the first transition, shifted one slot: 205 becomes 305, and the
            // drop counts the items with id in (205, 305].
            LevelMenuItems.First(item => item.LevelId == 205).ChangeItem(305);
            LevelMenuItems.Where(item => item.LevelId > 305).ToList().ForEach(item => item.transform.DOBlendableMoveBy(new Vector3(0, -SpriteHeight, 0), 1).SetEase(Ease.InSine));
            LevelMenuItems.Where(item => item.LevelId < 205).ToList().ForEach(item => item.transform.DOBlendableMoveBy(new Vector3(0, -SpriteHeight, 0), 1).SetEase(Ease.InSine).SetDelay(2.1f));
            LevelMenuItems.First(i => i.LevelId == 305).transform.DOBlendableMoveBy(new Vector3(0, -SpriteHeight * LevelMenuItems.Count(menuItem => menuItem.LevelId > 205 && menuItem.LevelId <= 305), 0), 1f).SetEase(Ease.InSine).SetDelay(1.1f).OnComplete(() =>
            {
                LevelMenuItems.First(item => item.LevelId == level).UnlockItem();
                StartCoroutine(ShowMenuHelper(onMenuShown, 1, targetedMenuItem));
            });
        });
    }
    void ShowMenuProcrastination3(int level, System.Action onMenuShown)
    {
        SpriteRenderers.ForEach(r => r.color = new Color(r.color.r, r.color.g, r.color.b, 1));
        TextMeshes.ForEach(m => m.color = new Color(m.color.r, m.color.g, m.color.b, 1));
        LevelMenuItems.ForEach(item => item.Refresh());

        var targetedMenuItem = LevelMenuItems.First(item => item.LevelId == level);

        // This path colours the masks with the Anger theme colour, not with the target item's
        // colour.
        TopMaskSpriteRenderer.color = GameConstant.ThemeBgColor.Anger;
        BottomMaskSpriteRenderer.color = GameConstant.ThemeBgColor.Anger;

        PinTransform.position = new Vector3(PinTransform.position.x, targetedMenuItem.transform.position.y, PinTransform.position.z);

        transform.parent = PinTransform;

        var tweenDuration = 4.5f - 0.05f * GameConstant.LevelIdMap.IndexOf(targetedMenuItem.LevelId);

        Arrows.gameObject.SetActive(true);
        PinTransform.transform.DOMove(new Vector3(PinTransform.transform.position.x, 0, PinTransform.transform.position.z), tweenDuration, true).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            // Instead of unlocking, the target is given the localized text for
            // "level_cover_word_305_real", the emoji_305_real sprite and the Anger colour. The
            // helper then adds 1 second of delay.
            LevelMenuItems.First(item => item.LevelId == level).SpecialChangeItem(AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("level_cover_word_305_real"), Resources.Load<Sprite>("emoji/emoji_305_real"), GameConstant.ThemeBgColor.Anger);
            StartCoroutine(ShowMenuHelper(onMenuShown, 1, targetedMenuItem));
        });
    }
    void NormalShowMenu(int level, System.Action onMenuShown)
    {
        SpriteRenderers.ForEach(r => r.color = new Color(r.color.r, r.color.g, r.color.b, 1));
        TextMeshes.ForEach(m => m.color = new Color(m.color.r, m.color.g, m.color.b, 1));
        LevelMenuItems.ForEach(item => item.Refresh());

        var targetedMenuItem = LevelMenuItems.First(item => item.LevelId == level);

        TopMaskSpriteRenderer.color = new Color(targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.r, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.g, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.b, 1);
        BottomMaskSpriteRenderer.color = new Color(targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.r, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.g, targetedMenuItem.SpriteImageColorAssigner.SpriteRenderer.color.b, 1);

        PinTransform.position = new Vector3(PinTransform.position.x, targetedMenuItem.transform.position.y, PinTransform.position.z);

        transform.parent = PinTransform;

        var tweenDuration = 4.5f - 0.05f * GameConstant.LevelIdMap.IndexOf(targetedMenuItem.LevelId);

        Arrows.gameObject.SetActive(true);
        // Unlike the special paths, this move has no snapping.
        PinTransform.transform.DOMove(new Vector3(PinTransform.transform.position.x, 0, PinTransform.transform.position.z), tweenDuration).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            LevelMenuItems.First(item => item.LevelId == level).UnlockItem();

            // After level 501 unlocks, a sound plays. After 1 second the pin rises one row over 3
            // seconds, bringing 502 to centre, and 502 is unlocked. The helper callback then
            // starts level 502, and onMenuShown is not called on this path.
            if (level == 501)
            {
                AudioManager.Instance.PlaySoundEffect(CuriousAudioClip, 1f);

                PinTransform.transform.DOBlendableMoveBy(new Vector3(0, SpriteHeight, 0), 3).SetDelay(1).SetEase(Ease.OutSine).OnComplete(() => {
                    targetedMenuItem = LevelMenuItems.First(item => item.LevelId == 502);
                    LevelMenuItems.First(item => item.LevelId == targetedMenuItem.LevelId).UnlockItem();

                    StartCoroutine(ShowMenuHelper(() => {
                        GameplayManager.Instance.StartLevel(targetedMenuItem.LevelId, true);
                    }, 0, targetedMenuItem));
                });
            }
            else
            {
                StartCoroutine(ShowMenuHelper(onMenuShown, 0, targetedMenuItem));
            }
        });
    }
    /// <summary>
    /// The timeline runs 2.5 seconds, then the mask shows and the arrows hide, then 0.3 seconds,
    /// then the target's top gap closes, then 1 + extraDelay seconds, then the callback, then 0.3
    /// seconds, then HideMenu. The callback fires 3.8 + extraDelay seconds after start.
    /// </summary>
    IEnumerator ShowMenuHelper(System.Action onMenuShown, float extraDelay, LevelMenuItem menuItem)
    {
        // The camera blink effect is switched off and its time reset to 0 before the waits begin.
        GameplayManager.Instance.CameraBlinkEffect.enabled = false;
        GameplayManager.Instance.CameraBlinkEffect.time = 0;
        yield return new WaitForSeconds(2.5f);

        MaskAnimator.gameObject.SetActive(true);
        Arrows.SetTrigger("Hide");

        yield return new WaitForSeconds(0.3f);

        menuItem.TopGap.SetActive(false);

        yield return new WaitForSeconds(1 + extraDelay);

        onMenuShown();

        yield return new WaitForSeconds(0.3f);

        HideMenu(menuItem);
    }
    public void HideMenu(LevelMenuItem menuItem)
    {
        // All text turns invisible at once, except the target's title, which fades over 1 second.
        // The arrows are deactivated only when that title fade completes.
        TextMeshes.ForEach(m =>
        {
            if (m == menuItem.LevelTitle)
            {
                DOTween.To(() => m.color, x => m.color = x, new Color(m.color.r, m.color.g, m.color.b, 0), 1f).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    Arrows.gameObject.SetActive(false);
                });
            }
            else
            {
                m.color = new Color(m.color.r, m.color.g, m.color.b, 0);
            }
        });

        // Player control (ClipControl.EnableControl) is turned back on only after the top mask's 1
        // second fade finishes.
        TopMaskSpriteRenderer.DOFade(0, 1).SetEase(Ease.OutSine).OnComplete(() => { GameplayManager.Instance.ClipControl.EnableControl = true; });
        BottomMaskSpriteRenderer.DOFade(0, 1).SetEase(Ease.OutSine);
        SpriteRenderers.ForEach(s =>
        {
            // Only the target item's main image fades out. All other sprites, including the
            // margins and the mask's children, vanish at once.
            if (s == menuItem.SpriteImageColorAssigner.SpriteRenderer)
            {
                s.DOFade(0, 1).SetEase(Ease.OutSine);
            }
            else
            {
                s.color = new Color(s.color.r, s.color.g, s.color.b, 0);
            }
        });
    }
}
