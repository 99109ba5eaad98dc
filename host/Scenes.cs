using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.ExternalThreadExecuter;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Global.UICamera;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Brarorix.Host
{
    /// <summary>
    /// The game's scenes, in place of Unity's scene files: each is a method that makes the scene's root objects with
    /// the project's own components.
    /// </summary>
    public static class Scenes
    {
        public const string Menu = "Menu";
        public const string TutorialRound = "RoundMainT1_Tutorial";

        public static void RegisterAll()
        {
            SceneManager.Register(GameHost.FirstScene, BuildInitScene);
            SceneManager.Register(Menu, MenuScene.Build);
            RoundScene.Register();
        }

        /// <summary>InitScene: the GlobalContext with the global managers and views, which live across scene loads.</summary>
        private static void BuildInitScene()
        {
            GlobalContext context = SceneBuilder.Context<GlobalContext>();
            List<Component> globals = SceneBuilder.Singletons("Brarorix.Concept.Global", "Brarorix.Concept.Common")
                .Concat(SceneBuilder.Singletons(typeof(InputManager))).ToList();
            // The global views are no BaseViews, which close themselves: the scene holds them closed until opened.
            List<Component> views = SceneBuilder.Views(context, "Brarorix.Concept.Global", "Brarorix.Concept.Menu.PrivacyPolicy");
            views.ForEach(view => view.gameObject.SetActive(false));
            ((GameObject)SceneBuilder.Get(Find<PrivacyPolicyView>(views), "privacyPolicyPanel")).SetActive(false);
            Find<LoadingView>(views).LoadingSlider.maxValue = 100f;
            SceneBuilder.Preset(context, typeof(UICameraManager));

            TutorialManager tutorial = Find<TutorialManager>(globals);
            SceneBuilder.Set(tutorial, "initScene", GameHost.FirstScene);
            SceneBuilder.Set(tutorial, "firstTutorialScene", TutorialRound);
            SceneBuilder.Set(tutorial, "defaultScene", Menu);
            // The steps at the controls of the tutorial round, then at the Menu's buttons, in the order of their keys.
            SceneBuilder.Set(tutorial, "scenarios", new[] { Scenario(TutorialRound, "Game/"), Scenario(Menu, "Menu/") });
            TutorialView tutorialView = Find<TutorialView>(views);
            SceneBuilder.Set(tutorialView, "pointers", Pointers(tutorialView));
            SceneBuilder.Wire((Button)SceneBuilder.Get(tutorialView, "skipTutorialButton"), tutorialView.SkipTutorialClick);
            SceneBuilder.Set(Find<IAPManager>(globals), "menuSceneName", Menu);
            // The worker thread takes its jobs between frames, and takes no game time: its thread is on while it has one.
            ExternalThreadExecuter worker = Find<ExternalThreadExecuter>(globals);
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            EngineLoop.WorkerLock = typeof(ExternalThreadExecuter).GetField("lockObject", Private).GetValue(worker);
            FieldInfo workerThread = typeof(ExternalThreadExecuter).GetField("externalThread", Private);
            EngineLoop.WorkerBusy = () => workerThread.GetValue(worker) != null;

            AnalyticsManager analytics = Find<AnalyticsManager>(globals);
            // Each event is sent under its type's name; those that the callers send with a value name it.
            Dictionary<AnalyticsEventType, string> valueNames = new Dictionary<AnalyticsEventType, string>
            {
                { AnalyticsEventType.TutMenu, "Step" }, { AnalyticsEventType.InAppBuy, "Id" },
                { AnalyticsEventType.LevelStarted, "Level" }, { AnalyticsEventType.LevelComplited, "Level" }
            };
            analytics.Events = Enum.GetValues(typeof(AnalyticsEventType)).Cast<AnalyticsEventType>()
                .Where(type => type != AnalyticsEventType.Disabled)
                .Select(type => new AnalyticsEvent
                {
                    Name = type.ToString(), Type = type, EventName = type.ToString(),
                    ValueName = valueNames.ContainsKey(type) ? valueNames[type] : "", Value = ""
                })
                .ToArray();
            analytics.RelibleAnalyticsSendDeltaTime = 10f;
            analytics.AnalyticsReliableSendCount = 3;
            analytics.gameObject.AddComponent<DummyAnalyticsAdapter>();
            analytics.gameObject.AddComponent<GoogleAnalyticsAdapter>();
            analytics.gameObject.AddComponent<UnityAnalyticsAdapter>();
            SceneBuilder.Set(analytics, "timeTrackingHelper", analytics.gameObject.AddComponent<AnalyticsTimeTrackingHelper>());

            SoundManager sound = Find<SoundManager>(globals);
            sound.Mixer = Resources.Load<AudioMixer>("Audio/MainMixer");
            SceneBuilder.Set(sound, "normalSnapshot", sound.Mixer.FindSnapshot("Normal"));
            SceneBuilder.Set(sound, "pausedSnapshot", sound.Mixer.FindSnapshot("Paused"));
            AudioSource source = GameObject.CreatePrefab("SoundSource", typeof(AudioSource)).GetComponent<AudioSource>();
            // the background music's source loops
            AudioSource music = GameObject.CreatePrefab("MusicSource", typeof(AudioSource)).GetComponent<AudioSource>();
            SceneBuilder.Set(music, "m_Loop", true);
            foreach (SoundGroup group in sound.SoundBase.Groups)
                group.SourcePrefab = group.Name == "Music" ? music : source;

            // The effects that follow the part they are played on (ParentedVFXParameters): a blank particle system each.
            SceneBuilder.Set(Find<VFXManager>(globals), "effects", new[]
            {
                "Muzzle fire/Bullet/Medium", "Muzzle fire/Bullet/Heavy", "Buff/Player/QuadDamage", "Buff/Player/Adrenaline",
                "PickUp/Money/Spawn", "Damaged/Robot/Sparks", "Death/Robot/Explosion"
            }.Select(type =>
            {
                SimplePSController particles = GameObject.CreatePrefab(type, typeof(ParticleSystem), typeof(SimplePSController)).GetComponent<SimplePSController>();
                SceneBuilder.Set(particles, "ParticleSystem", particles.GetComponent<ParticleSystem>());
                return (BaseVFX)new SimpleParentedEffect { Type = type, RendererPrefab = particles };
            }).ToArray());

            Find<LocalizationManager>(globals).SpecificParametrs = new[]
            {
                new LanguageParametrs { LanguageType = LanguageType.Ko, LanguageFont = Resources.Load<Font>("Fonts/NotoSansKR") }
            };

            // The preview's turn fades out after an input, a reset and an idle sway blend in (and out).
            ModelPreviewManager preview = Find<ModelPreviewManager>(globals);
            preview.HorizontalSpeedCurve = preview.VerticalSpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            preview.ResetSpeedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            preview.IdleSpeedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1.5f, 1f), new Keyframe(3f, 0f));
        }

        /// <summary>A skippable scenario of the tutorial's keys of that prefix (the pointer For and the key's name, if
        /// any), each described by Tutorial_ and its name and _Key, and sent to analytics by its key.</summary>
        private static TutorialScenario Scenario(string scene, string keyPrefix)
        {
            return new TutorialScenario
            {
                ScenarioScene = scene,
                CanSkipped = true,
                ScenarioElements = SelectiveStringTagsContainer.TutorialUIElements.Where(key => key.StartsWith(keyPrefix)).Select(key =>
                {
                    string name = key.Substring(keyPrefix.Length);
                    TutorialPointerType pointer;
                    return new TutorialScenarioElement
                    {
                        UIElementKey = key,
                        PointerType = Enum.TryParse("For" + name, out pointer) ? pointer : TutorialPointerType.Default,
                        DescriptionKey = "Tutorial_" + name + "_Key",
                        AnalyticsKey = key
                    };
                }).ToArray()
            };
        }

        /// <summary>The tutorial view's pointers, a hidden panel each, by pointer type.</summary>
        private static Array Pointers(TutorialView view)
        {
            Type pointerClass = typeof(TutorialView).GetNestedType("Pointer", BindingFlags.NonPublic);
            TutorialPointerType[] types = (TutorialPointerType[])Enum.GetValues(typeof(TutorialPointerType));
            Array pointers = Array.CreateInstance(pointerClass, types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                GameObject panel = new GameObject(types[i].ToString(), typeof(RectTransform));
                panel.transform.SetParent(view.transform, false);
                panel.SetActive(false);
                object pointer = Activator.CreateInstance(pointerClass);
                pointerClass.GetField("PointerType").SetValue(pointer, types[i]);
                pointerClass.GetField("PointerPanel").SetValue(pointer, panel.transform);
                SceneBuilder.Fill(pointer, panel.transform);
                pointers.SetValue(pointer, i);
            }
            return pointers;
        }

        private static T Find<T>(List<Component> components) where T : Component
        {
            return components.OfType<T>().Single();
        }
    }
}
