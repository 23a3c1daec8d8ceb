using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by AngerLogic.</summary>
    public static class LevelsAnger
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield return Anger();
            yield return Stressed();
            yield return Hurry();
            yield return Obsessive();
            yield return Determined();
        }

        /// <summary>A level with its AngerLogic; set places the game-script references before the
        /// plain ones are filled.</summary>
        static GameLevel Level(int id, Action<GameLevel, AngerLogic> set)
        {
            var level = Levels.Level(id);
            var anger = level.gameObject.AddComponent<AngerLogic>();
            set(level, anger);
            Fill.Refs(anger);
            // Shown by the logic when their time comes.
            anger.PoopEffect.SetActive(false);
            anger.HintIcon.SetActive(false);
            anger.DetermineAlarm.SetActive(false);
            return level;
        }

        /// <summary>A strand made of one node prefab.</summary>
        static FurRootNode Strand(GameLevel level, string name, float x, float y, float length, FurChildNode node)
        {
            var fur = Levels.Strand(level, name, x, y, length, last: node);
            fur.FurFirstNodePrefab = node;
            fur.FurMiddleNodePrefab = node;
            return fur;
        }

        /// <summary>An angry strand with fire on its nodes that cannot be pulled until it has been left
        /// alone for 10 seconds.</summary>
        static GameLevel Anger() => Level(301, (level, anger) =>
        {
            var node = Levels.Node("AngerFurNode", go => Scene.Add<ParticleSystem>(go.transform, "Fire"));
            var fur = Strand(level, "AngryStrand", 0f, -2f, 5f, node);
            fur.CannotBePulled = true;
            fur.OnFurActivatedCallBack.AddListener(anger.OnAngerFurActivated);
            fur.OnClipHeadEnterFurEventCallBack.AddListener(anger.OnClipEnterAngerFur);
            fur.OnClipHeadStayFurEventCallBack = new FurRootNode.OnClipHeadStayFurEvent();
            fur.OnClipHeadStayFurEventCallBack.AddListener(anger.OnClipStayAngerFur);
            anger.AngryFur = fur;
            anger.AngryFurColor = Color.red;
            anger.CalmFurColor = Color.white;
        });

        /// <summary>The stuck strand, rooted near the bottom of the skin: each pump on it (the pump sucks
        /// nodes tagged "ToiletFur") pushes it down until its root leaves the skin.</summary>
        static GameLevel Stressed() => Level(302, (level, anger) =>
        {
            var node = Levels.Node("ToiletFurNode", go => go.tag = "ToiletFur");
            var fur = Strand(level, "StressedStrand", -10f, -38.5f, 9f, node);
            fur.CannotBePulled = true;
            fur.DoNotDecelerate = true;
            fur.OnBrokenFromRootCallBack.AddListener(anger.StressedFurBrokenFromRoot);
            anger.StressedRootNode = fur;
        });

        /// <summary>A beard of 30 short strands (720 nodes; 670 shaved end the level) and the charger the
        /// shaver's plug goes in.</summary>
        static GameLevel Hurry() => Level(303, (level, anger) =>
        {
            var node = Levels.Node("HurryFurNode");
            node.gameObject.AddComponent<HurryFurNodeLogic>().FurChildNode = node;
            for (var i = 0; i < 30; i++)
            {
                var fur = Strand(level, "HurryStrand" + i, -26.1f + 1.8f * i, -2f, 12f, node);
                fur.NodeScale = 1f;
                fur.OnFurActivatedCallBack.AddListener(anger.HurryFurActivated);
            }

            var charger = Scene.Add<ShaverCharger>(level.transform, "ShaverCharger");
            charger.transform.localPosition = new Vector3(20f, -30f, 0f);
            var box = charger.gameObject.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(4f, 4f);
            charger.AngerLogic = anger;
            Fill.Refs(charger);
            anger.ShaverCharger = charger;
        });

        /// <summary>One strand: plucking it ends the level, or it ends by itself after a minute.</summary>
        static GameLevel Obsessive() => Level(304, (level, anger) =>
            Levels.Strand(level, "ObsessiveStrand", 0f).OnBrokenFromRootCallBack.AddListener(anger.OnObsessiveFurBrokenFromRoot));

        /// <summary>A strand held in the skin and the alarm clock: tapping the alarm (or shaking the device)
        /// drops the strand.</summary>
        static GameLevel Determined() => Level(305, (level, anger) =>
        {
            var fur = Levels.Strand(level, "DeterminedStrand", 0f);
            fur.CannotBePulled = true;
            anger.DeterminedFur = fur;
            anger.DetermineAlarm = Scene.Child(level.transform, "DetermineAlarm");
            anger.DetermineAlarm.transform.localPosition = new Vector3(15f, 20f, 0f);
            anger.DetermineAlarmQuickTap = Scene.Tap(anger.DetermineAlarm, anger.DeterminedButtonClicked, new Vector2(6f, 6f));
            anger.DetermineAlarmQuickTap.enabled = false;
        });
    }
}
