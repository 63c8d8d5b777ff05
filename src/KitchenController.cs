using System;
using UnityEngine;
using DRAVEDEX.Data;

/// <summary>
/// Keeps the ovens baking whatever state is shown: each oven is ticked once per game second, and
/// on start the ovens load their saved bakes and those still baking are handed the time the game was closed.
/// Each expansion row of ovens shows once its kitchen expansion is unlocked.
/// </summary>
public class KitchenController : MonoBehaviour
{
    private const string DATA_KEY_LAST_TICK = "KitchenLastTick";

    public static KitchenController SharedInstance;

    public Oven[] ovens;

    [Header("Expansions")]
    public Upgrade[] expansionUpgrades;
    public GameObject[] expansionRows;  // expansionRows[i] shows once expansionUpgrades[i] is unlocked

    private float timer = 0f;

    private void Awake()
    {
        SharedInstance = this;
    }

    private void Start()
    {
        UpdateExpansionRows();

        // Whole seconds between the last tick saved and now, the time the game was closed.
        int closedSeconds = 0;
        if (DataController.HasKey(DATA_KEY_LAST_TICK))
            closedSeconds = (int)((DateTime.UtcNow.Ticks - long.Parse(DataController.GetString(DATA_KEY_LAST_TICK))) / TimeSpan.TicksPerSecond);

        foreach (Oven oven in ovens)
        {
            if (oven.isOvenLocked)
                continue;

            // Only an oven still baking is handed the closed time: an empty one would keep it
            // for its next bake.
            oven.LoadOvenData();
            if (closedSeconds > 0 && oven.TimeRemaining > 0)
                oven.CatchUp(closedSeconds);
        }

        SaveLastTick();
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            timer -= 1f;

            UpdateExpansionRows();

            foreach (Oven oven in ovens)
            {
                if (!oven.isOvenLocked)
                    oven.UpdateSecond();
            }

            SaveLastTick();
        }
    }

    private void UpdateExpansionRows()
    {
        for (int i = 0; i < expansionRows.Length; i++)
        {
            expansionRows[i].SetActive(expansionUpgrades[i].isUnlocked);
        }
    }

    private void SaveLastTick()
    {
        DataController.SetString(DATA_KEY_LAST_TICK, DateTime.UtcNow.Ticks.ToString());
    }

    private void OnApplicationQuit()
    {
        // The ovens' progress and the last tick are only in memory until written.
        SaveLastTick();
        DataController.Save();
    }
}
