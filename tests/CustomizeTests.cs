// Customising the bakery: the inside and outside screens with their tabs, swatches,
// previews and saves, the location switcher, and decor research; and the rules they rest on
// (preview vs saved, save by side, the premium check, unlocking and locking a theme, the wallpaper
// override of an active pack). Ownership comes only from the Steam stand-in's test setter.
using System;
using System.IO;
using System.Linq;
using DRAVEDEX.Audio;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Category = ThemeController.ThemeCategory;

public class CustomizeTests
{
    const string Inside = "Popups/CustomizeBakeryInside", Outside = "Popups/CustomizeBakeryOutside";
    const string Switcher = "Popups/POPUP_CustomizeBakeryLocationSwitcher";

    public CustomizeTests() => SteamAPI.ResetForTests();

    static string NewDir() => Path.Combine(Path.GetTempPath(), "customize-" + Guid.NewGuid().ToString("N"));

    static void Start(string dir = null)
    {
        dir ??= NewDir();
        Directory.CreateDirectory(dir);
        Scene.Build(dir);
        Scene.Frames(2);
    }

    static ThemeController Themes => ThemeController.SharedInstance;

    static ThemeData Theme(string hashName) => Catalog.Get<ThemeData>(hashName);

    static void Click(string path) => Scene.Command("press " + path + " Button.OnPointerClick");

    static string Popup() => Scene.Show(Scene.Find("Popups/PopupManager"));

    static void ClosePopup(int button = 2) => Click("Popups/PopupManager/Popup/Button" + button);

    static string Text(string path) => Scene.Find(path).GetComponent<TMP_Text>().text;

    static string Sprite(string path) => Scene.Find(path).GetComponent<Image>().sprite.name;

    static bool Active(string path) => Scene.Find(path).activeInHierarchy;

    static string[] Swatches(string screen) => Scene.Find(screen + "/Swatches/content").transform.Cast<Transform>()
        .Select(swatch => swatch.Find("Icon").GetComponent<Image>().sprite.name).ToArray();

    static void Open(string screen)
    {
        if (screen == Inside)
        {
            Click("Outside/ScrollRect/content/Door");
            Scene.Wait(3);
        }
        Click("HUD/ButtonCustomize");
        Click(Switcher + (screen == Inside ? "/OptionsInside/ButtonCustomizeInside" : "/OptionsOutside/ButtonCustomizeOutside"));
        Scene.Frames(2);
    }

    // Another tab and back rebuilds the list (pressing the selected tab deselects it).
    static void Reselect(string screen, string other, string tab)
    {
        Click(screen + "/Tabs/Tab" + other);
        Click(screen + "/Tabs/Tab" + tab);
    }

    // Job 1: tabs switch category with unlocked swatches only; a swatch previews on the bakery;
    // Reset drops it; Save asks once and APPLY keeps the theme across restarts.
    [Fact]
    public void InsideTabsPreviewResetAndApplyKeepsTheThemeAcrossRestarts()
    {
        string dir = NewDir();
        Start(dir);
        Open(Inside);
        Assert.True(Active(Inside));
        Assert.Equal("WALLPAPER", Text(Inside + "/ResearchBar/Text"));
        Click(Inside + "/Tabs/TabLights");
        Assert.Equal("LIGHTS", Text(Inside + "/ResearchBar/Text"));
        Assert.Equal(new[] { "lights_classic" }, Swatches(Inside));
        Assert.True(Active(Inside + "/Swatches/content/SwatchButton(Clone)/Selected"));

        Theme("lights_lanterns").UnlockTheme();
        Reselect(Inside, "CounterTops", "Lights");
        Assert.Equal(new[] { "lights_classic", "lights_lanterns" }, Swatches(Inside));
        Click(Inside + "/Swatches/content/SwatchButton(Clone)#2");
        Assert.Equal("Themes_HD[lights_lanterns]", Sprite("Bakery/ScrollRect/content/Lights"));
        Assert.False(Active(Inside + "/PremiumBanner"));
        Click(Inside + "/ButtonReset");
        Assert.Equal("Themes_HD[lights_classic]", Sprite("Bakery/ScrollRect/content/Lights"));

        Click(Inside + "/Swatches/content/SwatchButton(Clone)#2");
        Click(Inside + "/ButtonSave");
        Assert.Contains("Title \"Apply Changes?\"", Popup());
        Click(Inside + "/ButtonSave");                      // asking already: nothing queued
        ClosePopup(2);
        Assert.False(Active("Popups/PopupManager/Popup"));
        Assert.False(Active(Inside));
        Assert.True(SoundManager.SharedInstance.GetAudio(SoundKeys.discover).isPlaying);
        Assert.Equal(1, Achievements.Instance.numberOfTimesRemodelingBakery);

        Scene.Quit();
        SteamAPI.ResetForTests();                           // a new run: Steam's in-memory stats are gone
        Start(dir);
        Assert.Equal("Themes_HD[lights_lanterns]", Sprite("Bakery/ScrollRect/content/Lights"));
        Assert.True(Theme("lights_lanterns").IsUnlocked);
        Assert.Equal(1, Achievements.Instance.numberOfTimesRemodelingBakery);
    }

    // Job 1, premium: a premium preview shows the banner and Save asks for Premium in the free
    // version (YES drops the preview and opens the premium screen); with Premium owned (test
    // setter) there is no banner and Save applies it.
    [Theory]
    [InlineData(false, "Premium Required", "lights_classic")]
    [InlineData(true, "Apply Changes?", "lights_chandelier")]
    public void PremiumPreviewNeedsPremiumToSave(bool owned, string title, string saved)
    {
        Start();
        if (owned) SteamApps.SetDlcInstalledForTests(ContentPackController.SharedInstance.premiumSteamAppID, true);
        Open(Inside);
        Theme("lights_chandelier").UnlockTheme();
        Reselect(Inside, "CounterTops", "Lights");
        Click(Inside + "/Swatches/content/SwatchButton(Clone)#2");
        Assert.Equal(!owned, Active(Inside + "/PremiumBanner"));
        Click(Inside + "/ButtonSave");
        Assert.Contains("Title \"" + title + "\"", Popup());
        ClosePopup(2);
        Assert.False(Active(Inside));
        Assert.Equal(!owned, Active("Popups/POPUP_PremiumContent"));
        Assert.Equal(saved, Themes.Lights.CurrentTheme(true).hashName);
        Assert.Equal("Themes_HD[" + saved + "]", Sprite("Bakery/ScrollRect/content/Lights"));
    }

    // Job 2: the switcher shows the side's options and the premium count; the outside screen
    // previews and saves doors, awnings, windows and buildings.
    [Fact]
    public void SwitcherShowsTheSideAndOutsideSaveKeepsItsTheme()
    {
        Start();
        Click("HUD/ButtonCustomize");
        Assert.True(Active(Switcher + "/OptionsOutside"));
        Assert.False(Active(Switcher + "/OptionsInside"));
        Scene.Frames(1);
        int premium = Catalog.GetAll<ThemeData>().Count(theme => theme.requiresPremium);
        Assert.Equal("+<b>" + premium + "</b> customizations with Premium", Text(Switcher + "/PremiumBanner/Text"));
        Click(Switcher + "/OptionsOutside/ButtonCustomizeOutside");
        Scene.Frames(2);
        Assert.False(Active(Switcher));
        Assert.Equal(new[] { "doors_classic" }, Swatches(Outside));

        Theme("buildings_siding").UnlockTheme();
        Click(Outside + "/Tabs/TabBuildings");
        Assert.Equal("BUILDINGS", Text(Outside + "/ResearchBar/Text"));
        Assert.Equal(new[] { "buildings_brick", "buildings_siding" }, Swatches(Outside));
        Click(Outside + "/Swatches/content/SwatchButton(Clone)#2");
        Assert.Equal("Themes_HD[buildings_siding]", Sprite("Outside/ScrollRect/content/Building"));
        Click(Outside + "/ButtonSave");
        ClosePopup(2);
        Assert.Equal("buildings_siding", Themes.Buildings.CurrentTheme().hashName);
        Assert.False(Active(Outside));

        Click("Outside/ScrollRect/content/Door");
        Scene.Wait(3);
        Click("HUD/ButtonCustomize");
        Assert.True(Active(Switcher + "/OptionsInside"));
        Assert.False(Active(Switcher + "/OptionsOutside"));
    }

    // Job 3: research asks, runs the bar, takes $100 and unlocks a random locked theme with its
    // swatch; without the money it says so; with nothing left the button is disabled.
    [Fact]
    public void ResearchUnlocksARandomLockedThemeForMoneyUntilNoneIsLeft()
    {
        Start();
        Open(Outside);
        Click(Outside + "/ButtonResearch");
        Assert.Contains("Title \"Begin Research?\"", Popup());
        Assert.Contains("<b>DOORS</b>", Popup());
        ClosePopup(2);
        Scene.Wait(1);
        Assert.Equal(CustomizeBakery.RESEARCHING_TEXT, Text(Outside + "/ResearchBar/Text"));
        Assert.False(Scene.Find(Outside + "/ButtonResearch").GetComponent<Button>().interactable);
        Scene.Wait(10);

        ThemeData unlocked = Themes.Doors.themeList.Single(theme => !theme.alwaysUnlocked && theme.IsUnlocked);
        Assert.Contains("Title \"Research Complete!\"", Popup());
        Assert.Contains("Image <" + unlocked.icon.name + ">", Popup());
        Assert.Equal(0, PlayerDataController.SharedInstance.playerMoney.dollars);
        ClosePopup(2);
        Assert.Equal(new[] { "doors_classic", unlocked.icon.name }, Swatches(Outside));
        Assert.True(Scene.Find(Outside + "/ButtonResearch").GetComponent<Button>().interactable);

        Click(Outside + "/ButtonResearch");
        Assert.Contains("Title \"Not Enough Money\"", Popup());
        ClosePopup(2);

        Themes.GetRandomLockedTheme(Category.Doors).UnlockTheme();
        Reselect(Outside, "Awnings", "Doors");
        Assert.False(Scene.Find(Outside + "/ButtonResearch").GetComponent<Button>().interactable);
    }

    // Rule: the saved theme defaults to the first always-unlocked one; a preview shows only with
    // preview asked for, until reset; selecting without preview saves and drops the preview.
    [Fact]
    public void PreviewIsSeparateFromTheSavedTheme()
    {
        Start();
        ThemeGroup walls = Themes.Walls;
        Assert.Equal("walls_cream", walls.CurrentTheme().hashName);
        walls.SelectTheme(Theme("walls_brick"), true);
        Assert.Equal("walls_brick", walls.CurrentTheme(true).hashName);
        Assert.Equal("walls_cream", walls.CurrentTheme().hashName);
        walls.ResetPreview();
        Assert.Equal("walls_cream", walls.CurrentTheme(true).hashName);
        walls.SelectTheme(Theme("walls_brick"), true);
        walls.SelectTheme(Theme("walls_stripes"), false);
        Assert.Equal("walls_stripes", walls.CurrentTheme().hashName);
        Assert.Equal("walls_stripes", walls.CurrentTheme(true).hashName);
    }

    // Rule: Save keeps the previews of its own side's groups only.
    [Theory]
    [InlineData(CustomizeBakery.CustomizeType.Inside, "walls_brick", "doors_classic")]
    [InlineData(CustomizeBakery.CustomizeType.Outside, "walls_cream", "doors_glass")]
    public void SaveKeepsOnlyItsSidesPreviews(CustomizeBakery.CustomizeType side, string walls, string doors)
    {
        Start();
        Themes.Walls.SelectTheme(Theme("walls_brick"), true);
        Themes.Doors.SelectTheme(Theme("doors_glass"), true);
        Themes.Save(side);
        Assert.Equal(walls, Themes.Walls.CurrentTheme().hashName);
        Assert.Equal(doors, Themes.Doors.CurrentTheme().hashName);
        Assert.Equal("walls_brick", Themes.Walls.CurrentTheme(true).hashName);
        Assert.Equal("doors_glass", Themes.Doors.CurrentTheme(true).hashName);
    }

    // Rule: research draws only locked themes and stops when none is left; locking puts a theme
    // back, and an always-unlocked theme cannot be locked.
    [Fact]
    public void UnlockingAndLockingThemes()
    {
        Start();
        ThemeData always = Themes.Walls.themeList.First(theme => theme.alwaysUnlocked);
        while (Themes.HasAvailableToUnlock(Category.Walls))
        {
            ThemeData theme = Themes.GetRandomLockedTheme(Category.Walls);
            Assert.False(theme.IsUnlocked);
            theme.UnlockTheme();
            Assert.True(theme.IsUnlocked);
        }
        Assert.Null(Themes.GetRandomLockedTheme(Category.Walls));
        ThemeData last = Themes.Walls.themeList.Last();
        last.LockTheme();
        Assert.Same(last, Themes.GetRandomLockedTheme(Category.Walls));
        always.LockTheme();
        Assert.True(always.IsUnlocked);
    }

    // Rule: an active pack brings its own wallpaper: the walls tab shows the override message and
    // no swatches until the pack is deactivated.
    [Fact]
    public void ActivePackOverridesTheWalls()
    {
        Start();
        Assert.False(Themes.HasOverride_Walls);
        SteamApps.SetDlcInstalledForTests(ContentPackController.FindContentPack(ContentPackController.DLC.Christmas).steamAppID, true);
        ContentPackController.SharedInstance.Activate(ContentPackController.DLC.Christmas);
        Assert.True(Themes.HasOverride_Walls);
        Open(Inside);
        Assert.True(Active(Inside + "/WallpaperOverrideMessage"));
        Assert.Empty(Swatches(Inside));
        ContentPackController.SharedInstance.DeactivateActive();
        Reselect(Inside, "Lights", "Walls");
        Assert.False(Active(Inside + "/WallpaperOverrideMessage"));
        Assert.Equal(new[] { "walls_cream" }, Swatches(Inside));
    }
}
