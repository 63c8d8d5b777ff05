// Platform and the rest: achievements, ads, purchases, redeem code, release notes, survey,
// lights and effects, the inventory list; and the rules they rest on (the Steam callbacks' checks,
// the survey asked once).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DRAVEDEX.AssetManagement;
using DRAVEDEX.Data;
using DRAVEDEX.FX;
using DRAVEDEX.Game;
using DRAVEDEX.Game.Achievements;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.Monetization;
using DRAVEDEX.UI.ReleaseNotesSystem;
using DRAVEDEX.UI.Survey;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// Static and shared by every test: the handler is added once, in the static constructor, and
    /// Start clears the list, so a test sees only messages logged after its scene was built.
    /// </summary>
    static readonly List<string> Logs = new List<string>();

    static PlatformTests()
    {
        Application.logMessageReceived += (message, stack, type) => Logs.Add(message);
    }

    /// <summary>
    /// Returns the folder it used, so a caller can pass it back later to restart over the same
    /// saved data; frames sets how many frames run before the logs are cleared.
    /// </summary>
    static string Start(string dir = null, int frames = 2)
    {
        SteamAPI.ResetForTests();
        Vungle.ResetForTests();
        Advertisement.ResetForTests();
        dir ??= Path.Combine(Path.GetTempPath(), "platform-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Scene.Build(dir);
        Scene.Frames(frames);
        // Cleared last, so messages logged while the scene was built and its first frames ran are
        // not visible to the test.
        Logs.Clear();
        return dir;
    }

    static void Click(string path) => Scene.Command("press " + path + " Button.OnPointerClick");

    /// <summary>
    /// A property, so every read renders the popup manager afresh and reflects the popup showing at
    /// that moment.
    /// </summary>
    static string Popup => Scene.Show(Scene.Find("Popups/PopupManager"));

    static GameObject Go(string path) => Scene.Find(path);

    // Job 1: the stats arrive a frame after the request, naming the achievements; selling the first
    // cake unlocks its achievement and stores; without Steam only the local flag is set.
    [Fact]
    public void AchievementsArriveFromSteamAndTheFirstCakeSoldUnlocksAndStores()
    {
        // No frames run here, so the arrival of the stats can be watched one frame at a time.
        Start(frames: 0);
        Achievements ach = Achievements.Instance;
        // After one frame the stats have not arrived yet and the achievement still has no name;
        // they arrive on the second frame.
        Scene.Frames(1);
        Assert.Null(ach.FindAchievement(AchievementKeys.ACH_FIRST_CAKE_SOLD).name);
        Scene.Frames(1);
        AchievementManager.Achievement cake = ach.FindAchievement(AchievementKeys.ACH_FIRST_CAKE_SOLD);
        Assert.Equal("Ach First Cake Sold", cake.name);
        Assert.Equal("Unlock \"Ach First Cake Sold\".", cake.desc);
        Assert.All(ach.achievements, a => Assert.False(a.achieved));

        BakedItem chocolateCake = Catalog.Get<BakedItem>("cake_chocolate");   // served as in BakeryTests
        chocolateCake.RecipeLevel = 1;
        Inventory.Bakery.Add(chocolateCake, 1);
        Scene.Command("press Controllers/MainStateController MainStateController.SetState bakery");
        BakeryController bakery = BakeryController.SharedInstance;
        // Waits at most 500 frames for the first customer to join the queue; their order is then
        // overwritten with one chocolate cake, matching the one cake stocked.
        for (int i = 0; i < 500 && bakery.customersInQueue == 0; i++) Scene.Frames(1);
        bakery.customerLine.GetChild(0).GetComponent<Customer>().order = new List<InventoryItem> { new InventoryItem { itemHash = "cake_chocolate", quantity = 1 } };
        Click("Bakery/ScrollRect/content/Counter/CashRegister");
        Click("Bakery/ScrollRect/content/Shelves/CakeStand/Slot1/SlotObject(Clone)");
        Click("Popups/OrderReceipt/CompleteOrder");
        // Two frames pass before the checks, so the achievement has been evaluated and the stats
        // stored before they are read.
        Scene.Frames(2);
        Assert.True(cake.achieved);
        Assert.True(SteamUserStats.GetAchievement("ACH_FIRST_CAKE_SOLD", out bool stored) && stored);
        SteamUserStats.GetStat("numberOfCakesSold", out int sold);
        Assert.Equal(1, sold);
        Assert.Contains("Achievement 'ACH_FIRST_CAKE_SOLD' unlocked!", Logs);
        Assert.Contains("StoreStats - success", Logs);

        // Once the Steam manager is destroyed, the achievement is still marked locally and
        // GetAchievement still returns true, but its out flag stays false, so nothing was sent to
        // Steam.
        UnityEngine.Object.DestroyImmediate(Go("Controllers/SteamManager"));
        ach.numberOfTimesLemonTreeHarvested = 1;
        ach.EvaluateAchievements();
        Assert.True(ach.FindAchievement(AchievementKeys.ACH_LEMON_HARVEST).achieved);
        Assert.True(SteamUserStats.GetAchievement("ACH_LEMON_HARVEST", out bool sent));
        Assert.False(sent);
    }

    // Job 2: the first ready network plays, pausing, rewarding and resuming; "vad" plays Vungle.
    [Fact]
    public void ShowAdPlaysTheFirstReadyNetworkAndVadInTheRedeemPopupPlaysVungle()
    {
        Start();
        AdvertManager ads = AdvertManager.Instance;
        // Assert.Same checks that Instance still points at the first manager, not at the newcomer.
        new GameObject("AdvertManager").AddComponent<AdvertManager>();   // a second one is destroyed
        Assert.Same(ads, AdvertManager.Instance);
        List<string> events = new List<string>();
        ads.OnPauseChange += pause => events.Add("pause " + pause);
        ads.OnAdFinished += reward => events.Add("reward " + reward);
        Assert.True(ads.IsAdvertisementReady);   // Vungle, started with the game

        ads.ShowAd();
        // With Vungle playing, "pause True" is raised twice before the reward; the Unity Ads run
        // below raises it only once.
        Assert.Equal(new[] { "pause True", "pause True", "reward True", "pause False" }, events);
        Assert.Contains(Logs, l => l.StartsWith("[Vungle] Played"));

        events.Clear();
        Logs.Clear();
        // Once Unity Ads is initialised it is the first ready network, so the next ShowAd plays it
        // and Vungle is not played.
        ads.unityAds.Init();
        ads.ShowAd();
        Assert.Equal(new[] { "pause True", "reward True", "pause False" }, events);
        Assert.Contains(Logs, l => l.StartsWith("[Unity Ads] Showed"));
        Assert.DoesNotContain(Logs, l => l.StartsWith("[Vungle] Played"));

        Logs.Clear();
        Click("HUD/Menu/ButtonRedeemCode");
        // The code is typed as VAD. No "[Redeem]" message is logged, so it plays an ad instead of
        // going through code redemption.
        Scene.Command("type Popups/Popup_RedeemCode/Popup/CodeInput VAD");
        Click("Popups/Popup_RedeemCode/Popup/ButtonSubmit");
        Assert.Contains(Logs, l => l.StartsWith("[Vungle] Played"));
        Assert.DoesNotContain(Logs, l => l.StartsWith("[Redeem]"));
    }

    // Job 3: ownership answers from Steam (a test's own setter only); an unknown product warns and
    // returns the caller's default.
    [Fact]
    public void IsOwnedAnswersFromSteamAndAnUnknownProductReturnsTheDefault()
    {
        Start();
        // The id is not owned until the test setter marks it; 1001 stays unowned, which shows that
        // ownership is kept per id.
        Assert.False(IAP_Validator.IsOwned(1000u));
        SteamApps.SetDlcInstalledForTests(1000u, true);
        Assert.True(IAP_Validator.IsOwned(1000u));
        Assert.False(IAP_Validator.IsOwned(1001u));

        // "premium" is an unknown product here: each call logs "Product is null" and returns the
        // caller's default, true when omitted and false when passed, so two calls log two
        // messages.
        Assert.True(IAP_Validator.IsOwned("premium"));
        Assert.False(IAP_Validator.IsOwned("premium", false));
        Assert.Equal(2, Logs.Count(l => l == "Product is null"));
    }

    // Job 4: submitting clears the field, plays the exit (which hides the popup) and shows the refusal;
    // an empty code is asked for.
    [Fact]
    public void RedeemCodeIsRefusedWithTheFieldClearedAndThePopupClosed()
    {
        Start();
        Click("HUD/Menu/ButtonRedeemCode");
        Scene.Command("type Popups/Popup_RedeemCode/Popup/CodeInput ABCD-1234");
        Click("Popups/Popup_RedeemCode/Popup/ButtonSubmit");
        // On submit the field is cleared at once, and both the popup's animator and its fade get
        // the Exit trigger.
        Assert.Equal("", Go("Popups/Popup_RedeemCode/Popup/CodeInput").GetComponent<InputField>().text);
        Assert.Equal("Exit", Go("Popups/Popup_RedeemCode/Popup").GetComponent<Animator>().LastTrigger);
        Assert.Equal("Exit", Go("Popups/Popup_RedeemCode/Fade").GetComponent<Animator>().LastTrigger);
        Assert.Contains("Title \"Invalid Code\"", Popup);
        Assert.Contains("Text \"The code you entered is not valid.\"", Popup);

        // After 0.6 seconds the exit has finished and the popup is hidden; Button2 then closes the
        // Invalid Code popup, so the next popup can be read.
        Scene.Wait(0.6f);
        Assert.False(Go("Popups/Popup_RedeemCode").activeSelf);
        Click("Popups/PopupManager/Popup/Button2");

        // Called directly with an empty string, the text box is not involved, and the reply asks
        // for a code.
        RedeemCode.SharedInstance.ProcessRedeemCode("");
        Assert.Contains("Text \"Please enter a code.\"", Popup);
    }

    // Job 5: the newest release opens once at start; left/right browse, right on the last closes;
    // the TextMeshPro popup lays out the same; no history gives the no-content popup.
    [Fact]
    public void ReleaseNotesOpenOnceOnTheNewestAndBrowse()
    {
        const string notes = "Popups/ReleaseNotesPopup_BB3";
        string dir = Start();
        Text title = Go(notes + "/titleText").GetComponent<Text>();
        Transform content = Go(notes + "/scrollRect/content").transform;
        // The newest release, 1.2, opens at start. It is the last one, so the right button reads
        // CLOSE instead of an arrow.
        Assert.Equal("WHAT'S NEW IN VERSION 1.2", title.text);
        Assert.Equal("CLOSE", Go(notes + "/buttonR_Text").GetComponent<Text>().text);
        Assert.Equal("Achievements.", content.GetChild(1).GetComponent<Text>().text);

        // Two presses step back from 1.2 to 1.0, the oldest release, where the left button is
        // hidden.
        Click(notes + "/buttonL");
        Click(notes + "/buttonL");
        Assert.Equal("WHAT'S NEW IN VERSION 1.0", title.text);
        Assert.False(Go(notes + "/buttonL").activeSelf);
        Assert.Equal(3, content.childCount);
        Assert.Equal("Bake cakes, cookies and breads in your own kitchen.", content.GetChild(0).GetComponent<Text>().text);
        // One press forward reaches 1.1; it is not the last release, so the right button shows >>>
        // instead of CLOSE.
        Click(notes + "/buttonR");
        Assert.Equal("WHAT'S NEW IN VERSION 1.1", title.text);
        Assert.Equal(">>>", Go(notes + "/buttonR_Text").GetComponent<Text>().text);
        // The first press reaches 1.2 and the second, now labelled CLOSE, hides the popup.
        Click(notes + "/buttonR");
        Click(notes + "/buttonR");
        Assert.False(Go(notes).activeSelf);

        // Restarted over the same folder, the popup stays shut, because the newest release was
        // already shown.
        Start(dir);
        Assert.False(Go(notes).activeSelf);
        ReleaseNotesPopup custom = Go("Popups/ReleaseNotesPopup_CUSTOM").GetComponent<ReleaseNotesPopup>();
        custom.Open();
        Scene.Frames(1);
        Assert.True(custom.gameObject.activeSelf);
        Assert.Equal("NEW STUFF IN V1.2", Go("Popups/ReleaseNotesPopup_CUSTOM/titleText").GetComponent<TMP_Text>().text);

        // With the custom popup's history emptied, the menu's release-notes button finds nothing
        // to show and opens the no-content popup.
        custom.releaseHistory.releases.Clear();
        Click("HUD/Menu/ButtonReleaseNotes");
        Assert.Contains("Text \"No new information has been posted at this time.\"", Popup);
        Assert.Contains("Text \"OKAY\"", Popup);
    }

    // Job 6: level 10 asks; YES I AM asks for a rating (SURE opens it and thanks, LATER closes);
    // NOT REALLY invites feedback (MESSAGE US opens it).
    [Theory]
    [InlineData("Button2", "That's Fantastic!", "Button2", "OpenURL: https://example.com/bakery/review")]
    [InlineData("Button2", "That's Fantastic!", "Button1", null)]
    [InlineData("Button1", "What would you change to make it better?", "Button2", "OpenURL: https://example.com/bakery/feedback")]
    public void ReachingLevel10AsksTheSurvey(string answer, string asked, string then, string url)
    {
        Start();
        // 3000 experience is enough to pass level 10, and reaching it counts the survey trigger,
        // which asks the first question.
        Scene.Command("press Controllers/PlayerData PlayerDataController.GiveExperience 3000");
        Assert.True(PlayerDataController.SharedInstance.playerLevel.level >= 10);
        Assert.Contains("Text \"Are you enjoying this game?\"", Popup);

        Click("Popups/PopupManager/Popup/" + answer);
        Assert.Contains(asked, Popup);
        Click("Popups/PopupManager/Popup/" + then);
        // Each path logs exactly one OpenURL or, for LATER, none at all.
        Assert.Equal(url == null ? new string[0] : new[] { url }, Logs.Where(l => l.StartsWith("OpenURL")));
        // Only the SURE path on the rating question leaves a popup open, and that popup is the
        // thank-you.
        bool thanked = url != null && url.EndsWith("review");
        Assert.Equal(thanked, Go("Popups/PopupManager/Popup").activeSelf);
        Assert.Equal(thanked, Popup.Contains("Thank you very much!"));
    }

    // Rule: the survey is asked only the first time trigger 0 is counted: quit while it shows, the
    // next count (level 21) does not ask again; each count is kept.
    [Fact]
    public void SurveyIsAskedOnlyTheFirstTime()
    {
        string dir = Start();
        // Counting trigger 0 directly asks the survey at once, the first time it is counted.
        SurveyController.SharedInstance.IncrementTrigger(0);
        Assert.Contains("Text \"Are you enjoying this game?\"", Popup);

        // Restarting over the same folder while the survey is showing stands in for quitting. The
        // second count does not ask again, yet the saved count reaches 2.
        Start(dir);
        SurveyController.SharedInstance.IncrementTrigger(0);
        Assert.False(Go("Popups/PopupManager/Popup").activeSelf);
        Assert.Equal(2, DataController.GetInt(SurveyController.DATA_KEY_TRIGGER + 0));
    }

    // Job 7: the LEDs in each mode, their themes and twinkling glow; the flickering lamp; the fading
    // sign; the random trigger; the decor notice's exit, whose clip event deletes it; the asset manager
    // spawned once.
    [Fact]
    public void LightsAndEffectsDoWhatTheyShould()
    {
        Start();
        LED_Controller lights = Go("Outside/Lights").GetComponent<LED_Controller>();
        // Reads each LED's toggle object, so a pattern such as {true,false,true,false} means the
        // first and third are lit.
        bool[] On() => lights.leds.Select(l => l.objToggle.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, true, false }, On());
        Assert.Equal(new[] { Color.red, Color.yellow, Color.green, Color.red }, lights.leds.Select(l => l.ledBulb.color));
        float glow = lights.leds[0].ledColorlight.transform.localScale.x;
        // After a second the alternating pattern swaps; after another, the glow scale of the first
        // LED has changed, which is its twinkle.
        Scene.Wait(1f);
        Assert.Equal(new[] { false, true, false, true }, On());
        Scene.Wait(1f);
        Assert.NotEqual(glow, lights.leds[0].ledColorlight.transform.localScale.x);
        // ON and OFF apply after one frame. FLASH_ALL starts with every LED off, and a second
        // later every LED is lit.
        foreach ((LED_Controller.Modes mode, bool[] on) in new[] {
            (LED_Controller.Modes.ON, new[] { true, true, true, true }),
            (LED_Controller.Modes.OFF, new[] { false, false, false, false }),
            (LED_Controller.Modes.FLASH_ALL, new[] { false, false, false, false }) })
        {
            lights.mode = mode;
            Scene.Frames(1);
            Assert.Equal(on, On());
        }
        Scene.Wait(1f);
        Assert.Equal(new[] { true, true, true, true }, On());

        LightFlicker lamp = Go("Outside/Lamp").GetComponent<LightFlicker>();
        Color start = lamp.image.color;
        Scene.Wait(0.5f);
        Assert.NotEqual(start, lamp.image.color);
        // Toggling off hides the image and sets its alpha to 0 at once; toggling back on needs a
        // frame before the image shows again.
        lamp.ToggleState();
        Assert.False(lamp.image.gameObject.activeSelf);
        Assert.Equal(0f, lamp.image.color.a);
        lamp.ToggleState();
        Scene.Frames(1);
        Assert.True(lamp.image.gameObject.activeSelf);

        Assert.Throws<ArgumentException>(() => Go("Outside/SignGlow"));   // faded in, then deleted

        // Two copies of the notice. The plain one deletes itself within 2.1 seconds. The copy with
        // an Animator instead gets the Exit trigger, and its exit assist's event is bound to
        // Delete.
        GameObject notice = UnityEngine.Object.Instantiate(Go("Prefabs/DecorCycleFeatureNotice"), Scene.Outside.transform);
        GameObject animated = UnityEngine.Object.Instantiate(notice, Scene.Outside.transform);
        animated.AddComponent<Animator>();
        animated.AddComponent<AnimationExitTransitionAssist>().triggerEvent.AddPersistentListener(animated.GetComponent<DecorCycleFeatureNotice>().Delete);
        Scene.Wait(2.1f);
        Assert.True(notice == null);
        Assert.Equal("Exit", animated.GetComponent<Animator>().LastTrigger);
        // Deletion waits for the assist's event. Invoking it destroys the notice by the next
        // frame, and Unity's null check then reports it gone.
        animated.GetComponent<AnimationExitTransitionAssist>().invokeEvent();
        Scene.Frames(1);
        Assert.True(animated == null);

        Scene.Wait(6f);   // ten seconds in: the longest wait
        Assert.Equal("Ruffle", Go("Outside/Bird").GetComponent<Animator>().LastTrigger);

        // Exactly one active AssetManager exists; adding a prefab checker that points at the
        // AssetManager prefab leaves it at one.
        Assert.Single(Scene.AllComponents().OfType<AssetManager>(), a => a.gameObject.activeInHierarchy);
        Scene.Outside.AddComponent<AssetManagerPrefabChecker>().assetManagerPrefab = Go("Prefabs/AssetManager");
        Scene.Frames(1);
        Assert.Single(Scene.AllComponents().OfType<AssetManager>(), a => a.gameObject.activeInHierarchy);
    }

    // Job 7: the sign's fade eases from clear to white and Reset starts it again.
    [Fact]
    public void FadeSpriteEasesToItsColourAndResets()
    {
        // No frames are run first, so the fade is watched from its start.
        Start(frames: 0);
        FadeSprite fade = Go("Outside/SignGlow").GetComponent<FadeSprite>();
        Image image = fade.sprite.image;
        // Half a second in, alpha is partway, between 0.3 and 0.7.
        Scene.Wait(0.5f);
        Assert.InRange(image.color.a, 0.3f, 0.7f);
        // Reset sets alpha back to 0 at once, and within 1.1 seconds the image is fully white.
        fade.Reset();
        Assert.Equal(0f, image.color.a);
        Scene.Wait(1.1f);
        Assert.Equal(Color.white, image.color);
    }

    // Job 8: one panel per stack plus the trailing empty one, rebuilt on every change, a frame later
    // while paused.
    [Fact]
    public void InventoryListShowsEachStackAndRebuildsOnChange()
    {
        Start();
        InventorySystem pantry = Inventory.Pantry;
        pantry.Add(Catalog.Get<IngredientItem>(CatalogKey.flour), 4);
        Click("HUD/Menu/ButtonInventory");
        InventoryDisplay display = Go("Popups/InventoryDisplay").GetComponent<InventoryDisplay>();
        Transform content = display.scrollRect.content;
        // Finds the panel whose name text matches, skipping children without a panel, such as the
        // trailing empty one; returns null if there is none.
        InventoryItemPanel Panel(string name) => content.Cast<Transform>().Select(t => t.GetComponent<InventoryItemPanel>())
            .FirstOrDefault(p => p != null && p.nameText.text == name);
        // One panel per stack plus the trailing "InventoryEmpty(Clone)", so the child count is
        // always one more than the number of stacks.
        Assert.Equal(pantry.inventory.Count + 1, content.childCount);
        Assert.Equal("InventoryEmpty(Clone)", content.GetChild(content.childCount - 1).name);
        Assert.Equal("x" + pantry.Count("flour"), Panel("Flour").quantityText.text);
        Assert.Equal("flour", Panel("Flour").icon.sprite.name);

        pantry.Add(Catalog.Get<IngredientItem>(CatalogKey.sugar), 2);
        Scene.Frames(1);
        Assert.Equal(pantry.inventory.Count + 1, content.childCount);
        Assert.NotNull(Panel("Sugar"));

        // While paused, adding butter shows no panel for it; once unpaused, the next frame
        // rebuilds the list and the panel appears.
        display.pauseInventoryUpdate = true;
        pantry.Add(Catalog.Get<IngredientItem>(CatalogKey.butter), 2);
        Scene.Frames(1);
        Assert.Null(Panel("Butter"));
        display.pauseInventoryUpdate = false;
        Scene.Frames(1);
        Assert.Equal(pantry.inventory.Count + 1, content.childCount);
        Assert.Equal("x" + pantry.Count("butter"), Panel("Butter").quantityText.text);
    }

    // Rule: the stats callbacks take only this game's results; a failed receipt loads nothing, and a
    // store that broke a constraint loads the stats again.
    [Theory]
    [InlineData("OnUserStatsReceived", SteamUtils.AppId, EResult.k_EResultOK, true)]
    [InlineData("OnUserStatsReceived", 999u, EResult.k_EResultOK, false)]
    [InlineData("OnUserStatsReceived", SteamUtils.AppId, EResult.k_EResultInvalidParam, false)]
    [InlineData("OnUserStatsStored", SteamUtils.AppId, EResult.k_EResultInvalidParam, true)]
    [InlineData("OnUserStatsStored", 999u, EResult.k_EResultInvalidParam, false)]
    public void StatsCallbacksTakeOnlyThisGamesGoodResults(string handler, uint gameId, EResult result, bool loaded)
    {
        Start(frames: 0);
        // The handlers are private instance methods. The payload is created from the handler's own
        // parameter type, then its game id and result fields are set by name.
        MethodInfo method = typeof(AchievementManager).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
        object payload = Activator.CreateInstance(method.GetParameters()[0].ParameterType);
        payload.GetType().GetField("m_nGameID").SetValue(payload, (ulong)gameId);
        payload.GetType().GetField("m_eResult").SetValue(payload, result);
        method.Invoke(Achievements.Instance, new[] { payload });
        // A load fills in every achievement's name. So when loaded, no achievement has a null
        // name; otherwise every achievement still has one.
        Assert.Equal(loaded ? 0 : Achievements.Instance.achievements.Count, Achievements.Instance.achievements.Count(a => a.name == null));
    }
}
