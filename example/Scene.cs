/*
 * Builds the main scene's object graph in code and hands back its GameplayManager. Load resets the
 * engine, points the data path and the prefs folder at the given folders, reloads prefs, and only
 * then runs Build inside Engine.LoadScene. Build makes the camera with all its effects off, then
 * the audio manager, the clip control and each panel. Most parts go through one pattern: Add makes
 * a child holding the component, Fill.Refs fills its references, Button wires a click by name, and
 * the part is hidden. Button reuses a direct child that already has the name, so a click can land
 * on an object made earlier instead of on a new sibling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoLocalization;
using HedgehogTeam.EasyTouch;
using PostProcess;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The main scene, built in code as the engine would load it from its scene file: GameplayManager
    /// and everything it reaches, with each button wired to the method its place names.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Passing false to SetParent keeps the new object's local position, rotation and scale at
        /// their defaults under the parent instead of keeping world values; a null parent leaves it
        /// at the root. The active flag is applied after parenting.
        /// </summary>
        public static GameObject Child(Transform parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Always makes a new active child named name, so two calls with one name give two
        /// siblings; only the component is returned.
        /// </summary>
        public static T Add<T>(Transform parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

        /// <summary>A button (named for the `click` command) on a new child or on an existing object.</summary>
        public static Button Button(Transform parent, string name, UnityAction onClick)
        {
            // Transform.Find with a plain name looks only at direct children and returns the first
            // match, so an earlier child of this name gets the Button, and a new child is made
            // only when there is none.
            var button = (parent.Find(name)?.gameObject ?? Child(parent, name)).AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A QuickTap (and QuickTouch) on a collider, for the `tap` command.</summary>
        public static QuickTap Tap(GameObject go, UnityAction<Gesture> onTap, Vector2 size)
        {
            // A Collider2D already on the object is kept and size is then ignored; only an object
            // without one gets a box of that size.
            if (go.GetComponent<Collider2D>() == null) go.AddComponent<BoxCollider2D>().size = size;
            var tap = go.AddComponent<QuickTap>();
            tap.onTap.AddListener(onTap);
            return tap;
        }

        /// <summary>Loads the main scene: the data folder and the prefs folder are settings.</summary>
        public static GameplayManager Load(string dataPath, string prefsFolder)
        {
            // Prefs are pointed at their folder and reloaded before the scene is built, so any
            // component that reads them while Build runs sees this folder's values.
            Engine.Reset();
            Application.dataPath = dataPath;
            PlayerPrefs.Folder = prefsFolder;
            PlayerPrefs.Reload();
            // manager is set inside the callback, so the result is null unless Engine.LoadScene
            // runs Build before it returns.
            GameplayManager manager = null;
            Engine.LoadScene(() => manager = Build());
            return manager;
        }

        static GameplayManager Build()
        {
            // Camera.main finds the first enabled camera tagged MainCamera; ClipControl converts
            // touches through it.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = GameConstant.CameraOriginalPosition;
            // 100 units tall: the levels are laid out for a view from y -49 to 51.
            camera.AddComponent<Camera>().orthographicSize = 50f;

            var root = new GameObject("GameplayManager");
            var t = root.transform;
            var gm = root.AddComponent<GameplayManager>();
            // Every effect sits on the camera and the manager keeps a reference to each one, so
            // they can be switched on later.
            gm.CameraBlinkEffect = camera.AddComponent<BlinkEffect>();
            gm.FearTvEffect = camera.AddComponent<CameraFilterPack_Noise_TV>();
            gm.CameraDisgustingEffect = camera.AddComponent<CameraFilterPack_FX_Glitch1>();
            gm.CameraPaperEffect = camera.AddComponent<CameraFilterPack_Drawing_Paper>();
            gm.CameraFilterPack_Glow_GlowEffect = camera.AddComponent<CameraFilterPack_Glow_Glow>();
            // All five start disabled, so none of them runs until something enables it through
            // these fields.
            new List<Behaviour> { gm.CameraBlinkEffect, gm.FearTvEffect, gm.CameraDisgustingEffect, gm.CameraPaperEffect, gm.CameraFilterPack_Glow_GlowEffect }
                .ForEach(e => e.enabled = false);

            var audio = Add<AudioManager>(t, "AudioManager");
            // The clips are named right after Fill.Refs, so it must have filled both fields first;
            // a null clip would throw on the name assignment.
            Fill.Refs(audio);
            audio.GenericPullingAudioClip.name = "pulling";
            audio.GenericBreakRootAudioClip.name = "break_root";

            gm.ClipControl = BuildClipControl(t);
            gm.LanguageSettingPanel = BuildLanguagePanel(t);
            gm.LevelSelectionPanel = BuildLevelSelectionPanel(t);
            gm.LevelMenu = BuildLevelMenu(t);
            // Each key is looked up by Panel as a field of SocialPanel: a Button field gets the
            // listener, a GameObject field gets a new Button on that object, and a key with no
            // such field gets a new button under the panel object.
            gm.SocialPanel = Panel<SocialPanel>(t, "SocialPanel", p => new Dictionary<string, UnityAction>
            {
                {"FacebookButton", p.OpenFacebook}, {"TwitterButton", p.OpenTwitter}, {"Instagram", p.OpenInstagram},
                {"WeChatButton", p.OpenWechat}, {"WeiboButton", p.OpenWeibo}, {"Discord", p.OpenDiscord},
                {"Telegram", p.OpenTelegram}, {"RateGame", p.RateGame}, {"OpenStore", p.OpenStore}, {"CloseSocial", p.HidePanel}
            });
            gm.IAPPanel = Panel<IAPPanel>(t, "IAPPanel", p => new Dictionary<string, UnityAction>
            {
                {"ExtremeLoveButton", p.PurchaseExtremeLove}, {"GreatLoveButton", p.PurchaseGreatLove},
                {"GenerousLoveButton", p.PurchaseGenerousLove}, {"NoLoveButton", p.NoLove}, {"WatchAdButtonButton", p.WatchAd}
            });
            gm.IAPPanel_China_Android = Panel<IAPPanel_China_Android>(t, "IAPPanel_China_Android", p => new Dictionary<string, UnityAction>
            {
                {"AlipayButton", p.PurchaseAlipay}, {"WechatpayButton", p.PurchaseWechatPay}, {"NoLoveButton", p.NoLove}
            });
            gm.RateGamePanel = Panel<RateGamePanel>(t, "RateGamePanel", p => new Dictionary<string, UnityAction>
            {
                {"RateGameButton", p.RateGame}, {"NoButton", p.NoRateGame}
            });
            // No buttons: only references, parenting and hiding apply.
            gm.PopupPanel = Panel<PopUpPanel>(t, "PopupPanel", p => new Dictionary<string, UnityAction>());
            gm.CreditsPanel = Panel<CreditsPanel>(t, "CreditsPanel", p => new Dictionary<string, UnityAction> { {"CloseButton", p.HidePanel} });

            gm.TheWeirdSharingButton = Add<TheWeirdSharingButton>(t, "TheWeirdSharingButton");
            gm.TheWeirdSharingButton.gameObject.SetActive(false);
            gm.GameLevelPrefabs = Levels.Prefabs();
            // The extra names are passed to Fill.Refs together with the manager.
            Fill.Refs(gm, "CurrentGameLevel", "FullScreenDialogueText", "GameLevelTopDialogueText");
            // Hidden at start, like the launch panels below.
            gm.NormalCorners.SetActive(false);
            // Renamed after Fill.Refs, so the two Normal text objects carry the names without the
            // Normal suffix.
            gm.FullScreenDialogueTextNormal.gameObject.name = "FullScreenDialogueText";
            gm.GameLevelTopDialogueTextNormal.gameObject.name = "GameLevelTopDialogueText";

            // The launch panels show at start; every other panel waits for its caller.
            new[] { gm.VoiceoverPanel, gm.PlayTestVersionPanel, gm.AskBackToMenuButton, gm.BackToMenuPanel,
                    gm.ScreenshootSpritePanelGameObject, gm.TrailerFakeSkinGameObject }.ToList().ForEach(p => p.SetActive(false));
            Button(gm.VoiceoverPanel.transform, "Cantonese", gm.SelectCantoneseVoiceover);
            Button(gm.VoiceoverPanel.transform, "PuTongHua", gm.SelectPuTongHuaVoiceover);
            // Looking for the button's own name under its parent finds the button object itself,
            // unless an earlier sibling shares that name, so the click is added to it instead of
            // to a new object.
            Button(gm.AskBackToMenuButton.transform.parent, gm.AskBackToMenuButton.name, gm.AskBackToMenu);
            Button(gm.BackToMenuPanel.transform, "BackToMenu", gm.BackToMenu);
            Button(gm.BackToMenuPanel.transform, "NoBackToMenu", gm.NoBackToMenu);
            // t is the GameplayManager object, so these two go on its direct children of these
            // names, or on new ones.
            Button(t, "VibrationButtonImage", gm.ToogleVibrationSetting);
            Button(t, "TrailerMode", gm.ToogleTrailerMode);

            // The sharing window: the screenshot button (and its tap) shares, the close button moves on.
            gm.ScreenshootButton.onClick.AddListener(gm.SocialShareScreenShoot);
            // The button, the tap and the touch all start off; the screenshot can only be shared
            // once something turns them on.
            gm.ScreenshootButton.interactable = false;
            gm.ScreenshootQuickTap.onTap.AddListener(g => gm.SocialShareScreenShoot());
            // QuickTap needs a collider; this one is 20 by 20 world units.
            gm.ScreenshootQuickTap.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
            gm.ScreenshootQuickTap.enabled = false;
            gm.ScreenshootQuickTouch.enabled = false;
            Button(gm.ScreenshootSpritePanelGameObject.transform, "CloseSharingWindow", gm.HideSharingWindow);
            return gm;
        }

        /// <summary>
        /// Part 2 is built before part 1 because part 1's ShaverPlug field points at it.
        /// </summary>
        static ClipControl BuildClipControl(Transform parent)
        {
            var control = Add<ClipControl>(parent, "ClipControl");
            control.EnableControl = true;
            control.ClipHead1 = ClipHead(control.transform, "ClipHead1");
            control.ClipHead2 = ClipHead(control.transform, "ClipHead2");

            control._shaverPart2ShaverPlug = Add<ShaverPlug>(control.transform, "ShaverPart2");
            Fill.Refs(control._shaverPart2ShaverPlug);
            // The tags and the plug's collider that the hurry level's charger and fur nodes look for.
            control._shaverPart2ShaverPlug.tag = "ShaverPlug";
            control._shaverPart2ShaverPlug.gameObject.AddComponent<BoxCollider2D>();
            control._shaverPart1ShaverLogic = Add<ShaverLogic>(control.transform, "ShaverPart1");
            control._shaverPart1ShaverLogic.ShaverPlug = control._shaverPart2ShaverPlug;
            // Part 1 keeps its own BoxCollider2D in its Collider2D field, besides having it on its
            // object.
            control._shaverPart1ShaverLogic.Collider2D = control._shaverPart1ShaverLogic.gameObject.AddComponent<BoxCollider2D>();
            control._shaverPart1ShaverLogic.tag = "Shaver";
            Fill.Refs(control._shaverPart1ShaverLogic);

            control.StressPump = Add<StressPumpParent>(control.transform, "StressPump");
            control.StressPump.Cliphead = control.ClipHead1;
            control.StressPump.StressedPump = Add<StressedPump>(control.StressPump.transform, "StressedPump");
            control.StressPump.StressedPump.ClipHead = control.ClipHead1;
            // In Unity, trigger messages need a Rigidbody2D on at least one of the two colliders;
            // kinematic keeps physics from moving the pump, whose position ClipControl sets
            // directly from the first touch in toilet mode.
            control.StressPump.StressedPump.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            control.StressPump.StressedPump.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            Fill.Refs(control.StressPump.StressedPump);
            // All three start hidden; ClipControl.Update shows them again while ShaverMode or
            // ToiletMode is on, and StartStressed also shows the pump.
            foreach (var part in new Component[] { control._shaverPart1ShaverLogic, control._shaverPart2ShaverPlug, control.StressPump })
                part.gameObject.SetActive(false);
            return control;
        }

        /// <summary>
        /// Each head is tagged Clip, has a circle one world unit across and a kinematic body, so it
        /// is placed by ClipControl rather than by physics. It starts inactive until UpdateHead
        /// finds a touch for it.
        /// </summary>
        static ClipHead ClipHead(Transform parent, string name)
        {
            var head = Add<ClipHead>(parent, name);
            head.tag = "Clip";
            head.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
            head.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            head.gameObject.SetActive(false);
            return head;
        }

        /// <summary>A panel with its references filled, its named buttons wired, and its panel hidden.</summary>
        static T Panel<T>(Transform parent, string name, Func<T, Dictionary<string, UnityAction>> buttons) where T : MonoBehaviour
        {
            var panel = Add<T>(parent, name);
            Fill.Refs(panel);
            // T must have a public instance field named Panel holding a GameObject; without it
            // GetField gives null and GetValue throws.
            var panelObject = (GameObject)typeof(T).GetField("Panel").GetValue(panel);
            // Parts are moved under the Panel object before the buttons are wired, so new buttons
            // and found ones both sit under the object that is hidden at the end.
            IntoPanel(panel, panelObject);
            foreach (var pair in buttons(panel))
            {
                // A key with no public field gives null here; with a field that holds neither a
                // Button nor a GameObject, the else branch falls back to the panel object.
                var existing = typeof(T).GetField(pair.Key)?.GetValue(panel);
                if (existing is Button b) b.onClick.AddListener(pair.Value);
                else Button((existing as GameObject)?.transform.parent ?? panelObject.transform, pair.Key, pair.Value);
            }
            // Effects wait for their moment.
            foreach (var field in typeof(T).GetFields().Where(f => f.Name.EndsWith("Particle") && f.FieldType == typeof(GameObject)))
                ((GameObject)field.GetValue(panel)).SetActive(false);
            // Hidden last, after all its buttons and effects are in place.
            panelObject.SetActive(false);
            return panel;
        }

        /// <summary>Puts the panel's parts under its Panel object, so that they show and hide with it.</summary>
        static void IntoPanel(Component panel, GameObject panelObject)
        {
            // The Panel object itself is skipped so it is never made its own child;
            // worldPositionStays false keeps each part's local values.
            foreach (Transform part in panel.transform)
                if (part != panelObject.transform) part.SetParent(panelObject.transform, false);
        }

        static LanguagePanel BuildLanguagePanel(Transform parent)
        {
            var panel = Add<LanguagePanel>(parent, "LanguagePanel");
            panel.LanguageSelectionButtons = new List<LanguageSelectionButton>();
            Fill.Refs(panel, "FirstButton");
            IntoPanel(panel, panel.Panel);
            // Every language becomes a button except the three named here; names count only kept
            // buttons, so they run Language0, Language1 and so on with no gaps for skipped values.
            foreach (AvailableLanguage language in Enum.GetValues(typeof(AvailableLanguage)))
            {
                if (language == AvailableLanguage.Unused || language == AvailableLanguage.Italian || language == AvailableLanguage.ChineseTw) continue;
                var button = Add<LanguageSelectionButton>(panel.Panel.transform, "Language" + panel.LanguageSelectionButtons.Count);
                button.Language = language;
                Fill.Refs(button);
                // The label shows the enum name as is.
                button.Text.text = language.ToString();
                var b = button;
                // Under its parent, the button's own name finds the LanguageSelectionButton
                // object, so the UI Button sits on it and a click calls SelectLanguage with that
                // button.
                Button(button.transform.parent, button.name, () => panel.SelectLanguage(b));
                panel.LanguageSelectionButtons.Add(button);
            }
            // The first kept language; if every value were skipped, the empty list would make this
            // throw.
            panel.FirstButton = panel.LanguageSelectionButtons[0];
            panel.Panel.SetActive(false);
            return panel;
        }

        static LevelSelectionPanel BuildLevelSelectionPanel(Transform parent)
        {
            var panel = Add<LevelSelectionPanel>(parent, "LevelSelectionPanel");
            panel.LevelSelectionButtons = new List<LevelSelectionButton>();
            Fill.Refs(panel);
            IntoPanel(panel, panel.Panel);
            // Every zero entry of the map is dropped and ids 106, 107 and 108 are appended; for a
            // map of 0, 101, 102 this gives Level101, Level102, Level106, Level107 and Level108. A
            // repeated id gives a repeated button.
            foreach (var id in GameConstant.LevelIdMap.Where(id => id != 0).Concat(new[] { 106, 107, 108 }))
            {
                var button = Add<LevelSelectionButton>(panel.Panel.transform, "Level" + id);
                button.LevelId = id;
                button.LevelSelectionPanel = panel;
                // Added directly instead of through Button, since the listener is the button's own
                // OnButtonClicked.
                button.Button = button.gameObject.AddComponent<Button>();
                button.Button.onClick.AddListener(button.OnButtonClicked);
                Fill.Refs(button);
                panel.LevelSelectionButtons.Add(button);
            }
            Button(panel.Panel.transform, "CloseLevelSelection", panel.HidePanel);
            panel.Panel.SetActive(false);
            return panel;
        }

        static LevelItemMenu BuildLevelMenu(Transform parent)
        {
            var menu = Add<LevelItemMenu>(parent, "LevelItemMenu");
            // Pin is made beside the menu under the same parent, not under the menu.
            var pin = Child(parent, "Pin");
            menu.PinTransform = pin.transform;

            // The menu item is assembled once here: a title TextMesh with a Mesh child, and a
            // Cover colour assigner.
            var item = Engine.MakePrefab(new GameObject("LevelMenuItem")).AddComponent<LevelMenuItem>();
            item.LevelTitle = Add<TextMesh>(item.transform, "LevelTitle");
            Add<MeshRenderer>(item.LevelTitle.transform, "Mesh");
            item.SpriteImageColorAssigner = Add<SpriteImageColorAssigner>(item.transform, "Cover");
            Fill.Refs(item.SpriteImageColorAssigner, "Image", "TextMesh");
            // Fill.Refs must have filled SpriteRenderer, or this throws; the cover is set to one
            // world unit square.
            item.SpriteImageColorAssigner.SpriteRenderer.size = new Vector2(1f, 1f);
            Fill.Refs(item);
            menu.LevelMenuItemPrefab = item;
            // The background has only a SpriteRenderer.
            menu.LevelMenuItemBgPrefab = Engine.MakePrefab(new GameObject("LevelMenuItemBg"));
            menu.LevelMenuItemBgPrefab.AddComponent<SpriteRenderer>();

            Fill.Refs(menu, "LevelMenuItems", "SpriteRenderers", "TextMeshes", "LevelMenuItemBgs", "Arrows");
            // The clip and the effect are named after Fill.Refs has filled them, as with the audio
            // manager.
            menu.CuriousAudioClip.name = "curious";
            menu.TransitionEffect.name = "transition";
            // Both arrow sets start hidden.
            menu.ArrowsNormal.gameObject.SetActive(false);
            menu.ArrowsNS.gameObject.SetActive(false);
            return menu;
        }
    }
}
