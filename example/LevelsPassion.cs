/*
 * Builds the levels run by PassionLogic, in the order Build yields them. Logic adds the
 * PassionLogic, lets a builder set fields first through its optional callback, and only then runs
 * Fill.Refs, so objects made before the call, such as spawn points or paint paths, are already on
 * the component. Each builder then creates strands with Levels.Strand and hooks their spawn, break
 * and touch events to PassionLogic handlers. Node objects from Levels.Node decide what a strand's
 * first or last node becomes.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by PassionLogic: 2 (thinking), 4 (motivated), 5 (achievement) and
    /// 103 (passion: the painting brushes).</summary>
    public static class LevelsPassion
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield return Thinking();
            yield return Motivated();
            yield return Achievement();
            yield return Passion();
        }

        /// <summary>
        /// A null set is skipped by the null-conditional call; the result is whatever Fill.Refs
        /// returns for the component.
        /// </summary>
        static PassionLogic Logic(GameLevel level, System.Action<PassionLogic> set = null)
        {
            var passion = level.gameObject.AddComponent<PassionLogic>();
            set?.Invoke(passion);
            return Fill.Refs(passion);
        }

        /// <summary>A plucked strand drops the key from its first node; once low enough the key stays,
        /// and a tap on it ends the level.</summary>
        static GameLevel Thinking()
        {
            var level = Levels.Level(2);
            var passion = Logic(level, p =>
            {
                // The key colour pair runs from a warm yellow (0.9, 0.8, 0.2) to white.
                p.KeyNodeLerpFromColor = new Color(0.9f, 0.8f, 0.2f);
                p.KeyNodeLerpToColor = Color.white;
            });
            // Everything the key uses is built here: a Key child with a 3 by 3 box collider, a tap
            // component and a touch component that both call OnKeyTouched, and an animator.
            var keyNode = Levels.Node("KeyNode", go =>
            {
                var logic = go.AddComponent<ThoughtsKeyLogic>();
                var key = Scene.Child(go.transform, "Key");
                logic.KeyTransform = key.transform;
                logic.BoxCollider2D = key.AddComponent<BoxCollider2D>();
                logic.BoxCollider2D.size = new Vector2(3f, 3f);
                logic.QuickTap = Scene.Tap(key, logic.OnKeyTouched, Vector2.one);
                logic.QuickTouch = key.AddComponent<QuickTouch>();
                logic.QuickTouch.onTouch.AddListener(logic.OnKeyTouched);
                logic.KeyAnimator = key.AddComponent<Animator>();
                // The chained assignment disables all four parts, animator, tap, touch and
                // collider, so the key cannot be touched until something turns them back on.
                logic.KeyAnimator.enabled = logic.QuickTap.enabled = logic.QuickTouch.enabled = logic.BoxCollider2D.enabled = false;
                Fill.Refs(logic);
            });
            var strand = Levels.Strand(level, "KeyStrand", 0f);
            // The key node becomes the strand's first node, and OnKeyNodeSpawn hears each child
            // node as it spawns.
            strand.FurFirstNodePrefab = keyNode;
            strand.OnChildNodeSpawnedCallBack.AddListener(passion.OnKeyNodeSpawn);
            strand.OnBrokenFromRootCallBack.AddListener(passion.DetachKey);
            return level;
        }

        /// <summary>Fishing lines hang from a skin above (its trigger from local y 20 up) and rise into it;
        /// one plucked down out of it pops its fish, which bounces until the level ends; one that escapes
        /// to y 82 gives way to the next, cloned from the template strand at a spawn point.</summary>
        static GameLevel Motivated()
        {
            var level = Levels.Level(4);
            // Tagged SkinArea and placed at local y 20; its 56 by 80 trigger, offset up by 40,
            // spans x -28 to 28 and y 20 to 100 in the level's space at unit scale.
            var upperSkin = Scene.Child(level.transform, "UpperSkinArea");
            upperSkin.tag = "SkinArea";
            upperSkin.transform.localPosition = new Vector3(0f, 20f, 0f);
            var box = upperSkin.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(56f, 80f);
            box.offset = new Vector2(0f, 40f);

            var points = new List<Transform>();
            // Three spawn points at x -12, 0 and 12, all at y 22, the same height as the first
            // live line below.
            foreach (var x in new[] { -12f, 0f, 12f })
            {
                var point = Scene.Child(level.transform, "MotivatedSpawnPoint" + x).transform;
                point.localPosition = new Vector3(x, 22f, 0f);
                points.Add(point);
            }
            var passion = Logic(level, p =>
            {
                p.MotivatedFurSpawnPoints = points;
                // The pop effect is a prefab that carries a SelfDestroy with a one-second delay.
                p.FishPopEffect = Engine.MakePrefab(new GameObject("FishPopEffect"));
                p.FishPopEffect.AddComponent<SelfDestroy>().Delay = 1f;
            });
            // The fish node carries a FishNodeLogic pointing at its own FishPosition child.
            var fishNode = Levels.Node("FishNode", go => go.AddComponent<FishNodeLogic>().FishPosition = Scene.Child(go.transform, "FishPosition").transform);
            // Shared by the live line and the template: each line is four units long, grows
            // downward with the fish node first, and gets six listeners, two of them on the break
            // from the root.
            FurRootNode MotivatedStrand(string name, float y)
            {
                var fur = Levels.Strand(level, name, 0f, y, length: 4f);
                fur.GrowDirection = Vector2.down;
                fur.FurFirstNodePrefab = fishNode;
                fur.OnFurFixedUpdatedCallBack.AddListener(passion.MotivatedFurFixedUpdate);
                fur.OnClipHeadEnterFurEventCallBack.AddListener(passion.TouchFishString);
                fur.OnClipHeadExitFurEventCallBack.AddListener(passion.LeaveTouchFishString);
                fur.OnChildNodeSpawnedCallBack.AddListener(passion.OnChildNodeSpawnedFishingLineScale);
                fur.OnBrokenFromRootCallBack.AddListener(passion.FurBreakFromRootSlowDownFur);
                fur.OnBrokenFromRootCallBack.AddListener(passion.FurBreakFromRootFishPoped);
                return fur;
            }
            // The first call's result is not kept; only the template at y 60 is stored, on
            // FurMotivatedPrefab, and it is flagged ActAsPrefab after it is made.
            MotivatedStrand("MotivatedStrand", 22f);
            passion.FurMotivatedPrefab = MotivatedStrand("MotivatedStrandPrefab", 60f);
            passion.FurMotivatedPrefab.ActAsPrefab = true;
            return level;
        }

        /// <summary>The achievement strand shows at the start; plucked, it unlocks the achievement.</summary>
        static GameLevel Achievement()
        {
            var level = Levels.Level(5);
            // A MeshRenderer is added so that the TextMesh can draw; the text sits at y 25.
            var text = Scene.Add<TextMesh>(level.transform, "AchievementTextMesh");
            text.gameObject.AddComponent<MeshRenderer>();
            text.transform.localPosition = new Vector3(0f, 25f, 0f);
            var passion = Logic(level, p => p.AchievementTextMesh = text);
            // Created inactive, and its break goes to AchievementBreakFromRoot.
            passion.AchievementRootNode = Levels.Strand(level, "AchievementStrand", 0f, activateOnInitialized: false);
            passion.AchievementRootNode.OnBrokenFromRootCallBack.AddListener(passion.AchievementBreakFromRoot);
            return level;
        }

        /// <summary>Three strands whose last node is a brush; each plucked brush paints its arc, and the
        /// third finished arc brings the sun and ends the level.</summary>
        static GameLevel Passion()
        {
            var level = Levels.Level(103);
            // Three arcs of five points each, upper half circles centred at (0, 10) with radii 30,
            // 26 and 22. The angle runs from pi down to 0: for path 1, i 0 gives (-30, 10), i 2
            // gives (0, 40) and i 4 gives (30, 10).
            var paths = new List<Transform>[3];
            for (int k = 0; k < 3; k++)
            {
                paths[k] = new List<Transform>();
                for (int i = 0; i <= 4; i++)
                {
                    var point = Scene.Child(level.transform, "PaintPath" + (k + 1) + "_" + i).transform;
                    var angle = Mathf.PI * (1f - i / 4f);
                    point.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * (30f - 4f * k) + new Vector3(0f, 10f, 0f);
                    paths[k].Add(point);
                }
            }
            var passion = Logic(level, p =>
            {
                p.PassionPaintPath1 = paths[0];
                p.PassionPaintPath2 = paths[1];
                p.PassionPaintPath3 = paths[2];
            });
            // The music gets a 30 s looping clip and starts at volume 0, so it is silent until
            // something raises it.
            passion.PassionBgm.clip = new AudioClip { name = "PassionBgm", length = 30f };
            passion.PassionBgm.loop = true;
            passion.PassionBgm.volume = 0f;
            // Both sun sprites share one golden colour with alpha 0, so they start invisible.
            passion.SunSprite1.color = passion.SunSprite2.color = new Color(1f, 0.8f, 0.2f, 0f);
            var brush = Levels.Node("PaintBrushNode", go =>
            {
                var b = Scene.Add<PassionPaintBrush>(go.transform, "Brush");
                b.TrailRenderer = b.gameObject.AddComponent<TrailRenderer>();
                Fill.Refs(b);
            });
            // One colour per strand, in order red, yellow and blue.
            var colors = new[] { new Color(1f, 0.35f, 0.35f), new Color(1f, 0.85f, 0.3f), new Color(0.35f, 0.6f, 1f) };
            for (int k = 0; k < 3; k++)
            {
                // Strands sit at x -12, 0 and 12 and share the brush node as their last node.
                // FloatParam1 holds 1 to 3, the same number as the matching PaintPath names, and
                // ColorParam1 holds the strand's colour.
                var fur = Levels.Strand(level, "PaintStrand" + (k + 1), -12f + 12f * k, last: brush);
                fur.FloatParam1 = k + 1;
                fur.ColorParam1 = colors[k];
                fur.OnChildNodeSpawnedCallBack.AddListener(passion.OnChildNodeSpawnedAssignColor);
                fur.OnBrokenFromRootCallBack.AddListener(passion.FurBreakFromRootStartPainting);
            }
            return level;
        }
    }
}
