/*
 * Builds, in a fixed order, the six levels that share a NothingLogic component, ids 501 to 505 and
 * 1000. Each builder creates a level by id, adds one NothingLogic through Nothing, hooks strand
 * events to its handlers and runs Fill.Refs on it. Fields read afterwards, such as EggPop or
 * PeacefulAudioSource, are only touched once Fill.Refs has run. Sound and Sprite give audio
 * sources and emotion nodes one-second clips and 1x1 sprites built in code.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by NothingLogic.</summary>
    public static class LevelsNothing
    {
        /// <summary>
        /// The iterator is lazy: each level is built only when enumeration reaches it, and
        /// enumerating the result a second time builds a fresh set of levels and components.
        /// </summary>
        public static IEnumerable<GameLevel> Build()
        {
            yield return Curious();
            yield return Listen();
            yield return Weird();
            yield return Peaceful();
            yield return Emotion();
            yield return Grateful();
        }

        /// <summary>
        /// Adds a new component on each call, so a builder calls it once per level and keeps the
        /// result.
        /// </summary>
        static NothingLogic Nothing(GameLevel level) => level.gameObject.AddComponent<NothingLogic>();

        /// <summary>
        /// Replaces any clip the source had with a new one-second clip named after the source's
        /// game object.
        /// </summary>
        static void Sound(AudioSource source) => source.clip = new AudioClip { name = source.name, length = 1f };

        static Sprite Sprite(string name)
        {
            // The rect covers the whole 1x1 texture, and the pivot (0.5, 0.5) is its centre.
            var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>501: one strand; its break drops the egg.</summary>
        static GameLevel Curious()
        {
            var level = Levels.Level(501);
            var nothing = Nothing(level);
            // The strand sits at x 0, and CuriousRootNodeBreak is the only handler wired to it.
            Levels.Strand(level, "CuriousStrand", 0f).OnBrokenFromRootCallBack.AddListener(nothing.CuriousRootNodeBreak);
            Fill.Refs(nothing);
            nothing.EggDropEffect.SetActive(false);
            Sound(nothing.EggPop);
            return level;
        }

        /// <summary>502: three strands that sound when a clip head touches them.</summary>
        static GameLevel Listen()
        {
            var level = Levels.Level(502);
            var nothing = Nothing(level);
            // Names are built from the float, so the three strands are ListenStrand-12,
            // ListenStrand0 and ListenStrand12; all three share the one ClipEnterListenFur
            // handler.
            foreach (var x in new[] { -12f, 0f, 12f })
                Levels.Strand(level, "ListenStrand" + x, x).OnClipHeadEnterFurEventCallBack.AddListener(nothing.ClipEnterListenFur);
            nothing.ListenTouchEffect = Engine.MakePrefab(new GameObject("ListenTouchEffect"));
            nothing.ListenTouchEffect.AddComponent<SelfDestroy>().Delay = 1f;
            Fill.Refs(nothing);
            return level;
        }

        /// <summary>503: two strands that float up once broken.</summary>
        static GameLevel Weird()
        {
            var level = Levels.Level(503);
            var nothing = Nothing(level);
            foreach (var x in new[] { -8f, 8f })
                Levels.Strand(level, "WeirdStrand" + x, x).OnBrokenFromRootCallBack.AddListener(nothing.WeirdFurBreakFromRoot);
            Fill.Refs(nothing);
            return level;
        }

        /// <summary>504: no strand; the trees fade in and the level ends by itself.</summary>
        static GameLevel Peaceful()
        {
            var level = Levels.Level(504);
            // The sharing screenshot is taken 8 s after the finish, once the trees are in.
            level.LevelFinishDelayTime = 7f;
            var nothing = Fill.Refs(Nothing(level));
            Sound(nothing.PeacefulAudioSource);
            nothing.PeacefulAudioSource.loop = true;
            // Append puts the central tree after the others, so every tree, the central one
            // included, starts at Color.clear, which is fully transparent.
            foreach (var tree in nothing.PeacefulTreeSpriteRenderers.Append(nothing.PeacefulCentralTreeSpriteRenderer))
                tree.color = Color.clear;
            return level;
        }

        /// <summary>505: thirteen strands, one for each emotion line, shown one at a time, and emoji
        /// decorations around them.</summary>
        static GameLevel Emotion()
        {
            var level = Levels.Level(505);
            var nothing = Nothing(level);
            // Thirteen sprites named emotion0 to emotion12; their count drives the strand loop
            // below, so strand i, sprite i and clip i share an index.
            var sprites = Enumerable.Range(0, 13).Select(i => Sprite("emotion" + i)).ToList();
            // The configure callback looks up a child named Sprite on the node; this one node
            // object is passed as the last node of every emotion strand.
            var last = Levels.Node("EmotionNode", go =>
            {
                var node = go.AddComponent<EmotionNode>();
                node.EmotionSprites = sprites;
                node.SpriteRenderer = go.transform.Find("Sprite").GetComponent<SpriteRenderer>();
            });
            nothing.EmotionNodes = new List<FurRootNode>();
            nothing.EmotionNodesAudioClips = new List<AudioClip>();
            for (int i = 0; i < sprites.Count; i++)
            {
                // Only strand 0 is active at start; the rest wait for activation, which
                // EmotionFurActivated hears.
                var fur = Levels.Strand(level, "EmotionStrand" + i, 0f, activateOnInitialized: i == 0, last: last);
                fur.OnFurActivatedCallBack.AddListener(nothing.EmotionFurActivated);
                fur.OnBrokenFromRootCallBack.AddListener(nothing.EmotionFurBreak);
                nothing.EmotionNodes.Add(fur);
                nothing.EmotionNodesAudioClips.Add(new AudioClip { name = "emotion" + i, length = 1f });
            }
            // Two decorations, at (-20, 25) and (20, 25), draw from the same sprite list as the
            // strands.
            foreach (var x in new[] { -20f, 20f })
            {
                var decoration = Scene.Add<EmotionEmojiDecoration>(level.transform, "EmojiDecoration" + x);
                decoration.transform.localPosition = new Vector3(x, 25f, 0f);
                decoration.RandomSprites = sprites;
                Fill.Refs(decoration);
            }
            // Runs last, once both lists hold all thirteen entries.
            Fill.Refs(nothing);
            return level;
        }

        /// <summary>1000: the closing lines, the rate panel, then the credits.</summary>
        static GameLevel Grateful()
        {
            // Level 1000 gets no strands or extra fields, only the NothingLogic with its
            // references.
            var level = Levels.Level(1000);
            Fill.Refs(Nothing(level));
            return level;
        }
    }
}
