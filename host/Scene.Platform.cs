// The platform's part of the scene: ads, the redeem code, the release notes, the survey, the lights
// and effects outside, and the inventory list; a small menu in the HUD opens the popups that no game
// screen opens. (The SteamManager, the achievements and the asset manager check are the start's.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEDEX.FX;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.Monetization;
using DRAVEDEX.UI.ReleaseNotesSystem;
using DRAVEDEX.UI.Survey;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void BuildPlatform()
    {
        Add<AdvertManager>(Controllers, "AdvertManager");
        Add<RedeemCode>(Controllers, "RedeemCode");
        Add<SurveyController>(Controllers, "SurveyController");
        SurveyPopups_BB3 survey = Add<SurveyPopups_BB3>(Controllers, "SurveyPopups");
        survey.ratingURL = "https://example.com/bakery/review";
        survey.feedbackURL = "https://example.com/bakery/feedback";
        GameObject menu = Obj(HUD, "Menu");

        // The redeem-code popup; its exit clip hides it.
        POPUP_RedeemCode redeem = Add<POPUP_RedeemCode>(Popups, "Popup_RedeemCode");
        redeem.fadeAnimator = Add<Animator>(redeem.gameObject, "Fade");
        redeem.popupAnimator = Add<Animator>(redeem.gameObject, "Popup");
        redeem.codeInput = Add<InputField>(redeem.popupAnimator.gameObject, "CodeInput");
        Button(redeem.popupAnimator.gameObject, "ButtonSubmit", redeem.ButtonSubmitRedeemCode);
        Button(redeem.popupAnimator.gameObject, "ButtonClose", redeem.ButtonClosePopup);
        redeem.gameObject.AddComponent<ExitClip>().animator = redeem.popupAnimator;
        redeem.gameObject.SetActive(false);
        Button(menu, "ButtonRedeemCode", () => redeem.gameObject.SetActive(true));

        // The release notes: the legacy-text popup shows at start; the TextMeshPro one waits to be opened.
        ReleaseHistory history = ScriptableObject.CreateInstance<ReleaseHistory>();
        history.releases = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "releases.json")))["releases"]
            .Select(r => new Release { releaseName = (string)r["releaseName"], promoImage = new Sprite { name = (string)r["promoImage"] }, featureList = r["featureList"].ToObject<List<string>>() }).ToList();
        Add<ReleaseNotes_NoContentHandle>(Popups, "ReleaseNotes_NoContentHandle");
        ReleaseNotesPopup_BB3 notes = ReleaseNotes<ReleaseNotesPopup_BB3>("ReleaseNotesPopup_BB3", history);
        notes.objFeaturePrefab = Prefab<Text>("ReleaseFeature").gameObject;
        ReleaseNotesPopup_CUSTOM notesCustom = ReleaseNotes<ReleaseNotesPopup_CUSTOM>("ReleaseNotesPopup_CUSTOM", history);
        notesCustom.objFeaturePrefab = Prefab<TextMeshProUGUI>("ReleaseFeatureTMP").gameObject;
        notesCustom.gameObject.SetActive(false);
        Button(menu, "ButtonReleaseNotes", notes.Open);

        // Lights outside: a string of LEDs flashing in turn and a flickering lamp.
        LED_Controller leds = Add<LED_Controller>(Outside, "Lights");
        leds.mode = LED_Controller.Modes.FLASH_ALTERNATE;
        leds.themes = new List<LED.LED_Theme> { Theme(Color.red), Theme(Color.yellow), Theme(Color.green) };
        leds.leds = Enumerable.Range(1, 4).Select(i => Led(leds.gameObject, "LED" + i)).ToList();
        LightFlicker lamp = Add<LightFlicker>(Outside, "Lamp");
        lamp.colors = new List<Color> { new Color(1f, 0.9f, 0.6f), new Color(1f, 0.8f, 0.4f) };
        lamp.minAlpha = 0.5f;

        // Effects: a sign that fades in, a bird that ruffles now and then.
        FadeSprite fade = Add<FadeSprite>(Outside, "SignGlow");
        fade.sprite = new SpriteSetter { image = Add<Image>(fade.gameObject, "Image") };
        fade.fromColor = new Color(1f, 1f, 1f, 0f);
        fade.toColor = Color.white;
        fade.duration = 1f;
        fade.deleteDelay = 1f;
        Add<Animator>(Outside, "Bird");
        Add<AnimationRandomTrigger>(Outside, "Bird").trigger = "Ruffle";

        // The inventory list (the pantry's), opened from the menu.
        InventoryDisplay inventory = Add<InventoryDisplay>(Popups, "InventoryDisplay");
        inventory.inventorySystem = Find("Controllers/Inventory/Pantry").GetComponent<InventorySystem>();
        inventory.prefabInventoryItemPanel = Prefab<InventoryItemPanel>("InventoryItemPanel").gameObject;
        inventory.prefabEmpty = Obj(Prefabs, "InventoryEmpty");
        inventory.gameObject.SetActive(false);
        Button(menu, "ButtonInventory", () => inventory.gameObject.SetActive(!inventory.gameObject.activeSelf));
    }

    static T ReleaseNotes<T>(string name, ReleaseHistory history) where T : ReleaseNotesPopup
    {
        T popup = Add<T>(Popups, name);
        popup.releaseHistory = history;
        Button(popup.gameObject, "buttonL", popup.ButtonLeft);
        Button(popup.gameObject, "buttonR", popup.ButtonRight);
        return popup;
    }

    static LED Led(GameObject parent, string name)
    {
        LED led = Add<LED>(parent, name);
        led.ledBulb = Add<Image>(led.gameObject, "Bulb");
        led.objToggle = Obj(led.gameObject, "Light");
        led.ledColorlight = Add<Image>(led.objToggle, "Glow");
        led.ledBright = Add<Image>(led.objToggle, "Bright");
        led.defaultTheme = Theme(Color.white);
        return led;
    }

    static LED.LED_Theme Theme(Color color)
    {
        return new LED.LED_Theme { bulbColor = color, lightColor = new Color(color.r, color.g, color.b, 0.6f), brightColor = Color.white };
    }
}
