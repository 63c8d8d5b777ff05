// The start: start and save, popups through the back key, the money and level panels,
// the main states; and the rules they rest on (levels, SimplifySeconds, the paid-version check).
using System;
using System.IO;
using DRAVEDEX.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static void Start(string dir = null)
    {
        dir ??= Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Scene.Build(dir);
        Scene.Frames(2);
    }

    static string Text(string path) => Scene.Find(path).GetComponent<TMP_Text>().text;

    static void Click(string path) => Scene.Command("press " + path + " Button.OnPointerClick");

    static PlayerDataController Player => PlayerDataController.SharedInstance;

    // Job 1: the outside with the money and level panels; a second start shows what the first saved.
    [Fact]
    public void StartShowsThePanelsAndASecondStartKeepsMoneyLevelAndExperience()
    {
        string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        Start(dir);
        Assert.True(Scene.Outside.activeSelf);
        Assert.False(Scene.Bakery.activeSelf);
        Assert.Equal("$100.00", Text("HUD/UI_Money/moneyText"));
        Assert.Equal("1", Text("HUD/UI_Level/levelText"));
        Assert.Equal("0 / 50", Text("HUD/UI_Level/xpText"));

        Scene.Command("press Controllers/PlayerData PlayerDataController.GiveMoney 12.5");
        Scene.Command("press Controllers/PlayerData PlayerDataController.GiveExperience 70");
        Scene.Wait(0.5f);

        Start(dir);
        Assert.Equal("$112.50", Text("HUD/UI_Money/moneyText"));
        Assert.Equal("2", Text("HUD/UI_Level/levelText"));
        Assert.Equal("20 / 100", Text("HUD/UI_Level/xpText"));
    }

    // Job 2: the back key asks to close; a second ask waits its turn; CANCEL keeps running, CLOSE quits.
    [Fact]
    public void BackKeyPopupQueuesAndItsButtonsCloseAndRunTheirCallbacks()
    {
        Start();
        Scene.Command("back");
        string popup = Scene.Show(Scene.Find("Popups/PopupManager"));
        Assert.Contains("Title \"Close Application?\"", popup);
        Assert.Contains("Text \"Are you sure you want to close\\n" + Application.productName + "?\"", popup);
        Assert.Contains("Button1\n      Text \"CLOSE\"", popup);
        Assert.Contains("Button2\n      Text \"CANCEL\"", popup);
        Assert.DoesNotContain("Image", popup);

        Scene.Command("back");
        Click("Popups/PopupManager/Popup/Button2");
        Assert.False(EngineLoop.QuitRequested);
        Assert.True(Scene.Find("Popups/PopupManager/Popup").activeSelf);   // the second one

        Click("Popups/PopupManager/Popup/Button1");
        Assert.False(Scene.Find("Popups/PopupManager/Popup").activeSelf);
        Assert.True(EngineLoop.QuitRequested);
    }

    // Job 3: the panels follow money and experience; a spend shows for about two seconds; a level up
    // opens the level-up popup.
    [Fact]
    public void PanelsFollowMoneyAndExperienceAndALevelUpOpensItsPopup()
    {
        Start();
        Player.playerMoney.takeMoney(new Money(5));
        Scene.Frames(1);
        Assert.Equal("$95.00", Text("HUD/UI_Money/moneyText"));
        Assert.Equal("-$5.00", Text("HUD/UI_Money/moneyTakenText"));
        Scene.Wait(1.5f);
        Assert.Equal("-$5.00", Text("HUD/UI_Money/moneyTakenText"));
        Scene.Wait(1f);
        Assert.Equal("", Text("HUD/UI_Money/moneyTakenText"));

        Scene.Command("press Controllers/PlayerData PlayerDataController.GiveExperience 20");
        Assert.Equal("20 / 50", Text("HUD/UI_Level/xpText"));
        Assert.Equal(0.4f, Scene.Find("HUD/UI_Level/xpBar").GetComponent<Image>().fillAmount, 3);
        Assert.False(GameController.SharedInstance.uiLevel.Popup_LevelUp.activeSelf);

        Scene.Command("press Controllers/PlayerData PlayerDataController.GiveExperience 40");
        Assert.Equal("2", Text("HUD/UI_Level/levelText"));
        Assert.Equal("10 / 100", Text("HUD/UI_Level/xpText"));
        Assert.True(GameController.SharedInstance.uiLevel.Popup_LevelUp.activeSelf);
    }

    // Job 4: entering the bakery fades, then shows the bakery; transitions; scroll arrows; the
    // outside sized at start.
    [Fact]
    public void StatesSwitchThroughTheDoorAndTransitionsAndTheArrowsScroll()
    {
        Start();
        MainStateController states = MainStateController.SharedInstance;
        Assert.True(states.isState(MainStateKeys.outside));
        Assert.False(Scene.Find("HUD/ScrollLeft/arrowImage").activeSelf);
        ScrollRect outside = Scene.Find("Outside/ScrollRect").GetComponent<ScrollRect>();
        Assert.Equal(3840f, outside.content.sizeDelta.x);   // 1920 wide background, scaled 1080 / 540

        Click("Outside/ScrollRect/content/Door");
        Assert.Equal("Open", Scene.Find("Outside/ScrollRect/content/Door").GetComponent<Animator>().LastTrigger);
        Scene.Wait(0.7f);
        Assert.True(states.isState(MainStateKeys.outside));   // still fading: the fade takes a second
        Scene.Wait(0.5f);
        Assert.True(states.isState(MainStateKeys.bakery));
        Assert.True(Scene.Bakery.activeSelf);
        Assert.False(Scene.Outside.activeSelf);
        Assert.True(Scene.Find("HUD/ScrollLeft/arrowImage").activeSelf);

        Click("HUD/ScrollRight");
        ScrollRect bakery = Scene.Find("Bakery/ScrollRect").GetComponent<ScrollRect>();
        Assert.Equal(0.25f, bakery.horizontalNormalizedPosition, 3);   // 1350 of 5400
        Click("HUD/ScrollLeft");
        Click("HUD/ScrollLeft");
        Assert.Equal(0f, bakery.horizontalNormalizedPosition);

        Click("Bakery/ButtonKitchen");
        Assert.False(Scene.Bakery.activeSelf);
        Scene.Wait(0.6f);
        Assert.True(states.isState(MainStateKeys.kitchen));
        Assert.True(Scene.Kitchen.activeSelf);
    }

    // Rules: the experience a level takes, level ups carrying the rest, and the top level.
    [Theory]
    [InlineData(1, 0, 70, 2, 20, 1)]      // 50 needed at level 1: 20 carried
    [InlineData(1, 40, 200, 3, 90, 2)]    // 50 + 100 taken: two level ups
    [InlineData(4, 10, 5, 4, 15, 0)]      // below the cap: no level up
    public void ExperiencePastTheCapLevelsUpCarryingTheRest(int level, int xp, int add, int newLevel, int newXp, int levelUps)
    {
        Start();   // the top level counts the recipes of the version owned
        Level_BB3 l = new Level_BB3 { level = level, experience = xp };
        int raised = 0;
        l.OnLevelChange += () => raised++;
        l.AddExperience(add);
        Assert.Equal((newLevel, newXp, levelUps), (l.level, l.experience, raised));
    }

    [Fact]
    public void ExperienceNeededGrowsUpToMaxXpLevelAndNoLevelIsGainedPastMaxLevel()
    {
        Start();
        Assert.Equal(new[] { 50, 100, 7500, 7500 }, Array.ConvertAll(new[] { 1, 2, 150, 160 }, n => new Level_BB3 { level = n }.xpCap()));

        Level_BB3 l = new Level_BB3();
        l.level = l.MaxLevel - 1;
        l.AddExperience(1000000);
        Assert.Equal(l.MaxLevel, l.level);
        Assert.True(l.isMaxLevel());
    }

    [Theory]
    [InlineData(45, 45f, "SECONDS")]
    [InlineData(300, 5f, "MINUTES")]
    [InlineData(90, 1.5f, "MINUTES")]
    [InlineData(7200, 2f, "HOURS")]
    public void SimplifySecondsGivesTheLargestWholeUnit(int seconds, float value, string suffix)
    {
        Assert.Equal(value, GameController.SimplifySeconds(seconds));
        Assert.Equal(suffix, GameController.SimplifySecondsSuffix(seconds));
    }

    [Fact]
    public void PaidVersionModeIsOffWithoutAPurchase()
    {
        Start();
        Assert.False(GameController.PAID_VERSION_MODE);
    }
}
