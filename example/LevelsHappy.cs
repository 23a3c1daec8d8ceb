/*
 * Builds the five levels run by HappyLogic: 3, 101, 102, 104 and 105, in that order. Each builder
 * starts from Levels.Level, adds one HappyLogic, makes node templates with Levels.Node and strands
 * with Levels.Strand, and wires the strand events to HappyLogic methods. Fixed references are set
 * first, then Fill.Refs fills the plain ones still empty, and only after that are filled objects
 * hidden, placed or recoloured. The order matters because those later lines would find the fields
 * empty without Fill.Refs. Face and Heart are shared helpers for face nodes and heart nodes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by HappyLogic.</summary>
    public static class LevelsHappy
    {
        /// <summary>
        /// Of these ids only 105 is in Levels' own-hint list, so Love alone starts with UseHint
        /// set.
        /// </summary>
        public static IEnumerable<GameLevel> Build()
        {
            yield return Fun();
            yield return Happy();
            yield return Surprise();
            yield return Kind();
            yield return Love();
        }

        /// <summary>Level 3: a strand whose tip is a gun. Ships fly in from the top toward the space above
        /// the gun; while a clip touches the strand the gun fires up at them. The twentieth ship shot down
        /// breaks the strand off, and the gift on its first node falling onto the ground ends the level.</summary>
        static GameLevel Fun()
        {
            var level = Levels.Level(3);
            var happy = level.gameObject.AddComponent<HappyLogic>();
            // The bullet template is a trigger circle with no gravity, tagged "Bullet"; the gun is
            // given its Rigidbody2D as the prefab.
            var bullet = Engine.MakePrefab(new GameObject("FunBullet"));
            bullet.tag = "Bullet";
            bullet.AddComponent<CircleCollider2D>().isTrigger = true;
            bullet.AddComponent<Rigidbody2D>().gravityScale = 0f;
            var gun = Levels.Node("FunGun", go =>
            {
                // Turned round, so the gun fires away from the skin.
                go.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
                var logic = go.AddComponent<FunGunLogic>();
                // The spawn point is at local (0, -1). After the 180° turn this points along the
                // node's outward side, away from the skin.
                logic.BulletSpawnPosition = Scene.Child(go.transform, "BulletSpawnPosition").transform;
                logic.BulletSpawnPosition.localPosition = new Vector3(0f, -1f, 0f);
                logic.FunBulletPrefab = bullet.GetComponent<Rigidbody2D>();
                // Runs after BulletSpawnPosition and FunBulletPrefab are set, so only the
                // remaining empty fields of the gun logic are made.
                Fill.Refs(logic);
            });
            var fur = Levels.Strand(level, "FunStrand", 0f, last: gun);
            fur.CannotBePulled = true;
            // Replaces the plain first node given by Levels.Strand. The gun stays as the last
            // node, and the middle nodes stay plain.
            fur.FurFirstNodePrefab = Levels.Node("FunGiftNode", go =>
            {
                var gift = Scene.Add<FunGift>(go.transform, "FunGift");
                var box = gift.gameObject.AddComponent<BoxCollider2D>();
                box.size = new Vector2(2f, 2f);
                // The gift collider starts disabled and is kept in GiftCollider, so the logic can
                // turn it on later.
                box.enabled = false;
                gift.GiftCollider = box;
                Fill.Refs(gift);
                // ClickEffect exists only once Fill.Refs has made it, so it is hidden after the
                // call.
                gift.ClickEffect.SetActive(false);
            });
            fur.OnFurActivatedCallBack.AddListener(happy.OnFunFurActivated);
            fur.OnClipHeadEnterFurEventCallBack.AddListener(happy.OnClipEnterFunFur);
            fur.OnClipHeadExitFurEventCallBack.AddListener(happy.OnClipLeaveFunFur);
            happy.FunRootNode = fur;

            var ship = Engine.MakePrefab(new GameObject("FunEnemyShip")).AddComponent<FunEnemyShip>();
            ship.Rigidbody2D = ship.gameObject.AddComponent<Rigidbody2D>();
            ship.Rigidbody2D.gravityScale = 0f;
            ship.gameObject.AddComponent<CircleCollider2D>().radius = 1.2f;
            // The explosion template is given a SelfDestroy with Delay 1, as the shared break
            // effect in Levels is.
            ship.ShipExplodeEffect = Engine.MakePrefab(new GameObject("ShipExplodeEffect")).transform;
            ship.ShipExplodeEffect.gameObject.AddComponent<SelfDestroy>().Delay = 1f;
            Fill.Refs(ship);
            happy.FunEnemyShipPrefab = ship;
            happy.EnemyShipSpawnPoints = new List<Transform>();
            for (int i = 0; i < 10; i++)
            {
                var point = Scene.Child(level.transform, "EnemyShipSpawnPoint" + i).transform;
                // There are ten points across the top, with x = -27 + 6i from -27 to 27, all at y
                // 40.
                point.localPosition = new Vector3(-27f + 6f * i, 40f, 0f);
                // Each point faces (0, 26). For i = 0 the up vector is (0,26) - (-27,40) =
                // (27,-14), and for i = 5 it is (-3,-14).
                point.up = new Vector3(0f, 26f, 0f) - point.localPosition;
                happy.EnemyShipSpawnPoints.Add(point);
            }

            var ground = Scene.Child(level.transform, "FunGround");
            ground.tag = "Ground";
            ground.transform.localPosition = new Vector3(0f, -50f, 0f);
            var groundBox = ground.AddComponent<BoxCollider2D>();
            groundBox.size = new Vector2(56f, 2f);
            // The ground collider starts disabled and is reached through GroundCollider2D.
            groundBox.enabled = false;
            happy.GroundCollider2D = groundBox;
            Fill.Refs(happy);
            // FunScoreTextMesh is made by Fill.Refs, so it can only be placed after that call.
            happy.FunScoreTextMesh.transform.localPosition = new Vector3(0f, -12f, 0f);
            return level;
        }

        /// <summary>Four strands, each ending in a face; a clip head's touch breaks a strand, and its face
        /// drops and bounces on the ground. More faces spring up once all have broken.</summary>
        static GameLevel Happy()
        {
            var level = Levels.Level(101);
            // A longer finish delay than the default 1 second set by Levels.Level.
            level.LevelFinishDelayTime = 8f;
            var happy = level.gameObject.AddComponent<HappyLogic>();
            happy.HappyBGM = Scene.Add<AudioSource>(level.transform, "HappyBGM");
            // A looping clip of length 60 named happy_bgm is built in code, as Fill makes clips.
            happy.HappyBGM.clip = new AudioClip { name = "happy_bgm", length = 60f };
            happy.HappyBGM.loop = true;
            happy.HappyLaughAudioSources = new List<AudioSource>();
            for (int i = 0; i < 4; i++)
                happy.HappyLaughAudioSources.Add(Scene.Add<AudioSource>(level.transform, "HappyLaugh" + i));
            happy.HappyFaceSpawnPointLeft = Scene.Child(level.transform, "HappyFaceSpawnPointLeft").transform;
            happy.HappyFaceSpawnPointLeft.localPosition = new Vector3(-26f, -30f, 0f);
            happy.HappyFaceSpawnPointRight = Scene.Child(level.transform, "HappyFaceSpawnPointRight").transform;
            happy.HappyFaceSpawnPointRight.localPosition = new Vector3(26f, -30f, 0f);
            // The free face template has its body simulated, gravity 3, and its collider and
            // animator enabled.
            happy.HappyFacePrefab = Face(Engine.MakePrefab(new GameObject("HappyFace")), true);
            happy.HappyGroundGameObject = Scene.Child(level.transform, "HappyGround");
            happy.HappyGroundGameObject.tag = "Ground";
            happy.HappyGroundGameObject.transform.localPosition = new Vector3(0f, -50f, 0f);
            happy.HappyGroundGameObject.AddComponent<BoxCollider2D>().size = new Vector2(56f, 2f);
            // Strand i takes FaceColors[i] below, so this list must hold at least four colours.
            happy.FaceColors = new List<Color> { new Color(1f, 0.9f, 0.2f), new Color(1f, 0.5f, 0.3f), new Color(0.5f, 0.9f, 0.4f), new Color(0.4f, 0.8f, 1f) };

            // On the strand, the face is a child of the head node and built with free set to
            // false. It is inert until the logic frees it.
            var head = Levels.Node("HappyHead", go => Face(Scene.Child(go.transform, "Face"), false));
            for (int i = 0; i < 4; i++)
            {
                // Strands sit at x -18, -6, 6 and 18, each of length 3 with a head as its last
                // node.
                var fur = Levels.Strand(level, "HappyStrand" + i, -18f + 12f * i, length: 3f, last: head);
                fur.ColorParam1 = happy.FaceColors[i];
                fur.OnChildNodeSpawnedCallBack.AddListener(happy.OnHappyNodeSpawned);
                fur.OnFurFixedUpdatedCallBack.AddListener(happy.HappyFurUpdate);
                fur.OnClipHeadEnterFurEventCallBack.AddListener(happy.OnClipHeadEnterHappyFur);
                fur.OnBrokenFromRootCallBack.AddListener(happy.HappyFurBreakFromRoot);
            }
            Fill.Refs(happy);
            return level;
        }

        /// <summary>A bouncing face: its body and collider wake when it is set free.</summary>
        static HappyNodeLogic Face(GameObject go, bool free)
        {
            var face = go.AddComponent<HappyNodeLogic>();
            face.Rigidbody2D = go.AddComponent<Rigidbody2D>();
            // A single flag sets the simulation, gravity (3 or 0), the collider and the animator,
            // so a held face stays still and a free one falls and bounces.
            face.Rigidbody2D.simulated = free;
            face.Rigidbody2D.gravityScale = free ? 3f : 0f;
            face.CircleCollider2D = go.AddComponent<CircleCollider2D>();
            face.CircleCollider2D.enabled = free;
            // Fills Animator among the other empty fields. The next line needs it to be there.
            Fill.Refs(face);
            face.Animator.enabled = free;
            return face;
        }

        /// <summary>One strand: its break sets off the party effects.</summary>
        static GameLevel Surprise()
        {
            var level = Levels.Level(102);
            // Two seconds between the last event and the finish, instead of the default one.
            level.LevelFinishDelayTime = 2f;
            var happy = level.gameObject.AddComponent<HappyLogic>();
            Levels.Strand(level, "SurpriseStrand", 0f).OnBrokenFromRootCallBack.AddListener(happy.SurpriseFurBreakFromRoot);
            Fill.Refs(happy);
            // All three effects are made by Fill.Refs and hidden until the break sets them off.
            foreach (var effect in new[] { happy.SurpriseEffect, happy.SurpriseEffect2, happy.SurpriseEffect3 })
                effect.SetActive(false);
            return level;
        }

        /// <summary>A strand hanging down from above, its last node a lift: pulled down to the chick on the
        /// skin it picks the chick up, and let go it springs back into the box by its tip, which sends the
        /// chick home.</summary>
        static GameLevel Kind()
        {
            var level = Levels.Level(104);
            // The skin is moved down so its top edge is at y -40, and the strand roots above it.
            level.Skin.transform.localPosition = new Vector3(0f, -40f, 0f);
            var happy = level.gameObject.AddComponent<HappyLogic>();
            var lift = Levels.Node("KindLift", go => go.AddComponent<KindLiftLogic>());
            // The root is at (-10, 12), and with the grow direction flipped below, the strand
            // hangs down with the lift as its last node.
            var fur = Levels.Strand(level, "KindStrand", -10f, 12f, 4f, last: lift);
            fur.GrowDirection = Vector2.down;
            fur.OnFurActivatedCallBack.AddListener(happy.OnKindFurActivated);
            fur.OnFurUpdatedCallBack.AddListener(happy.KindFurUpdate);
            happy.KindFurRootNode = fur;

            var home = Scene.Child(level.transform, "KindHome");
            // The home box reuses the "ToiletFur" tag. It sits at x -10, directly under the strand
            // root.
            home.tag = "ToiletFur";
            home.transform.localPosition = new Vector3(-10f, -4.8f, 0f);
            var box = home.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(4f, 4f);

            var chick = Scene.Child(level.transform, "Chick");
            // The chick is tagged "Shaver" and placed at (-10, -38), straight below the strand and
            // just above the skin's top edge.
            chick.tag = "Shaver";
            chick.transform.localPosition = new Vector3(-10f, -38f, 0f);
            chick.AddComponent<SpriteRenderer>();
            box = chick.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(3f, 3f);
            var bubble = Scene.Child(chick.transform, "Bubble");
            // Scaled to zero, the bubble is invisible until something scales it up.
            bubble.transform.localScale = Vector3.zero;
            // The bubble text sits under Bubble/Frame/Text and has a MeshRenderer added so it can
            // be drawn.
            Scene.Add<TextMesh>(Scene.Child(bubble.transform, "Frame").transform, "Text").gameObject.AddComponent<MeshRenderer>();

            happy.ChickFinalDestination = Scene.Child(level.transform, "ChickFinalDestination").transform;
            // The chick's end point is at (14, -36), to the right of the strand.
            happy.ChickFinalDestination.localPosition = new Vector3(14f, -36f, 0f);
            Fill.Refs(happy);
            return level;
        }

        /// <summary>A strand of seven hearts that cannot be pulled: held, each heart plays its clip and hands
        /// on to the next toward the root, and the first heart's clip ends the focus.</summary>
        static GameLevel Love()
        {
            var level = Levels.Level(105);
            var happy = level.gameObject.AddComponent<HappyLogic>();
            // The last node template calls FocusNextNode when its clip ends. In the next line, the
            // first node's calls FinishFocus instead.
            var fur = Levels.Strand(level, "HeartStrand", 0f, length: 3.5f, last: Heart("Heart", "FocusNextNode"));
            fur.FurFirstNodePrefab = Heart("FirstHeart", "FinishFocus");
            // Every node except the first uses the same heart template as the last node.
            fur.FurMiddleNodePrefab = fur.FurLastNodePrefab;
            fur.CannotBePulled = true;
            fur.OnFurActivatedCallBack.AddListener(happy.OnHeartFurActivated);
            fur.OnClipHeadEnterFurEventCallBack.AddListener(happy.OnLoveFocusStart);
            fur.OnClipHeadExitFurEventCallBack.AddListener(happy.OnLoveFocusEnd);
            happy.HeartRootNode = fur;
            // Reuses the JellySprite that Levels.Level put on the skin.
            happy.LoveSkinJellySprite = level.Skin.GetComponent<JellySprite>();
            Fill.Refs(happy);
            // LoveParticle and FinishLevelCover are made by Fill.Refs. The particle is hidden, and
            // the cover is set fully transparent black.
            happy.LoveParticle.gameObject.SetActive(false);
            happy.FinishLevelCover.color = new Color(0f, 0f, 0f, 0f);
            return level;
        }

        /// <summary>A heart node whose clip, played at the "Speed" parameter, beats halfway and calls its
        /// end method at the end.</summary>
        static FurChildNode Heart(string name, string end) => Levels.Node(name, go =>
        {
            var animator = go.AddComponent<Animator>();
            // The clip's playback speed follows the "Speed" parameter.
            animator.speedParameter = "Speed";
            // The half-second clip fires HeartBeatVibrate at 0.25 s and the method named by end at
            // 0.5 s, when the clip ends.
            animator.clip = new AnimationClip { name = name, length = 0.5f, events = new[]
            {
                new AnimationEvent { time = 0.25f, functionName = "HeartBeatVibrate" },
                new AnimationEvent { time = 0.5f, functionName = end }
            } };
            var heart = go.AddComponent<HeartNodeLogic>();
            heart.Animator = animator;
            // The node itself has no SpriteRenderer; this finds the "Sprite" child that
            // Levels.Node adds before running this setup. Passing true includes it even if it is
            // inactive.
            heart.HeartSprite = go.GetComponentInChildren<SpriteRenderer>(true);
            Fill.Refs(heart);
        });
    }
}
