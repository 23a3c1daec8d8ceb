using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by LazyLogic.</summary>
    public static class LevelsLazy
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield return Procrastination1();
            yield return Boring();
            yield return Distraction();
            yield return Tired();
            yield return Procrastination2();
        }

        static LazyLogic Lazy(GameLevel level) => level.gameObject.AddComponent<LazyLogic>();

        // StartBoring puts the contrast filter on the camera itself.
        static LazyLogic FillRefs(LazyLogic lazy) => Fill.Refs(lazy, "BoringCameraEffect");

        static void Sound(AudioSource source) => source.clip = new AudioClip { name = source.name, length = 1f };

        /// <summary>201: a strand hanging from the skin above. Pulled down until its tip reaches y -25, it
        /// says its line and the level ends.</summary>
        static GameLevel Procrastination1()
        {
            var level = Levels.Level(201);
            // The skin is above: its lower edge at local y -14 (world -6), the root 6 units inside it, so the
            // tip reaches y -25 before the root leaves the skin.
            level.Skin.transform.localPosition = new Vector3(0f, 26f, 0f);
            var last = Levels.Node("ProcrastinationNode", go =>
                Fill.Refs(go.AddComponent<ProcrastinationLogic>()).DialogueTextMesh.gameObject.AddComponent<MeshRenderer>());
            var strand = Levels.Strand(level, "ProcrastinationStrand", 0f, -8f, last: last);
            strand.GrowDirection = Vector2.down;
            var lazy = FillRefs(Lazy(level));
            strand.OnFurUpdatedCallBack.AddListener(lazy.Procrastination1FurUpdate);
            return level;
        }

        /// <summary>202: each break spawns a copy of the template strand until the ninth copy breaks.</summary>
        static GameLevel Boring()
        {
            var level = Levels.Level(202);
            var lazy = Lazy(level);
            // Six lines: five on the breaks MoreBoring names, the last when the ninth copy breaks.
            lazy.BoringFurNum = 9;
            lazy.FirstBoringFurRootNode = Levels.Strand(level, "BoringStrand", 0f);
            lazy.BoringFurRootNodePrefab = Levels.Strand(level, "BoringStrandTemplate", 0f);
            lazy.BoringFurRootNodePrefab.ActAsPrefab = true;
            lazy.BoringFurSpawnPoint = lazy.BoringFurRootNodePrefab.transform;
            FillRefs(lazy);
            level.OnFurBreakFromRootCallback.AddListener(lazy.OnBoringRootBreakFromRoot);
            return level;
        }

        /// <summary>203: the real strand between long decoys that cannot be pulled.</summary>
        static GameLevel Distraction()
        {
            var level = Levels.Level(203);
            var lazy = Lazy(level);
            lazy.DistractionRealFurRootNode = Levels.Strand(level, "RealStrand", 0f);
            lazy.DistractionRealFurRootNode.OnBrokenFromRootCallBack.AddListener(lazy.DistractionFurBreakFromRoot);
            lazy.DistractionFurLogics = new List<DistractionFurLogic>();
            foreach (var x in new[] { -21f, -14f, -7f, 7f, 14f, 21f })
            {
                var fur = Levels.Strand(level, "DistractionStrand" + x, x, length: 10f);
                // Empty, as the scene file holds it: DistractionFurLogic.Awake locks it before it grows.
                fur.ChildrenNodes = new List<FurChildNode>();
                var distraction = fur.gameObject.AddComponent<DistractionFurLogic>();
                distraction.RootNode = fur;
                fur.OnChildNodeSpawnedCallBack.AddListener(distraction.OnDistractionFurNodeSpawned);
                lazy.DistractionFurLogics.Add(distraction);
            }
            FillRefs(lazy);
            return level;
        }

        /// <summary>204: the strand drifts with the blinks; the level ends when it breaks.</summary>
        static GameLevel Tired()
        {
            var level = Levels.Level(204);
            var lazy = Lazy(level);
            lazy.TiredFurRootNode = Levels.Strand(level, "TiredStrand", 0f);
            FillRefs(lazy);
            Sound(lazy.SnoozingAudioSource);
            return level;
        }

        /// <summary>205: a sleeping strand and an alarm; tapping the alarm wakes the strand, whose clip
        /// ends by saying its line in the bubble, and ends the level.</summary>
        static GameLevel Procrastination2()
        {
            var level = Levels.Level(205);
            var lazy = Lazy(level);
            var sleepy = Levels.Strand(level, "SleepyStrand", 0f).gameObject;
            // Animation events reach the scripts on the animator's own object.
            Fill.Refs(sleepy.AddComponent<ProcrastinationLogic>()).DialogueTextMesh.gameObject.AddComponent<MeshRenderer>();
            lazy.Procrastination2FurAnimator = sleepy.AddComponent<Animator>();
            lazy.Procrastination2FurAnimator.clip.length = 3f;
            lazy.Procrastination2FurAnimator.clip.events = new[] { new AnimationEvent { time = 3f, functionName = "PlayDialogue2" } };
            lazy.Procrastination2FurAnimator.enabled = false;
            lazy.Procrastination2Alarm = Scene.Child(level.transform, "Procrastination2Alarm").transform;
            lazy.Procrastination2Alarm.localPosition = new Vector3(14f, 20f, 0f);
            Scene.Tap(lazy.Procrastination2Alarm.gameObject, lazy.Procrastination2ClickAlarm, new Vector2(6f, 6f));
            FillRefs(lazy);
            Sound(lazy.Procrastination2AlarmAudioSource);
            lazy.Procrastination2AlarmAudioSource.loop = true;
            return level;
        }
    }
}
