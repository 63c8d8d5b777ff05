// The start's part of the scene: the controllers, the message popup, the HUD (money and level
// panels, scroll arrows), the outside, the main states with their transitions, and the fade.
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEDEX.AssetManagement;
using DRAVEDEX.Audio;
using DRAVEDEX.Data;
using DRAVEDEX.Device;
using DRAVEDEX.FX;
using DRAVEDEX.Game;
using DRAVEDEX.Game.Achievements;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI;
using DRAVEDEX.UI.PopupManagerSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Builds the start's part of the scene in a set order. The controllers come first, because
    /// later steps read them: the HUD takes a button handler from the level panel, the outside
    /// hands its door animator to the FXController, and the state transitions are made as children
    /// of the MainStateController. Most steps call Add, Obj or Button with a parent and a path,
    /// then fill in the component's fields straight away.
    /// </summary>
    static partial void BuildCore()
    {
        // Controllers. GameController's Awake loads the data into the inventories, the player data and
        // the achievements awoken before it, and before any screen reads them.
        Add<EventSystem>(Controllers, "EventSystem");
        Add<SteamManager>(Controllers, "SteamManager");

        Inventory inventory = Add<Inventory>(Controllers, "Inventory");
        // Each system is made as a child of the Inventory object and uses its child name as its
        // dataPrefixTag, so the four systems keep their data apart under "Bakery", "BakeryHidden",
        // "Pantry" and "Snacks". The platform part finds the pantry by the path
        // Controllers/Inventory/Pantry, so that name must not change.
        InventorySystem System(string tag)
        {
            InventorySystem system = Add<InventorySystem>(inventory.gameObject, tag);
            system.dataPrefixTag = tag;
            return system;
        }
        inventory.bakery = System("Bakery");
        inventory.bakeryHidden = System("BakeryHidden");
        inventory.pantry = System("Pantry");
        inventory.snacks = System("Snacks");

        PlayerDataController player = Add<PlayerDataController>(Controllers, "PlayerData");
        player.goldMembershipUpgrade = Catalog.Get<Upgrade>(CatalogKey.upgrade_goldmembership);
        player.platinumMembershipUpgrade = Catalog.Get<Upgrade>(CatalogKey.upgrade_platinummembership);
        Achievements achievements = Add<Achievements>(Controllers, "Achievements");
        // Makes one Achievement for each AchievementKeys value, in enum order, with only its id
        // set.
        achievements.achievements = Enum.GetValues<AchievementKeys>()
            .Select(k => new AchievementManager.Achievement { id = k }).ToList();
        GameController gc = Add<GameController>(Controllers, "GameController");
        // The default popup background style sits on the GameController's own object. Its two
        // sprites are new objects with only a name set.
        Style_PopupBG style = Add<Style_PopupBG>(gc.gameObject, "DefaultStylePopupBG");
        style.spriteBG = new Sprite { name = "popup_bg_default" };
        style.spriteHeader = new Sprite { name = "popup_header_default" };
        gc.defaultStylePopupBG = style;
        Add<SoundManager>(Controllers, "SoundManager");
        FXController fx = Add<FXController>(Controllers, "FXController");
        // The fade goes from clear black to opaque black over 1 s and is deleted 0.5 s later. Its
        // object is then handed to the FXController as the fade-to-black prefab.
        Fade fade = Prefab<Fade>("FadeToBlack");
        fade.fromColor = new Color(0, 0, 0, 0);
        fade.toColor = Color.black;
        fade.duration = 1f;
        fade.deleteDelay = 0.5f;
        fx.prefabFadeToBlack = fade.gameObject;
        // Read by the HUD and the outside from the start (their areas fill them in).
        Add<BakeryController>(Controllers, "BakeryController");
        Add<BusinessController>(Controllers, "BusinessController");
        Add<HardwareListener>(Controllers, "HardwareListener");
        Add<HardwareEventResponder>(Controllers, "HardwareEventResponder");
        Add<AssetManagerPrefabChecker>(Controllers, "AssetManagerPrefabChecker").assetManagerPrefab = Prefab<AssetManager>("AssetManager").gameObject;

        // The message popup: title, text, image and two buttons.
        PopupManager popups = Add<PopupManager>(Popups, "PopupManager");
        popups.popup = Obj(popups.gameObject, "Popup");
        popups.titleText = Add<TextMeshProUGUI>(popups.popup, "Title");
        popups.bodyText = Add<TextMeshProUGUI>(popups.popup, "Text");
        popups.image = Add<Image>(popups.popup, "Image");
        // Both buttons have no click action here. buttonTexts is built from the buttons in the
        // same order, so text i is the "Text" child of button i.
        popups.buttons = new[] { Button(popups.popup, "Button1", null), Button(popups.popup, "Button2", null) };
        popups.buttonTexts = popups.buttons.Select(b => Add<TextMeshProUGUI>(b.gameObject, "Text")).ToArray();

        // HUD: money and level panels and the scroll arrows, shown in every state.
        UI_Money uiMoney = Add<UI_Money>(HUD, "UI_Money");
        uiMoney.objResearchComplete = Obj(uiMoney.gameObject, "ResearchComplete");
        uiMoney.researchedIconPreview = Add<Image>(uiMoney.objResearchComplete, "Icon");
        UI_Level uiLevel = Add<UI_Level>(HUD, "UI_Level");
        // Only the xp bar button's image is stored. A press on the bar still reaches
        // ButtonPressXPBar.
        uiLevel.xpBar = Button(uiLevel.gameObject, "xpBar", uiLevel.ButtonPressXPBar).image;
        // Both level popups start inactive under the Popups root.
        uiLevel.Popup_LevelUp = Hidden(Popups, "POPUP_LevelUp");
        uiLevel.Popup_NewRecipe = Hidden(Popups, "POPUP_NewRecipe");
        uiLevel.upgradeSnackFridge = Catalog.Get<Upgrade>(CatalogKey.upgrade_snackfridge);
        uiLevel.upgradeSnackBasket = Catalog.Get<Upgrade>(CatalogKey.upgrade_snackbasket);
        // The catch-up button is a child of the level panel, but the GameController holds the
        // reference to it.
        gc.buttonRecipeCatchUp = Button(uiLevel.gameObject, "ButtonRecipeCatchUp", uiLevel.PressedRecipeCatchUp).gameObject;

        // The three views scroll sideways; the outside's width is set for the screen at start.
        ScrollRect outsideScroll = ScrollView(Outside, 0);
        ScrollRect bakeryScroll = ScrollView(Bakery, 5400);
        ScrollRect kitchenScroll = ScrollView(Kitchen, 2700);
        // Makes two arrows, left first, then right. Each arrow gets all three scroll rects, and
        // LeftButton alone sets the direction it scrolls.
        foreach (bool left in new[] { true, false })
        {
            Button button = Button(HUD, left ? "ScrollLeft" : "ScrollRight", null);
            ScrollButton arrow = button.gameObject.AddComponent<ScrollButton>();
            button.onClick.AddListener(arrow.ButtonPress);
            arrow.LeftButton = left;
            arrow.outsideScrollRect = outsideScroll;
            arrow.bakeryScrollRect = bakeryScroll;
            arrow.kitchenScrollRect = kitchenScroll;
        }

        // The outside: background, open/closed sign and the door into the bakery.
        OutsideController outside = Outside.AddComponent<OutsideController>();
        outside.scrollRect = outsideScroll;
        GameObject content = outsideScroll.content.gameObject;
        RectTransform bg = Add<Image>(content, "OutsideBG").rectTransform;
        // The background is 1920 by 540. The sizer gets both the scroll rect and this background
        // to work out the outside's width.
        bg.sizeDelta = new Vector2(1920, 540);
        OutsideSceneContentSizeSetter sizer = outsideScroll.gameObject.AddComponent<OutsideSceneContentSizeSetter>();
        sizer.scrollRect = outsideScroll;
        sizer.outsideBG = bg;
        Button sign = Button(content, "Sign", outside.ToggleSign);
        sign.gameObject.AddComponent<ButtonEnableDelay>();
        outside.imageOpenClosedSign = sign.image;
        Button door = Button(content, "Door", outside.EnterBakery);
        // The customise part adds the Door theme image at the same path under Outside, so the door
        // theme paints this button.
        fx.doorAnimator = door.gameObject.AddComponent<Animator>();

        // Main states: each view is one root; the transitions wait a moment, then go on.
        MainStateController states = Add<MainStateController>(Controllers, "MainStateController");
        // SetState takes these names. Each transition's transitionToState must match one of the
        // first three entries.
        states.states = new List<StateObject>
        {
            State("outside", Outside), State("bakery", Bakery), State("kitchen", Kitchen),
            State("toOutside", Transition(states, "ToOutside", "outside")),
            State("toBakery", Transition(states, "ToBakery", "bakery")),
            State("toKitchen", Transition(states, "ToKitchen", "kitchen")),
        };
        // These buttons move to the transition states, not to the views themselves, so each move
        // waits the transition's 0.5 s.
        Button(Bakery, "ButtonOutside", () => states.SetState("toOutside"));
        Button(Bakery, "ButtonKitchen", () => states.SetState("toKitchen"));
        Button(Kitchen, "ButtonBakery", () => states.SetState("toBakery"));
    }

    /// <summary>
    /// Gathers every PremiumPackFeatures that AllComponents yields and passes the list to the
    /// GameController. The packs part makes one of these popups for each of the four packs.
    /// </summary>
    static partial void Started()
    {
        GameController.SharedInstance.packFeaturesPopups = AllComponents().OfType<PremiumPackFeatures>().ToList();
    }

    /// <summary>
    /// Returns the object at the path, switched off.
    /// </summary>
    static GameObject Hidden(GameObject parent, string path)
    {
        GameObject go = Obj(parent, path);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Content is width by 1080. A width of 0 is allowed, as for the outside.
    /// </summary>
    static ScrollRect ScrollView(GameObject root, float width)
    {
        ScrollRect scroll = Add<ScrollRect>(root, "ScrollRect");
        scroll.content = (RectTransform)Obj(scroll.gameObject, "content").transform;
        scroll.content.sizeDelta = new Vector2(width, 1080);
        return scroll;
    }

    /// <summary>
    /// Each state controls exactly one object.
    /// </summary>
    static StateObject State(string name, GameObject go)
    {
        return new StateObject { stateName = name, objects = new[] { go } };
    }

    /// <summary>
    /// The transition object starts inactive, with a 0.5 s delay before it moves to the named
    /// state.
    /// </summary>
    static GameObject Transition(MainStateController states, string name, string to)
    {
        MainStateTransition transition = Add<MainStateTransition>(states.gameObject, name);
        transition.transitionToState = to;
        transition.transitionDelay = 0.5f;
        transition.gameObject.SetActive(false);
        return transition.gameObject;
    }
}
