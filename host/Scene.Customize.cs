// The customising part of the scene: the theme controller with its groups and the themed images of
// the bakery and the outside, the location switcher, the inside and outside customise screens with
// their category tabs, and the swatch prefab.
using System.Linq;
using DRAVEDEX.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Category = ThemeController.ThemeCategory;

public static partial class Scene
{
    static partial void BuildCustomize()
    {
        // The themes and the images they paint (the outside's door is the start's door button).
        ThemeController themes = Add<ThemeController>(Controllers, "ThemeController");
        void Group(Category category, string descName, Image image)
        {
            ThemeGroup group = themes.GetThemeGroup(category);
            group.category = category;
            group.DescName = descName;
            group.themeList = Catalog.GetAll<ThemeData>().FindAll(theme => theme.category == category);
            group.images.Add(image);
        }
        Group(Category.Walls, "Wallpaper", Add<Image>(Bakery, "ScrollRect/content/Wallpaper"));
        Group(Category.Lights, "Lights", Add<Image>(Bakery, "ScrollRect/content/Lights"));
        Group(Category.CounterTops, "Counter Tops", Add<Image>(Bakery, "ScrollRect/content/CounterTop"));
        Group(Category.FrontPanels, "Front Panels", Add<Image>(Bakery, "ScrollRect/content/FrontPanel"));
        Group(Category.Doors, "Doors", Add<Image>(Outside, "ScrollRect/content/Door"));
        Group(Category.Awnings, "Awnings", Add<Image>(Outside, "ScrollRect/content/Awning"));
        Group(Category.Windows, "Windows", Add<Image>(Outside, "ScrollRect/content/Window"));
        Group(Category.Buildings, "Buildings", Add<Image>(Outside, "ScrollRect/content/Building"));

        // The swatch prefab: a button with the theme's icon and a mark when it is the saved theme.
        SwatchButton swatch = Prefab<SwatchButton>("SwatchButton");
        Button(Prefabs, "SwatchButton", null).onClick.AddPersistentListener(swatch.ButtonPress);
        swatch.imageIcon = Add<Image>(swatch.gameObject, "Icon");
        swatch.objSelected = Obj(swatch.gameObject, "Selected");

        CustomizeBakeryInside inside = Add<CustomizeBakeryInside>(Popups, "CustomizeBakeryInside");
        inside.tabController = CustomizeScreen(inside, swatch.gameObject, Category.Walls, Category.Lights, Category.CounterTops, Category.FrontPanels);
        inside.objWallpaperOverrideMessage = Message(inside.gameObject, "WallpaperOverrideMessage", "The active content pack brings its own wallpaper.");
        CustomizeBakeryOutside outside = Add<CustomizeBakeryOutside>(Popups, "CustomizeBakeryOutside");
        outside.tabController = CustomizeScreen(outside, swatch.gameObject, Category.Doors, Category.Awnings, Category.Windows, Category.Buildings);

        // The location switcher, opened from the HUD: customise the inside or the outside.
        POPUP_CustomizeBakeryLocationSwitcher switcher = Add<POPUP_CustomizeBakeryLocationSwitcher>(Popups, "POPUP_CustomizeBakeryLocationSwitcher");
        switcher.gameObject.SetActive(false);
        Button(HUD, "ButtonCustomize", () => switcher.gameObject.SetActive(true));
        Button(switcher.gameObject, "OptionsInside/ButtonCustomizeInside", () => { switcher.gameObject.SetActive(false); inside.gameObject.SetActive(true); });
        Button(switcher.gameObject, "OptionsOutside/ButtonCustomizeOutside", () => { switcher.gameObject.SetActive(false); outside.gameObject.SetActive(true); });
        switcher.objOptionsInside = Obj(switcher.gameObject, "OptionsInside");
        switcher.objOptionsOutside = Obj(switcher.gameObject, "OptionsOutside");
        switcher.objPremiumBanner = Obj(switcher.gameObject, "PremiumBanner");
        switcher.textPremiumBanner = Add<TextMeshProUGUI>(switcher.objPremiumBanner, "Text");
        Button(switcher.gameObject, "ButtonClose", () => { switcher.OnExitPopup(); switcher.gameObject.SetActive(false); });
    }

    /// <summary>A customise screen: one tab per category (the first is the default), the swatch list,
    /// the research bar and button, and Reset, Save and Close.</summary>
    static TabControllerCustomizeBakery CustomizeScreen(CustomizeBakery screen, GameObject swatchPrefab, params Category[] categories)
    {
        GameObject go = screen.gameObject;
        go.SetActive(false);
        TabControllerCustomizeBakery tabs = Add<TabControllerCustomizeBakery>(go, "Tabs");
        tabs.tabConnections = categories.Select(category =>
        {
            TabButton tab = Add<TabButton>(tabs.gameObject, "Tab" + category);
            tab.gameObject.AddComponent<Animator>();
            // The Selected state's clip event calls ButtonSound; a deselecting press calls it itself.
            Button(tabs.gameObject, "Tab" + category, () => { tab.ButtonPress(); if (tab.isSelected) tab.ButtonSound(); });
            return new TabConnectionCustomizeBakery { tabButton = tab, category = category };
        }).ToArray();
        screen.defaultTab = tabs.tabConnections[0].tabButton;
        screen.objPrefabSwatchButton = swatchPrefab;
        screen.objPremiumBanner = Message(go, "PremiumBanner", "PREMIUM");
        screen.objSelectCategoryMessage = Message(go, "SelectCategoryMessage", "Select a category.");
        screen.scrollRect = Add<ScrollRect>(go, "Swatches");
        screen.scrollRect.content = (RectTransform)Obj(screen.scrollRect.gameObject, "content").transform;
        screen.buttonResearch = Button(go, "ButtonResearch", screen.ButtonResearch);
        screen.buttonResearchText = Add<TextMeshProUGUI>(screen.buttonResearch.gameObject, "Text");
        screen.buttonResearchText.text = "RESEARCH";
        screen.buttonTextColorActive = Color.white;
        screen.buttonTextColorInactive = Color.gray;
        screen.researchBar = Add<Image>(go, "ResearchBar");
        screen.researchBarText = Add<TextMeshProUGUI>(screen.researchBar.gameObject, "Text");
        Button(go, "ButtonReset", screen.ButtonReset);
        Button(go, "ButtonSave", screen.ButtonSave);
        // Leaving drops any unsaved previews (none are left after a save) and closes the screen;
        // the close button also lets go of their sprites, as Exit does.
        screen.exitEvent.AddPersistentListener(screen.ButtonReset);
        screen.exitEvent.AddPersistentListener(() => go.SetActive(false));
        Button(go, "ButtonClose", () => { ThemeController.SharedInstance.ReleaseIfNotActive(); screen.exitEvent.Invoke(); });
        return tabs;
    }

    static GameObject Message(GameObject parent, string path, string text)
    {
        Add<TextMeshProUGUI>(parent, path).text = text;
        return Obj(parent, path);
    }
}
