/*
 * Builds the level prefabs in code. Prefabs clears the cached node template, makes the shared
 * break effect and then gathers the menu, level 1 and each mood builder's levels in a fixed order.
 * Level makes a root with its dialogue text and a jelly skin. Node makes a reusable strand node
 * template, and Strand roots a FurRootNode in a level with fresh event objects, so callers can add
 * listeners at once. The level builders wire strand events to their logic component's methods,
 * then let Fill.Refs make the plain references they left empty.
 */
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    /// <summary>
    /// The level prefabs, built in code: each a GameLevel with its skin, its strands and the logic
    /// component its scripted start or end looks up, with the strand events wired to the methods
    /// named for them.
    /// </summary>
    public static class Levels
    {
        /// <summary>
        /// Shared by every level that Level makes; set by Prefabs before any level is built.
        /// </summary>
        static GameObject _breakEffect;

        /// <summary>The levels with a tip of their own (tip_id in the data file).</summary>
        static readonly int[] OwnHintLevels = { 2, 5, 105, 203, 204, 301, 302, 303, 304, 403, 404 };

        public static List<GameLevel> Prefabs()
        {
            // PlainNode caches lazily, so clearing it here gives each Prefabs call its own plain
            // node template instead of one left from an earlier call.
            _plainNode = null;
            // Must come before the first Level call, because Level copies _breakEffect into
            // FurBreakFromRootEffect.
            _breakEffect = Engine.MakePrefab(new GameObject("FurBreakFromRootEffect"));
            _breakEffect.AddComponent<SelfDestroy>().Delay = 1f;
            // The list order is the build order: the menu (id 0), then level 1, then each mood
            // builder's levels in turn.
            var levels = new List<GameLevel> { Intro(), Level1() };
            levels.AddRange(LevelsPassion.Build());
            levels.AddRange(LevelsHappy.Build());
            levels.AddRange(LevelsLazy.Build());
            levels.AddRange(LevelsAnger.Build());
            levels.AddRange(LevelsSad.Build());
            levels.AddRange(LevelsNothing.Build());
            levels.AddRange(LevelsTrailer.Build());
            return levels;
        }

        /// <summary>A level root with its dialogue text, its break effect and a skin whose top edge is
        /// at local y 0 (the SkinArea trigger below it).</summary>
        public static GameLevel Level(int id)
        {
            var level = Engine.MakePrefab(new GameObject("Level" + id)).AddComponent<GameLevel>();
            level.LevelId = id;
            level.LevelFinishDelayTime = 1f;
            // A level gets a hint only if its id is listed: id 5 is at index 1, so it is true; id
            // 3 gives -1, so it is false. A builder may still override it afterwards, as Level1
            // does.
            level.UseHint = Array.IndexOf(OwnHintLevels, id) >= 0;
            level.HintCountDownTime = 10f;
            level.PreloadAudioClips = new List<AudioClip>();
            level.FurBreakFromRootEffect = _breakEffect;
            level.LevelDialogueTextMesh = Scene.Add<TextMesh>(level.transform, "LevelDialogueTextMesh");
            level.OnFurBreakFromRootCallback = new GameLevel.OnFurBreakFromRoot();

            // The skin sits at the level's origin unless a builder moves it, so strand roots at
            // negative local y start inside it.
            var skin = Scene.Add<Skin>(level.transform, "Skin");
            skin.gameObject.AddComponent<MeshRenderer>();
            // A kinematic body serves as the jelly skin's one reference point, so physics does not
            // move it.
            var point = Scene.Add<Rigidbody2D>(skin.transform, "SkinPoint");
            point.isKinematic = true;
            skin.gameObject.AddComponent<JellySprite>().ReferencePoints.Add(new JellySprite.ReferencePoint(point));
            var area = Scene.Child(skin.transform, "SkinArea");
            area.tag = "SkinArea";
            var box = area.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(56f, 40f);
            // With height 40 and offset -20, the trigger spans local y -40 to 0 and x -28 to 28,
            // which puts its top edge at y 0.
            box.offset = new Vector2(0f, -20f);
            level.Skin = skin;
            return level;
        }

        /// <summary>A strand node template: body, joints, collider and sprite.</summary>
        public static FurChildNode Node(string name, Action<GameObject> extra = null)
        {
            // Components are added in a fixed order: body, joints, collider, the "Sprite" child,
            // the extra setup and then FurChildNode last. Extra setup can therefore find the
            // Sprite child already in place.
            var go = Engine.MakePrefab(new GameObject(name));
            go.AddComponent<Rigidbody2D>().gravityScale = 0f;
            go.AddComponent<DistanceJoint2D>();
            go.AddComponent<FixedJoint2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.5f;
            Scene.Add<SpriteRenderer>(go.transform, "Sprite");
            extra?.Invoke(go);
            return go.AddComponent<FurChildNode>();
        }

        static FurChildNode _plainNode;
        /// <summary>
        /// Every strand that is given no node of its own shares this one template.
        /// </summary>
        static FurChildNode PlainNode => _plainNode ?? (_plainNode = Node("FurNode"));

        /// <summary>A strand rooted at local (x, y) of the level, growing up through the skin's top edge.</summary>
        public static FurRootNode Strand(GameLevel level, string name, float x, float y = -2f, float length = 5f,
            bool activateOnInitialized = true, FurChildNode last = null)
        {
            // With the default y of -2, the root sits 2 units below the skin's top edge, and
            // length 5 lets the strand grow up through it.
            var go = Scene.Child(level.transform, name);
            go.transform.localPosition = new Vector3(x, y, 0f);
            go.AddComponent<Rigidbody2D>().gravityScale = 0f;
            go.AddComponent<CircleCollider2D>().radius = 0.5f;
            var fur = go.AddComponent<FurRootNode>();
            fur.FurLength = length;
            fur.GrowDirection = Vector2.up;
            fur.PullBackForce = 10f;
            fur.ClipPullForceMulipler = 1f;
            fur.ActivateOnInitialized = activateOnInitialized;
            fur.SkinAttached = level.Skin;
            // First and middle nodes always start as the plain template, and only the last node
            // can be passed in. Callers that want other first or middle nodes overwrite these
            // fields after the call.
            fur.FurFirstNodePrefab = PlainNode;
            fur.FurMiddleNodePrefab = PlainNode;
            fur.FurLastNodePrefab = last ?? PlainNode;
            // Each event is created new, so every strand has its own listeners. The fixed-update
            // event reuses the OnFurUpdated type. No clip-stay event is made here, so a caller
            // that needs one assigns it, as the anger level does.
            fur.OnBrokenFromRootCallBack = new FurRootNode.OnBrokenFromRootEvent();
            fur.OnFurActivatedCallBack = new FurRootNode.OnFurActivated();
            fur.OnChildNodeSpawnedCallBack = new FurRootNode.OnChildNodeSpawnedEvent();
            fur.OnClipHeadEnterFurEventCallBack = new FurRootNode.OnClipHeadEnterFurEvent();
            fur.OnClipHeadExitFurEventCallBack = new FurRootNode.OnClipHeadExitFurEvent();
            fur.OnFurUpdatedCallBack = new FurRootNode.OnFurUpdated();
            fur.OnFurFixedUpdatedCallBack = new FurRootNode.OnFurUpdated();
            return fur;
        }

        /// <summary>The menu: the play strand in the middle and the four function strands, whose last
        /// node is a button.</summary>
        static GameLevel Intro()
        {
            var level = Level(0);
            var intro = level.gameObject.AddComponent<IntroLogic>();
            // The menu logic and its first-time animation hold references to each other, so both
            // links are set here.
            var animation = Scene.Add<FirstTimeIntroAnimation>(level.transform, "FirstTimeIntroAnimation");
            animation.IntroLogic = intro;
            intro.FirstTimeIntroAnimation = animation;
            animation.RainbowSprite = Scene.Add<SpriteRenderer>(animation.transform, "Rainbow");
            animation.RainbowSprite.transform.localPosition = new Vector3(0f, 20f, 0f);
            // Tap and touch both lead to OnRainbowTouched, and both start disabled until the
            // animation turns them on.
            animation.RainbowQuickTap = Scene.Tap(animation.RainbowSprite.gameObject, animation.OnRainbowTouched, new Vector2(10f, 5f));
            animation.RainbowQuickTouch = animation.RainbowSprite.gameObject.AddComponent<QuickTouch>();
            animation.RainbowQuickTouch.onTouch.AddListener(animation.OnRainbowTouched);
            animation.RainbowQuickTap.enabled = false;
            animation.RainbowQuickTouch.enabled = false;
            // Called after the explicit assignments, because Fill.Refs only fills fields that are
            // still empty; the next line relies on it having made TouchRainbowEffect.
            Fill.Refs(animation);
            animation.TouchRainbowEffect.SetActive(false);

            intro.FirstTimeIntroPart1DialogueCount = 6;
            intro.FirstTimeIntroPart2DialogueCount = 6;
            var playLast = Node("PlayNode", go => go.AddComponent<IntroPlayNode>().RepeatSprite = Scene.Child(go.transform, "RepeatSprite"));
            // The play strand starts inactive, and its break calls StartFromLastLevelMenu.
            intro.MenuPlayNode = Strand(level, "PlayStrand", 0f, activateOnInitialized: false, last: playLast);
            intro.MenuPlayNode.OnFurActivatedCallBack.AddListener(intro.OnPlayFurActivated);
            intro.MenuPlayNode.OnBrokenFromRootCallBack.AddListener(intro.StartFromLastLevelMenu);
            // The function strands sit at x -20, -10, 10 and 20. Only the two on the left start
            // active.
            intro.IapRootNode = FunctionStrand(level, intro, "IapStrand", -20f, true, tap => tap.ShowIap);
            intro.LanguageSettingRootNode = FunctionStrand(level, intro, "LanguageStrand", -10f, true, tap => tap.ShowLanguage);
            intro.SocialRootNode = FunctionStrand(level, intro, "SocialStrand", 10f, false, tap => tap.ShowSocial);
            intro.LevelSelectionRootNode = FunctionStrand(level, intro, "LevelSelectionStrand", 20f, false, tap => tap.ShowLevelSelection);
            Fill.Refs(intro);
            return level;
        }

        static FurRootNode FunctionStrand(GameLevel level, IntroLogic intro, string name, float x, bool activateOnInitialized,
            Func<IntroFunctionalTap, UnityAction<Gesture>> handler)
        {
            // The handler picks which IntroFunctionalTap method the button's tap calls, for
            // example tap => tap.ShowIap; it is bound to the tap component on that button's node
            // template.
            var last = Node(name + "Button", go => Scene.Tap(go, handler(go.AddComponent<IntroFunctionalTap>()), Vector2.one));
            // Short (length 2) and, in the next line, made unpullable, so these strands act as
            // buttons.
            var fur = Strand(level, name, x, length: 2f, activateOnInitialized: activateOnInitialized, last: last);
            fur.CannotBePulled = true;
            fur.OnFurActivatedCallBack.AddListener(intro.OnIntroFunctionalFurActivated);
            return fur;
        }

        /// <summary>Two strands with a light bulb each (PassionLogic.PopLightBulb); the level ends when
        /// both have broken.</summary>
        static GameLevel Level1()
        {
            var level = Level(1);
            // Overrides what Level decided, since id 1 is not in OwnHintLevels.
            level.UseHint = true;
            level.UseDefaultHint = true;
            var passion = level.gameObject.AddComponent<PassionLogic>();
            foreach (var x in new[] { -8f, 8f })
            {
                // The names come from the float, giving "Strand-8" and "Strand8".
                var strand = Strand(level, "Strand" + x, x);
                // Each strand carries its own bulb in GameObjectParam1, and its break calls
                // PopLightBulb.
                strand.GameObjectParam1 = Scene.Child(level.transform, "LightBulb" + x, false);
                strand.OnBrokenFromRootCallBack.AddListener(passion.PopLightBulb);
            }
            Fill.Refs(passion);
            return level;
        }
    }
}
