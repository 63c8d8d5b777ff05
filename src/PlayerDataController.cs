using System.Collections;
using DRAVEDEX.Audio;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using UnityEngine;

/// <summary>
/// The player's money, level, experience and tip jar, loaded at start (GameController calls
/// LoadData) and saved through DataController.
/// </summary>
public class PlayerDataController : MonoBehaviour
{
    public static PlayerDataController SharedInstance;

    [Header("Settings")]
    public float startingMoney = 100f;

    [Header("Player")]
    public Level playerLevel = new Level_BB3();
    public Money playerMoney = new Money(0, 0);
    public Money tipJar = new Money(0, 0);

    [Header("References")]
    public Upgrade goldMembershipUpgrade;
    public Upgrade platinumMembershipUpgrade;

    public delegate void OnFinishedLoadingDataEvent();
    public event OnFinishedLoadingDataEvent OnFinishedLoadingData;

    private const string KEY_MONEY_DOLLARS = "PlayerMoneyDollars";
    private const string KEY_MONEY_CENTS = "PlayerMoneyCents";
    private const string KEY_LEVEL = "PlayerLevel";
    private const string KEY_EXPERIENCE = "PlayerExperience";
    private const string KEY_TIPJAR_DOLLARS = "TipJarDollars";
    private const string KEY_TIPJAR_CENTS = "TipJarCents";

    private bool isLoaded;
    private bool saveRequested;

    void Awake()
    {
        SharedInstance = this;
    }

    /// <summary>
    /// Money and tip jar are added to the empty ones so that their change events report the loaded
    /// amounts; level and experience are set quietly, so loading never shows a level up.
    /// </summary>
    public void LoadData()
    {
        Money startMoney = new Money(startingMoney);
        playerMoney.addMoney(new Money(DataController.GetInt(KEY_MONEY_DOLLARS, startMoney.dollars), DataController.GetInt(KEY_MONEY_CENTS, startMoney.cents)));
        tipJar.addMoney(new Money(DataController.GetInt(KEY_TIPJAR_DOLLARS), DataController.GetInt(KEY_TIPJAR_CENTS)));
        playerLevel.level = DataController.GetInt(KEY_LEVEL, 1);
        playerLevel.experience = DataController.GetInt(KEY_EXPERIENCE);
        Achievements.Instance.LoadStatsData();

        playerMoney.OnMoneyChange += HandleOnChange;
        tipJar.OnMoneyChange += HandleOnChange;
        playerLevel.OnExperienceChange += HandleOnExperienceChange;

        isLoaded = true;
        Debug.Log("Player data loaded: " + playerMoney.getMoneyString() + ", level " + playerLevel.level + ", " + playerLevel.experience + " xp");

        if (OnFinishedLoadingData != null)
            OnFinishedLoadingData();
    }

    private void HandleOnChange(int changeD, int changeC)
    {
        TriggerSave();
    }

    private void HandleOnExperienceChange(int xp)
    {
        TriggerSave();
    }

    /// <summary>
    /// With playSound the money sound plays; delay (seconds) holds the money back that long. The
    /// amount is taken at the call, so the given Money may change meanwhile.
    /// </summary>
    public void GiveMoney(Money money, bool playSound = false, int delay = 0)
    {
        StartCoroutine(DelayGiveMoney(new Money(money.dollars, money.cents), playSound, delay));
    }

    IEnumerator DelayGiveMoney(Money money, bool playSound, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        playerMoney.addMoney(money);
        if (playSound)
            SoundManager.SharedInstance.PlaySound(SoundKeys.money);
    }

    /// <summary>
    /// With playSound the experience sound plays; delay (seconds) holds the experience back that
    /// long.
    /// </summary>
    public void GiveExperience(int amount, bool playSound = false, float delay = 0f)
    {
        StartCoroutine(DelayGiveExperience(amount, playSound, delay));
    }

    IEnumerator DelayGiveExperience(int amount, bool playSound, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        playerLevel.AddExperience(amount);
        if (playSound)
            SoundManager.SharedInstance.PlaySound(SoundKeys.experience);
    }

    /// <summary>
    /// Asks for a save; it is written once in the next Update, however often it was asked for.
    /// Nothing is saved before the data has loaded, so defaults never overwrite a save.
    /// </summary>
    public void TriggerSave()
    {
        saveRequested = true;
    }

    void Update()
    {
        if (saveRequested && isLoaded)
        {
            saveRequested = false;
            Save();
        }
    }

    void OnApplicationQuit()
    {
        // The stats change without asking for a save, so quitting always writes.
        if (isLoaded)
            Save();
    }

    private void Save()
    {
        DataController.SetInt(KEY_MONEY_DOLLARS, playerMoney.dollars);
        DataController.SetInt(KEY_MONEY_CENTS, playerMoney.cents);
        DataController.SetInt(KEY_TIPJAR_DOLLARS, tipJar.dollars);
        DataController.SetInt(KEY_TIPJAR_CENTS, tipJar.cents);
        DataController.SetInt(KEY_LEVEL, playerLevel.level);
        DataController.SetInt(KEY_EXPERIENCE, playerLevel.experience);
        Achievements.Instance.SaveStatsData();
        DataController.Save();
    }
}
