using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by SadLogic.</summary>
    public static class LevelsSad
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield return HeartBroken();
            yield return Disgusting();
            yield return Lonely();
            yield return Lost();
            yield return Fear();
        }

        /// <summary>The level's SadLogic with its references filled (the fear level's TV effect is the camera's).</summary>
        static SadLogic Sad(GameLevel level, SadLogic sad = null) =>
            Fill.Refs(sad ?? level.gameObject.AddComponent<SadLogic>(), "FearTvEffect");

        /// <summary>Four strands, each breaking a crack open and playing the next dialogue; the fourth runs
        /// the rain and the rainbow to the end.</summary>
        static GameLevel HeartBroken()
        {
            var level = Levels.Level(401);
            var sad = Sad(level);
            sad.HeartBrokenHappySkyColor = new Color(0.55f, 0.8f, 1f);
            sad.HeartBrokenRain.SetActive(false);
            sad.HeartBrokenRainbow.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                var fur = Levels.Strand(level, "HeartStrand" + i, -18f + 12f * i);
                fur.GameObjectParam1 = Scene.Child(level.transform, "Crack" + i, false);
                fur.OnBrokenFromRootCallBack.AddListener(sad.StartNextHeartBrokenDialogue);
            }
            return level;
        }

        /// <summary>Three plain strands under the glitch effect; the level ends when all have broken.</summary>
        static GameLevel Disgusting()
        {
            var level = Levels.Level(402);
            Sad(level).DisgustingFinishBg.SetActive(false);
            foreach (var x in new[] { -12f, 0f, 12f })
                Levels.Strand(level, "Strand" + x, x);
            return level;
        }

        /// <summary>A PC, a phone and a music player on strands that cannot be plucked: the PC's power
        /// button is pushed up by a finger, the phone's slider dragged up, the music knob twisted.</summary>
        static GameLevel Lonely()
        {
            var level = Levels.Level(403);
            var sad = Sad(level);
            sad.WinFurRootNode = LonelyStrand(level, sad, "WinStrand", -16f);
            sad.IFurRootNode = LonelyStrand(level, sad, "IStrand", 0f);
            sad.MusicFurRootNode = LonelyStrand(level, sad, "MusicStrand", 16f);
            Fill.Refs(sad.WinMessageAnimator.AddComponent<LonelyPCAnimation>());
            Animation(sad.WinMessageAnimator, "PlayEmailAudio", true);
            Fill.Refs(sad.IMessageAnimator.AddComponent<LonelyLikeAnimation>());
            Animation(sad.IMessageAnimator, "PlayLikeAudio", true);

            var win = Scene.Add<LonelyWinPowerButton>(level.transform, "WinPowerButton");
            win.transform.localPosition = new Vector3(-16f, 16f, 0f);
            win.SadLogic = sad;
            var button = Scene.Child(win.transform, "WinButton");
            button.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
            win.ButtonAnimator = Animation(button, "PlayButtonPressedAudioClip", false);
            var audio = button.AddComponent<LonelyWinPowerAudio>();
            audio.LonelyWinPowerButton = win;
            Fill.Refs(audio);
            Fill.Refs(win);

            var slider = Scene.Add<LonelyIPowerButton>(level.transform, "IPowerButton");
            slider.transform.localPosition = new Vector3(0f, 16f, 0f);
            slider.TargetYPos = 22f;
            slider.SadLogic = sad;
            Fill.Refs(slider);
            slider.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            var drag = slider.gameObject.AddComponent<QuickDrag>();
            drag.onDragStart.AddListener(slider.DragStart);
            drag.onDragEnd.AddListener(slider.DragEnd);

            var knob = Scene.Add<LonelyMusicPowerButton>(level.transform, "MusicKnob");
            knob.transform.localPosition = new Vector3(16f, 16f, 0f);
            knob.SadLogic = sad;
            Fill.Refs(knob);
            knob.gameObject.AddComponent<CircleCollider2D>().radius = 3f;
            knob.gameObject.AddComponent<QuickTwist>().onTwistAction.AddListener(knob.OnTwistAction);
            return level;
        }

        static FurRootNode LonelyStrand(GameLevel level, SadLogic sad, string name, float x)
        {
            var fur = Levels.Strand(level, name, x, length: 4f);
            fur.OnFurActivatedCallBack.AddListener(sad.LonelyFurActivated);
            fur.OnBrokenFromRootCallBack.AddListener(sad.LonelyFurBreakFromRoot);
            return fur;
        }

        /// <summary>An animator whose clip calls the named method half a second in.</summary>
        static Animator Animation(GameObject go, string function, bool enabled)
        {
            var animator = go.AddComponent<Animator>();
            animator.clip.events = new[] { new AnimationEvent { time = 0.5f, functionName = function } };
            animator.enabled = enabled;
            return animator;
        }

        /// <summary>Three strands that drift off on breaking; the third break brings the last strand down
        /// from above onto the skin, and its break ends the level.</summary>
        static GameLevel Lost()
        {
            var level = Levels.Level(404);
            var sad = Sad(level);
            var node = Levels.Node("LostNode", go => Fill.Refs(go.AddComponent<LostNode>()));
            var directions = new[] { new Vector2(-1f, 1f).normalized, Vector2.up, new Vector2(1f, 1f).normalized };
            for (int i = 0; i < 3; i++)
                LostStrand(level, sad, "LostStrand" + i, -14f + 14f * i, -2f, directions[i], node)
                    .OnBrokenFromRootCallBack.AddListener(sad.LostFurRootBreak);
            sad.LostFurLastOne = LostStrand(level, sad, "LostLastStrand", 0f, 28f, Vector2.up, node);
            sad.LostFurLastOne.CannotBePulled = true;
            sad.LostFurLastOne.OnBrokenFromRootCallBack.AddListener(sad.LostFurRootBreakFinal);
            return level;
        }

        static FurRootNode LostStrand(GameLevel level, SadLogic sad, string name, float x, float y, Vector2 direction, FurChildNode node)
        {
            var fur = Levels.Strand(level, name, x, y, 4f, last: node);
            fur.FurFirstNodePrefab = node;
            fur.GrowDirection = direction;
            fur.OnFurActivatedCallBack.AddListener(sad.LostFurActivate);
            return fur;
        }

        /// <summary>In the dark, under TV noise and red lights, one strand of lit nodes; its break turns
        /// the light on and ends the level.</summary>
        static GameLevel Fear()
        {
            var level = Levels.Level(405);
            var sad = level.gameObject.AddComponent<SadLogic>();
            sad.SkinMesh = level.Skin.GetComponent<MeshRenderer>();
            Sad(level, sad);
            sad.SkinMesh.enabled = false;
            sad.SkinSprite.enabled = false;
            sad.FearBg.color = Color.black;
            Fill.Refs(sad.RedLights.AddComponent<FearRedLights>());
            var node = Levels.Node("FearNode", go => Fill.Refs(go.AddComponent<FearNode>()));
            var fur = Levels.Strand(level, "FearStrand", 0f, last: node);
            fur.FurFirstNodePrefab = fur.FurMiddleNodePrefab = node;
            fur.OnBrokenFromRootCallBack.AddListener(sad.FearFurBrokenFromRoot);
            return level;
        }
    }
}
