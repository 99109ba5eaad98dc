/*
 * Builds the menu scene's objects in code and links them to InitScene's global context. Build
 * first gathers the menu singletons and views through SceneBuilder. Every later step looks up its
 * controller or view in those two lists, so each type must be present exactly once. Each view is
 * then given the child objects, prefabs, listeners, click sounds and tutorial agents it needs.
 * Child creates any missing objects along a path, so the same call can either find or create an
 * object. Stats, WiredButton and View are small helpers over Child and the views list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.DailyReward;
using Brarorix.Concept.Menu.DailyTasks;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Options;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.Toolbar;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Concept.Round.GameUI.Displays;
using Brarorix.Concept.Round.UIPanel;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Host
{
    /// <summary>
    /// Menu: the menu's managers, controllers and views in a SceneContext that resolves from InitScene's global
    /// context, with the list items' prefabs, the home news and the toolbar's counters.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // The context is created before the views because SceneBuilder.Views receives it. Its
            // global scene name comes from GameHost.FirstScene, so both places always agree.
            SceneContext context = SceneBuilder.Context<SceneContext>();
            context.GlobalContextSceneName = GameHost.FirstScene;
            new GameObject(nameof(PanelManager), typeof(PanelManager));
            // Singletons are collected by the prefix "Brarorix.Concept.Menu" with no trailing dot.
            // Views are collected by the exact namespaces from MenuNamespaces.
            List<Component> singletons = SceneBuilder.Singletons("Brarorix.Concept.Menu");
            // The parent of the first view is where LevelUpView is added below, so an empty views
            // list would throw at that line.
            List<Component> views = SceneBuilder.Views(context, MenuNamespaces());
            // LevelUpView is declared outside the menu's namespaces
            SceneBuilder.Fill(Child(views[0].transform.parent, nameof(LevelUpView)).AddComponent<LevelUpView>());

            // Single throws unless exactly one HomeUIController was built.
            HomeUIController home = singletons.OfType<HomeUIController>().Single();
            // Two news entries, each with a header key, a description key and a sprite loaded from
            // the News folder of Resources.
            home.News = new[]
            {
                new HomeNews { Header = "NEWS_WEAPONS_HEADER", Description = "NEWS_WEAPONS_DESCRIPTION", Image = Resources.Load<Sprite>("News/Weapons") },
                new HomeNews { Header = "NEWS_DAILY_HEADER", Description = "NEWS_DAILY_DESCRIPTION", Image = Resources.Load<Sprite>("News/Daily") }
            };
            // The scroll rect's private m_Content field is set by name to a Content child, which
            // Child creates if it is missing.
            ScrollRect news = View<HomeView>(views).NewsScrollRect;
            SceneBuilder.Set(news, "m_Content", Child(news.transform, "Content").transform);

            DailyRewardView dailyReward = View<DailyRewardView>(views);
            // The result is discarded: the call only makes sure the Content/Title/Text path exists
            // on the reward item prefab.
            Child(dailyReward.DayRewardUIItemPrefab.transform, "Content/Title/Text");
            // Range(1, 3) yields 1, 2, 3, so the rows are the children Row1, Row2 and Row3, in
            // that order.
            dailyReward.Rows = Enumerable.Range(1, 3).Select(row => (RectTransform)Child(dailyReward.transform, "Row" + row).transform).ToList();
            // Passing false to SetParent keeps the text's local position and scale rather than its
            // world ones. The same applies to every re-parenting below.
            dailyReward.TimerText.transform.SetParent(dailyReward.TimerPanel.transform, false);
            OptionsView options = View<OptionsView>(views);
            // The sliders get persistent listeners, while the toggles and the name field below get
            // runtime listeners through AddListener.
            options.MusicSlider.onValueChanged.AddPersistentListener(options.MusicSliderChange);
            options.SoundSlider.onValueChanged.AddPersistentListener(options.SoundSliderChange);
            options.SensitivitySlider.onValueChanged.AddPersistentListener(options.SensitivitySliderChange);
            // Each of the three sliders plays UI/ScrollbarUpdate when its value changes.
            foreach (Slider slider in new[] { options.MusicSlider, options.SoundSlider, options.SensitivitySlider })
                slider.gameObject.AddComponent<OnSliderValueChangeSound>().Sound = "UI/ScrollbarUpdate";
            options.MusicToggle.onValueChanged.AddListener(options.MusicToggleClick);
            options.SoundToggle.onValueChanged.AddListener(options.SoundToggleClick);
            options.AutoAttackToggle.onValueChanged.AddListener(options.AutoAttackToggleClick);
            options.PlayerNameField.onEndEdit.AddListener(options.PlayerNameInputFieldEndEdit);
            foreach (Slider slider in new[] { options.MusicSlider, options.SoundSlider, options.SensitivitySlider })
            {
                // Each slider gets its own percent display. The display's text is moved under its
                // PercentHandler after Fill runs.
                SliderPercentDisplay percent = slider.gameObject.AddComponent<SliderPercentDisplay>();
                percent.Slider = slider;
                SceneBuilder.Fill(percent);
                percent.PercentText.transform.SetParent(percent.PercentHandler, false);
            }
            // Only makes sure the Panel/Footer/PackagesButton path exists under the IAP view.
            Child(View<IAPView>(views).transform, "Panel/Footer/PackagesButton");
            GunShopView gunShop = View<GunShopView>(views);
            // The private field names are built from these strings, for example gemBuyButton,
            // gemBuyButtonPanel and gemPriceText. Renaming those fields breaks these lookups. Each
            // price text goes under its buy button, and each button goes under its panel.
            foreach (string currency in new[] { "gem", "gold" })
            {
                Transform buyButton = ((Component)SceneBuilder.Get(gunShop, currency + "BuyButton")).transform;
                buyButton.SetParent(Child(gunShop.transform, currency + "BuyButtonPanel").transform, false);
                ((Component)SceneBuilder.Get(gunShop, currency + "PriceText")).transform.SetParent(buyButton, false);
            }
            // Both the equip text and the upgrade text of the use button are moved under
            // useButton.
            foreach (string useText in new[] { "useButtonEquipText", "useButtonUpgradeText" })
                ((Component)SceneBuilder.Get(gunShop, useText)).transform.SetParent(((Component)SceneBuilder.Get(gunShop, "useButton")).transform, false);
            // The gun shop's stats use "/" and show the next value. The upgrade view below uses
            // "+" and shows the gain.
            Stats((WeaponStatsBlockUIHelper)SceneBuilder.Get(gunShop, "StatsHelper"), "/", true);
            // a button per weapon type, with the count of its guns owned
            Type typeButton = typeof(GunShopView).GetNestedType("TypeButtonVewContainer", BindingFlags.NonPublic);
            // There is one container per WeaponType value, in enum order. Index i holds
            // weaponTypes[i], and its button sits at TypeButtons/ followed by that value's name.
            WeaponType[] weaponTypes = (WeaponType[])Enum.GetValues(typeof(WeaponType));
            // Array.CreateInstance builds an array of the nested container type itself, not an
            // object[], so the private field receives an array of its own element type.
            Array typeButtons = Array.CreateInstance(typeButton, weaponTypes.Length);
            for (int i = 0; i < weaponTypes.Length; i++)
            {
                // The nested type is private, so instances are created through Activator and its
                // public fields are set by reflection.
                object container = Activator.CreateInstance(typeButton);
                // Child adds a Button to the object at this path, and the next line stores that
                // Button as the container's MainButton.
                GameObject button = Child(gunShop.transform, "TypeButtons/" + weaponTypes[i], typeof(Button));
                typeButton.GetField("MainButton").SetValue(container, button.GetComponent<Button>());
                typeButton.GetField("CurrentWeaponType").SetValue(container, weaponTypes[i]);
                SceneBuilder.Fill(container, button.transform);
                typeButtons.SetValue(container, i);
            }
            SceneBuilder.Set(gunShop, "typeButtonVewContainers", typeButtons);
            UpgradeView upgrade = View<UpgradeView>(views);
            Stats((WeaponStatsBlockUIHelper)SceneBuilder.Get(upgrade, "statsBlockHelper"), "+", false);
            // One helper per WeaponUpgradeType name. Each sits on a child named after the value,
            // and its label shows that same name.
            SceneBuilder.Set(upgrade, "weaponUpgradeUiHelpers", Enum.GetNames(typeof(WeaponUpgradeType)).Select(name =>
            {
                WeaponUpgradeUIHelper helper = (WeaponUpgradeUIHelper)SceneBuilder.Fill(Child(upgrade.transform, name).AddComponent<WeaponUpgradeUIHelper>());
                helper.UpgradeName.text = name;
                return helper;
            }).ToArray());
            ItemShopView itemShop = View<ItemShopView>(views);
            // The item displayer component is added to the shop's item prefab itself, so every
            // item created from that prefab carries it.
            SceneBuilder.Fill(itemShop.ItemDisplayerPrefab.AddComponent<ShopItemDisplayer>());
            itemShop.ItemGoldPriceText.transform.SetParent(itemShop.GoldBuyButton.transform, false);
            itemShop.ItemGemPriceText.transform.SetParent(itemShop.GemBuyButton.transform, false);
            LoadoutView loadout = View<LoadoutView>(views);
            // The image, name and count of each of the four loadout slots are placed under that
            // slot's filled panel.
            foreach (EquipmentButtonInfo slot in new[] { loadout.WeaponSlot1, loadout.WeaponSlot2, loadout.ItemSlot1, loadout.ItemSlot2 })
                foreach (Component content in new Component[] { slot.ItemImage, slot.ItemName, slot.ItemCount })
                    content.transform.SetParent(slot.FilledPanel, false);
            // the ad plugin answers the video to the object of this name
            View<EnergyView>(views).name = "EnergyViewPopUp";

            // the free credits and gems by video (IAPUIController gives the amounts), the win's reward that a video
            // may always double, the missions' free gems by video, the cheats; a mission line's download text on its panel
            IAPView iap = View<IAPView>(views);
            // CreditsAdsItem gives 200 Money and GemsAdsItem gives 2 Crystalls. Each item's
            // private rewards field is replaced with a list holding that single reward.
            foreach ((string adsItem, GoodsType goods, int count) in new[] { ("CreditsAdsItem", GoodsType.Money, 200), ("GemsAdsItem", GoodsType.Crystalls, 2) })
                SceneBuilder.Set((Component)SceneBuilder.Get(iap, adsItem), "rewards", new List<Brarorix.Concept.Global.IAPManager.IAPReward>
                    { new Brarorix.Concept.Global.IAPManager.IAPReward { RewardType = goods, RewardCountOrId = count } });
            // A chance of 1 means the double is offered after every win.
            SceneBuilder.Set(singletons.OfType<Brarorix.Concept.Menu.Result.WinUIController>().Single(), "doubleRewardChance", 1f);
            SceneBuilder.Set(singletons.OfType<Brarorix.Concept.Menu.Missions.MissionsUIController>().Single(), "GemsCountForAds", 2);
            new GameObject(nameof(SimpleCheats), typeof(SimpleCheats));
            Brarorix.Concept.Menu.Missions.MissionsLineUIItem line = View<Brarorix.Concept.Menu.Missions.MissionsView>(views).LineItemPrefab;
            line.DownloadingText.transform.SetParent(line.DownloadingPanel.transform, false);

            // The tutorial's buttons, wired as the scene wires them, each with its agent: the round's reward, the
            // missions' shop button that shows for its step only, the gun's purchase and its confirmation, its use, the
            // first slot, the toolbar's back, the loadout's missions and the missions' start. A key has one agent (the
            // tutorial refuses a second): the reward is taken on the result that the tutorial round is played for, a win.
            WinView win = View<WinView>(views);
            // SceneBuilder.Agent attaches the tutorial agent to the wired button and returns it.
            SceneBuilder.Agent<ClickTutorialAgent>(WiredButton(win, "ContinueButton", win.Continue), "Menu/TakeRoundReward");
            LoseView lose = View<LoseView>(views);
            // The lose view's Continue is wired the same way but gets no agent, because the
            // TakeRoundReward key already belongs to the win's button.
            WiredButton(lose, "ContinueButton", lose.Continue);
            Brarorix.Concept.Menu.Missions.MissionsView missions = View<Brarorix.Concept.Menu.Missions.MissionsView>(views);
            Button tutorialShop = WiredButton(missions, "TutorialShopButton", missions.TutorialShopButtonClick);
            // The button starts inactive. The agent's onlyTutorialButton flag is set on the agent
            // returned by SceneBuilder.Agent.
            tutorialShop.gameObject.SetActive(false);
            SceneBuilder.Set(SceneBuilder.Agent<ClickTutorialAgent>(tutorialShop, "Menu/GoToShop"), "onlyTutorialButton", true);
            SceneBuilder.Agent<ClickTutorialAgent>(SceneBuilder.Wire((Button)SceneBuilder.Get(gunShop, "goldBuyButton"), gunShop.BuyForGoldButtonClick), "Menu/BuyWeapon");
            YesOrNoPopupView yesOrNo = View<YesOrNoPopupView>(views);
            // This button is given UI/YesClick instead of the default UI/ButtonClick.
            SceneBuilder.Agent<ClickTutorialAgent>(WiredButton(yesOrNo, "FirstButton", yesOrNo.FirstButtonClicked, "UI/YesClick"), "Menu/ConfirmRightButton");
            SceneBuilder.Agent<ClickTutorialAgent>(SceneBuilder.Wire((Button)SceneBuilder.Get(gunShop, "useButton"), gunShop.UseButtonClick), "Menu/EquipGun");
            EquipView equip = View<EquipView>(views);
            SceneBuilder.Agent<ClickTutorialAgent>(WiredButton(equip, "Item1Button", equip.Item1Click), "Menu/EquipInFirstSlot");
            ToolbarView toolbarView = View<ToolbarView>(views);
            SceneBuilder.Agent<ClickTutorialAgent>(WiredButton(toolbarView, "BackButton", toolbarView.BackButtonClick), "Menu/BackButton");
            SceneBuilder.Agent<ClickTutorialAgent>(WiredButton(loadout, "MissionsButton", loadout.MissionsButtonClicked), "Menu/Missions");
            // The start button plays UI/LevelStart instead of the default click sound.
            SceneBuilder.Agent<ClickTutorialAgent>(SceneBuilder.Wire(missions.StartButton, missions.StartButtonClick, "UI/LevelStart"), "Menu/Start");

            // The win's video double, the missions' next and previous round, a daily task's action (on the item's prefab).
            SceneBuilder.Wire((Button)SceneBuilder.Get(win, "doubleRewardsButton"), win.DoubleRewardsButtonClick);
            SceneBuilder.Wire(missions.NextMissionButton, missions.NextMissionClick);
            SceneBuilder.Wire(missions.PrevMissionButton, missions.PreviousMissionClick);
            // The daily task prefab's action button is wired to that same prefab's
            // ItemActionClick.
            DailyTaskItem task = (DailyTaskItem)SceneBuilder.Get(View<DailyTasksView>(views), "dailyTaskItemPrefab");
            SceneBuilder.Wire((Button)SceneBuilder.Get(task, "actionButton"), task.ItemActionClick);

            Transform toolbar = toolbarView.transform;
            // The Text children are named after the enum values, so they are Money and Crystalls.
            // Each shows the goods of its own type.
            foreach (GoodsType goods in new[] { GoodsType.Money, GoodsType.Crystalls })
                Child(toolbar, goods.ToString(), typeof(Text)).AddComponent<GoodsDisplay>().Type = goods;
            SceneBuilder.Fill(Child(toolbar, "Level").AddComponent<LevelDisplay>());
            // Twelve images, Energy/1 through Energy/12, are created under the Energy object and
            // stored in order as the display's fields.
            Child(toolbar, "Energy").AddComponent<EnergyDisplay>().EnergyFields =
                Enumerable.Range(1, 12).Select(field => Child(toolbar, "Energy/" + field, typeof(Image)).GetComponent<Image>()).ToArray();
        }

        /// <summary>A line of text per weapon stat: its value and, after the divider, the gain or the other value.</summary>
        private static void Stats(WeaponStatsBlockUIHelper block, string divider, bool nextInsteadOfGain)
        {
            // The divider separates the current value from the next value or from the gain,
            // depending on the flag set below.
            block.Divider = divider;
            block.NextInsteadOfDif = nextInsteadOfGain;
            // One helper per WeaponStatType, each on a child named after the value. Each has a
            // Value child that gets a Text component.
            block.WeaponStatUiHelpers = Enum.GetValues(typeof(WeaponStatType)).Cast<WeaponStatType>().Select(type =>
            {
                WeaponStatUIHelper stat = Child(block.transform, type.ToString()).AddComponent<WeaponStatUIHelper>();
                stat.Type = type;
                stat.Value = Child(stat.transform, "Value", typeof(Text)).GetComponent<Text>();
                return stat;
            }).ToArray();
        }

        /// <summary>The menu's own namespaces; the privacy policy view lives in InitScene.</summary>
        private static string[] MenuNamespaces()
        {
            // The trailing dot in the prefix excludes the root Brarorix.Concept.Menu namespace
            // itself. Distinct removes the repeats that come from many types sharing one
            // namespace.
            return typeof(HomeView).Assembly.GetTypes().Select(type => type.Namespace)
                .Where(name => name != null && name.StartsWith("Brarorix.Concept.Menu.") && name != "Brarorix.Concept.Menu.PrivacyPolicy")
                .Distinct().ToArray();
        }

        private static T View<T>(List<Component> views) where T : Component
        {
            // Single throws when the list holds no view of type T or more than one.
            return views.OfType<T>().Single();
        }

        /// <summary>The view's button at that path, wired to its click as the scene wires it.</summary>
        private static Button WiredButton(Component view, string path, UnityEngine.Events.UnityAction click, string sound = "UI/ButtonClick")
        {
            // Unless a caller passes another sound, every wired button plays UI/ButtonClick.
            return SceneBuilder.Wire(Child(view.transform, path, typeof(Button)).GetComponent<Button>(), click, sound);
        }

        /// <summary>The child at that path under parent, made with its path's objects when missing.</summary>
        private static GameObject Child(Transform parent, string path, params System.Type[] components)
        {
            // For example, "Content/Title/Text" looks up Content, then Title under it, then Text
            // under that. Any missing step is created along the way.
            foreach (string name in path.Split('/'))
            {
                // Find is given a single name, so it searches only the immediate children of the
                // current parent.
                Transform child = parent.Find(name);
                if (child == null)
                {
                    // Created objects get a RectTransform so they can sit inside UI layouts.
                    // Passing false to SetParent keeps their local values.
                    child = new GameObject(name, typeof(RectTransform)).transform;
                    child.SetParent(parent, false);
                }
                parent = child;
            }
            // The requested components are added to the last object on every call, even when that
            // object already existed.
            foreach (System.Type component in components)
                parent.gameObject.AddComponent(component);
            return parent.gameObject;
        }
    }
}
