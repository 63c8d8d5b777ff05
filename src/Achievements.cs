using System.Globalization;
using System.Reflection;
using DRAVEDEX.Data;
using DRAVEDEX.Game.Achievements;
using UnityEngine;

/// <summary>
/// The game's achievements and the stats they rest on. Each stat is a Steam user stat named as its
/// field, and is also kept with the player's data, so it survives a session without Steam.
/// </summary>
public class Achievements : AchievementManager
{
    public static Achievements Instance;

    [Header("Stats")]
    public float amountSpentOnIngredients;
    public float totalAmountOfEarnings;
    public float totalAmountOfTips;
    public int numberOfCakesBaked;
    public int numberOfCookiesBaked;
    public int numberOfMuffinsBaked;
    public int numberOfCupcakesBaked;
    public int numberOfDonutsBaked;
    public int numberOfBreadsBaked;
    public int numberOfPiesBaked;
    public int numberOfSpecialtiesBaked;
    public int numberOfCakesSold;
    public int numberOfCookiesSold;
    public int numberOfMuffinsSold;
    public int numberOfCupcakesSold;
    public int numberOfDonutsSold;
    public int numberOfBreadsSold;
    public int numberOfPiesSold;
    public int numberOfSpecialtiesSold;
    public int numberOfSnacksSold;
    public int numberOfCustomersServed;
    public int numberOfCustomersLost;
    public int numberOfStarsUnlocked;
    public int numberOfTimesItemsMoved;
    public int numberOfTimesLemonTreeHarvested;
    public int numberOfTimesOvenRepaired;
    public int numberOfTimesRemodelingBakery;

    private const string DATA_KEY_PREFIX = "Stat_";

    private static FieldInfo[] Stats
    {
        get { return typeof(Achievements).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly); }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Unlocks every achievement whose stat has reached its goal. The local flag is set even
    /// without Steam (see UnlockAchievement).
    /// </summary>
    public override void EvaluateAchievements()
    {
        foreach (Achievement achievement in achievements)
        {
            if (!achievement.achieved && IsReached(achievement.id))
            {
                UnlockAchievement(achievement);
            }
        }
    }

    private bool IsReached(AchievementKeys key)
    {
        switch (key)
        {
            case AchievementKeys.ACH_FIRST_CAKE_SOLD: return numberOfCakesSold >= 1;
            case AchievementKeys.ACH_FIRST_CUSTOMER: return numberOfCustomersServed >= 1;
            case AchievementKeys.ACH_CUSTOMERS_100: return numberOfCustomersServed >= 100;
            case AchievementKeys.ACH_BAKED_100_COOKIES: return numberOfCookiesBaked >= 100;
            case AchievementKeys.ACH_LEMON_HARVEST: return numberOfTimesLemonTreeHarvested >= 1;
            case AchievementKeys.ACH_REMODEL_BAKERY: return numberOfTimesRemodelingBakery >= 1;
            case AchievementKeys.ACH_EARNINGS_10000: return totalAmountOfEarnings >= 10000f;
        }
        return false;
    }

    public override void SetStats()
    {
        if (!SteamManager.Initialized)
            return;

        foreach (FieldInfo stat in Stats)
        {
            if (stat.FieldType == typeof(int))
                SetStat(stat.Name, (int)stat.GetValue(this));
            else
                SetStat(stat.Name, (float)stat.GetValue(this));
        }
    }

    /// <summary>
    /// Steam's figure is taken where it is higher than the one saved with the player's data.
    /// </summary>
    public override void GetStats()
    {
        if (!SteamManager.Initialized)
            return;

        foreach (FieldInfo stat in Stats)
        {
            if (stat.FieldType == typeof(int))
                stat.SetValue(this, Mathf.Max((int)stat.GetValue(this), GetStat_Int(stat.Name)));
            else
                stat.SetValue(this, Mathf.Max((float)stat.GetValue(this), GetStat_Float(stat.Name)));
        }
    }

    /// <summary>
    /// Writes the stats into the player's data; PlayerDataController saves them with it.
    /// </summary>
    public void SaveStatsData()
    {
        foreach (FieldInfo stat in Stats)
        {
            DataController.SetString(DATA_KEY_PREFIX + stat.Name, ((System.IConvertible)stat.GetValue(this)).ToString(CultureInfo.InvariantCulture));
        }
    }

    public void LoadStatsData()
    {
        foreach (FieldInfo stat in Stats)
        {
            string value = DataController.GetString(DATA_KEY_PREFIX + stat.Name, "0");
            stat.SetValue(this, System.Convert.ChangeType(value, stat.FieldType, CultureInfo.InvariantCulture));
        }
    }
}
