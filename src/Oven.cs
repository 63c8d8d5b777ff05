/*
 * Runs one kitchen oven's baking cycle and saves the loaded item and its remaining seconds under
 * keys built from ovenID, so a bake survives a reload. UpdateSecond takes one second off the
 * countdown, and CatchUp takes off a batch of seconds owed. Both then save and, when the oven is
 * visible, refresh the bubble text, light and sounds. SelectOven is the door button: it collects a
 * finished item, opens the cookbook or a broken-oven popup when the oven is empty, or shows the
 * currently-baking panel. Breakage is stored as a signed risk value, where a negative value means
 * broken, and it is rolled each time a bake starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Game;
using DRAVEDEX.Data;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.Audio;
using DRAVEDEX.Game.Upgrades;

public class Oven : MonoBehaviour
{
    public bool isAvailable
    {
        get
        {
            // An oven is free exactly when no item is loaded; timeRemaining plays no part here.
            return itemBaking == null;
        }
    }

    public bool isOvenLocked
    {
        get
        {
            // The oven counts as locked when the object two levels up the hierarchy is inactive,
            // so the oven must sit two levels below that object.
            return !transform.parent.transform.parent.gameObject.activeSelf;
        }
    }

    public bool isDoneBaking
    {
        get
        {
            // Done needs both a loaded item and a countdown at zero; an empty oven with zero time
            // is not done.
            if (isAvailable == false && timeRemaining <= 0)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Probability, for a bake that did not break the oven, that break risk grows by one point.
    /// </summary>
    public const float WEAR_AND_TEAR_CHANCE = 0.1f;
    /// <summary>
    /// The OvenBreakRisk setter caps positive risk at this value, so the per-bake break roll
    /// succeeds about half the time at most.
    /// </summary>
    public const int MAX_BREAK_RISK = 50;
    public const string OVEN_REPAIR_MESSAGE = "REPAIR";

    /// <summary>
    /// Every persisted key for this oven is built from this ID, so two ovens with the same ID would
    /// read and write the same saved state.
    /// </summary>
    public int ovenID;

    [Header("Sounds")]
    public AudioSource audioOvenStart;
    public AudioSource audioOvenLoop;
    public AudioSource audioOvenEnd;

    [Header("References")]
    public Animator ovenLight;
    public Animator UIBubble;

    [Header("UI")]
    public Sprite repairIcon;
    public Image uiBubbleIcon;
    public TextMeshProUGUI uiBubbleText;

    private BakedItem itemBaking;
    private int timeRemaining;
    private Button buttonOvenDoor;
    private Animator ovenDoorAnimator;
    /// <summary>
    /// Seconds queued by CatchUp. ProcessCatchUp applies them only while a countdown is running, so
    /// they wait otherwise, and DelayedStart discards them when a new bake begins.
    /// </summary>
    private int catchUpAmount = 0;

    public BakedItem BakingItem
    {
        get
        {
            return itemBaking;
        }
    }

    public int TimeRemaining
    {
        get
        {
            return timeRemaining;
        }
    }

    private void Awake()
    {
        // The door Animator and Button must be on this same GameObject.
        ovenDoorAnimator = GetComponent<Animator>();
        buttonOvenDoor = GetComponent<Button>();

        ovenLight.gameObject.SetActive(false);
        UIBubble.gameObject.SetActive(false);

        if (ovenID <= 0)
        {
            Debug.LogWarning(transform.parent.transform.parent.gameObject.name + "/" + gameObject.name + ": Oven ID is null.");
        }
    }

    private void OnEnable()
    {
        // Saved state is loaded and the UI built only in the kitchen state; enabling the oven in
        // any other state leaves its fields and visuals as they were.
        if (DRAVEDEX.Game.MainStateController.SharedInstance.isState(MainStateKeys.kitchen))
        {
            // Loading comes before Init so that Init sees the restored item and remaining time.
            LoadOvenData();

            Init();
        }
    }

    private void Init()
    {
        if (isAvailable == true)
        {
            ovenLight.gameObject.SetActive(false);
            UIBubble.gameObject.SetActive(false);
            buttonOvenDoor.interactable = true;

            // The repair bubble appears only once the oven is broken and the player has been told
            // through OvenBrokePopup; until then a broken oven looks idle.
            if (!IsOvenWorking && isKnownBroken) // Oven is broken
            {
                UIBubble.gameObject.SetActive(true);

                uiBubbleIcon.sprite = repairIcon;
                uiBubbleText.text = OVEN_REPAIR_MESSAGE;
            }
        }
        else
        {
            // Eject button disabled until baking is done.
            buttonOvenDoor.interactable = false;

            ovenLight.gameObject.SetActive(true);
            UIBubble.gameObject.SetActive(true);

            // Remaining time equal to the full bake time marks a bake that has not ticked yet, for
            // example 60 of 60, so the start sound plays only then.
            if (itemBaking.BakeTime == timeRemaining)
                audioOvenStart.Play();
            else if (isDoneBaking)
            {
                // A finished batch turns the light off and re-enables the door so the item can be
                // collected.
                ovenLight.gameObject.SetActive(false);
                buttonOvenDoor.interactable = true;
            }

            uiBubbleIcon.sprite = itemBaking.icon;
            uiBubbleText.text = GetBubbleText();
        }
    }

    public void UpdateSecond()
    {
        if (timeRemaining > 0)
        {
            timeRemaining--;

            // Progress is saved on every tick, so a reload loses at most the current second.
            SaveOvenData();

            if (timeRemaining <= 0)
            {
                // The bell sits outside the visibility check, so it rings even when the oven is
                // not shown.
                DRAVEDEX.Audio.SoundManager.SharedInstance.PlaySound(SoundKeys.bell, -1, -1);
            }

            // UI work is skipped while hidden; OnEnable runs Init later to rebuild the visuals
            // from the current state.
            if (gameObject.activeInHierarchy)
            {
                UpdateUI();
            }
        }
    }

    public void CatchUp(int s)
    {
        // Calls add up, so several CatchUp calls in a row all count.
        catchUpAmount += s;
        ProcessCatchUp();
    }

    private void ProcessCatchUp()
    {
        if (timeRemaining > 0 && catchUpAmount > 0)
        {
            // The queued seconds are applied in one step and clamped at zero, for example 30
            // remaining minus 45 owed gives 0. Unlike UpdateSecond, no bell rings here.
            timeRemaining -= catchUpAmount;

            if (timeRemaining < 0)
            {
                timeRemaining = 0;
            }

            catchUpAmount = 0; // reset catchup

            SaveOvenData();

            if (gameObject.activeInHierarchy)
            {
                UpdateUI();
            }
        }
    }

    private string GetBubbleText()
    {
        if (isDoneBaking == true)
            return "READY!";

        // A running bake shows the remaining seconds as a compact time string in upper case.
        return DRAVEDEX.Utility.TimeSystem.secondsToTimeString(timeRemaining, 1, DRAVEDEX.Utility.TimeSystem.TimeStringType.Minimal).ToUpper();
    }

    private void UpdateUI()
    {
        uiBubbleText.text = GetBubbleText();
        // The bubble animator's Active flag is true while counting down and false once the batch
        // is ready.
        UIBubble.SetBool("Active", !isDoneBaking);

        // Sound
        if (timeRemaining <= 0)
        {
            // At zero the loop sound stops, the end sound plays, the light animator is told to
            // switch off, and the door becomes usable again.
            audioOvenEnd.Play();
            audioOvenLoop.Stop();

            ovenLight.SetTrigger("Off");

            buttonOvenDoor.interactable = true; // Enable eject button
        }
        else
        {
            // The start clip is cut after 13.5 seconds so the loop can take over on this or a
            // later tick.
            if (audioOvenStart.isPlaying == true && audioOvenStart.time > 13.5f)
                audioOvenStart.Stop();

            // The loop starts only when neither clip is playing, so the two never overlap.
            if (audioOvenLoop.isPlaying == false && audioOvenStart.isPlaying == false)
                audioOvenLoop.Play();
        }
    }

    #region Oven Breaking

    public bool IsOvenWorking
    {
        get
        {
            // A risk of zero or more means working; a negative value means broken, and its size
            // says how broken.
            return OvenBreakRisk >= 0;
        }
    }

    public int OvenBreakRisk
    {
        get { return DataController.GetInt("Oven" + ovenID + "BreakRisk"); }
        set
        {
            int breakRisk = value;

            // Zero deletes the key instead of storing it. Positive values are capped at
            // MAX_BREAK_RISK, and negative values are stored as given; for example 57 is stored as
            // 50 and -30 as -30.
            if (breakRisk == 0)
                DataController.RemoveInt("Oven" + ovenID + "BreakRisk");
            else
            {
                if(breakRisk > MAX_BREAK_RISK) // Cap-out
                    breakRisk = MAX_BREAK_RISK;

                DataController.SetInt("Oven" + ovenID + "BreakRisk", breakRisk);
            }
        }
    }

    // Oven is broken and player has been informed
    public bool isKnownBroken
    {
        // Persisted flag set by OvenBrokePopup and cleared by FixOven.
        get { return DataController.GetBool("Oven" + ovenID + "BreakKnown"); }
        set { DataController.SetBool("Oven" + ovenID + "BreakKnown", value); }
    }

    public Money CostToRepairOven
    {
        get
        {
            // Every repair starts from the base Money(25, 0).
            Money cost = new Money(25, 0);

            // Negating turns the damage of a broken oven into a positive amount. Example: risk -30
            // gives 30, 30/2 is 15, and 2.50 × 15 adds 37.5. A working oven's positive risk
            // becomes negative and adds nothing.
            int breakRisk = OvenBreakRisk * -1;

            if (breakRisk > 0)  // Oven is broken
                cost.addMoney(2.50f * Mathf.RoundToInt(breakRisk/2f));

            return cost;
        }
    }

    /// <summary>
    /// Check the risk level of breaking the oven
    /// </summary>
    public void ProcessOvenBreakRisk()
    {
        // Only a working oven at level 20 or above is rolled, so the damage of a broken oven is
        // never re-rolled.
        if (IsOvenWorking && PlayerDataController.SharedInstance.playerLevel.level >= 20)  // No oven break until level 20
        {
            // Random.value in [0,1] is scaled to 0–100 and rounded, and the oven breaks when the
            // roll is at most the risk. At risk 10 this happens for roughly 10.5% of values, and
            // even at risk 0 a roll that rounds to 0 breaks it.
            if (Mathf.RoundToInt(UnityEngine.Random.value * 100) <= OvenBreakRisk) // Convert percent to int
            {
                // The integer Random.Range excludes its upper bound, so the damage is 1 to 100 and
                // is stored as a negative value.
                OvenBreakRisk = -1 * UnityEngine.Random.Range(1, 101);  // How broken the oven will be (1-100%)
            }
            else if (UnityEngine.Random.value < WEAR_AND_TEAR_CHANCE)
            {
                // The increment goes through the setter, so it stops at MAX_BREAK_RISK.
                OvenBreakRisk += 1; // Increment per baking
            }
        }
    }

    public void FixOven()
    {
        isKnownBroken = false;
        // Setting zero removes the risk key, which marks the oven as working again.
        OvenBreakRisk = 0;

        // The repair is written to storage at once.
        DataController.Save();

        Init();  // SetUI
    }

    public void OvenBrokePopup()
    {
        isKnownBroken = true;
        // Init runs after the flag is set so that the repair bubble appears straight away.
        Init();   // Update Oven UI

        // LATER only closes the popup; PAY TO FIX runs PayRepairCharge. The cost shown is computed
        // when the popup opens.
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new List<PopupButton>() {
                    new PopupButton (ButtonThemes.Normal, "LATER", null),
                    new PopupButton (ButtonThemes.Positive, "PAY TO FIX",  new System.Action(PayRepairCharge)) },
            new List<string>() {
            "Oven Broken!",
                "Oh no! This oven isn't working.\n\nCost to repair: " + CostToRepairOven.getMoneyString(true, 100) });
    }

    private void PayRepairCharge()
    {
        // The cost is taken before FixOven resets the risk to zero; in the other order the damage
        // part of the cost would be lost and only the base would be charged.
        PlayerDataController.SharedInstance.playerMoney.takeMoney(CostToRepairOven);

        SoundManager.SharedInstance.PlaySound(SoundKeys.sell);
        FixOven();

        Achievements.Instance.numberOfTimesOvenRepaired++;
        Achievements.Instance.SaveStats();
    }

    #endregion

    public void SpeedUpOven()
    {
        // Only a running bake with more than 4 seconds left is cut to 4. The new value is saved by
        // the next UpdateSecond.
        if (isAvailable == false && timeRemaining > 4)
        {
            print("Speeding up oven...");
            timeRemaining = 4;
        }
    }

    /// <summary>
    /// Button assignment on Oven
    /// </summary>
    public void SelectOven()
    {
        // Ready to Serve
        if (isDoneBaking == true)
        {
            ovenDoorAnimator.SetTrigger("Pressed");
            // The finished item is handed to fromOvenToBakery before ResetOven clears itemBaking.
            GameController.SharedInstance.fromOvenToBakery.Init(itemBaking);
            ResetOven();
        }
        else if (isAvailable == true)        // Start baking
        {
            if (IsOvenWorking)
                OpenCookbook();
            else
                OvenBrokePopup();
        }
        else if (GameController.SharedInstance.currentlyBaking.gameObject.activeSelf == false)   // Currently baking
        {
            // The currently-baking panel opens only when it is not already showing.
            GameController.SharedInstance.currentlyBaking.Init(this);
        }
    }

    private void OpenCookbook()
    {
        // The cookbook learns which oven to fill through this static field, so the field is set
        // before the cookbook is shown.
        POPUP_CookBook.selectedOven = this;
        GameController.SharedInstance.cookBook.gameObject.SetActive(true);
    }

    private void ResetOven()
    {
        // Reset Oven
        audioOvenLoop.Stop();
        itemBaking = null;
        timeRemaining = 0;

        // ClearOvenData deletes the persisted item and time and saves, so a reload cannot bring
        // back the emptied oven.
        ClearOvenData();
        Init();
    }

    public void StartBaking(BakedItem bakedItem)
    {
        StartCoroutine(DelayedStart(bakedItem));
    }

    private IEnumerator DelayedStart(BakedItem bakedItem)
    {
        // The one-second wait comes before the oven is filled.
        yield return new WaitForSeconds(1); // Need a delay so that the click doesn't carry onto the next state?

        // Availability is checked again after the wait, so a second start that arrives during the
        // delay is dropped with a warning.
        if (isAvailable == true)
        {
            itemBaking = bakedItem;
            timeRemaining = itemBaking.BakeTime;
            // Catch-up seconds owed from before this bake are discarded so they cannot shorten it.
            catchUpAmount = 0;

            // Breakage is rolled as the bake starts; a break shows up at the next SelectOven on an
            // empty oven, after this batch is collected.
            ProcessOvenBreakRisk();

            // Save
            SaveOvenData();
            // The new bake and any risk change are saved to storage at once.
            DataController.Save();

            Init();
        }
        else
        {
            Debug.LogWarning("Oven not available?");
        }
    }

    public void TrashBatch() // Called from Currently Baking
    {
        if (itemBaking != null)
        {
            // A finished batch is collected through SelectOven instead of being thrown away; an
            // unfinished one is discarded by ResetOven.
            if (isDoneBaking == true) // Done baking
            {
                SelectOven();
            }
            else // Definitely trashing
            {
                ResetOven();
            }
        }
    }

    //-- DATA ----------

    private void SaveOvenData()
    {
        // Nothing is written for an empty oven; only ClearOvenData removes the keys.
        if(itemBaking != null)
        {
            DataController.SetString("Oven" + ovenID + "Item", itemBaking.hashName);
            DataController.SetInt("Oven" + ovenID + "Time", timeRemaining);
        }
    }

    public void LoadOvenData()
    {
        if(DataController.HasKey("Oven" + ovenID + "Item"))
        {
            string bakedItemName = DataController.GetString("Oven" + ovenID + "Item");

            if(bakedItemName != "")
            {
                BakedItem bakedItemData = Catalog.Get<BakedItem>(bakedItemName);

                // The loaded item is accepted only if the catalog returns an item whose hashName
                // matches the saved name.
                if(bakedItemData != null && bakedItemData.hashName == bakedItemName)
                {
                    itemBaking = bakedItemData;
                    // If no time was saved, the full bake time is used.
                    timeRemaining = DataController.GetInt("Oven" + ovenID + "Time", itemBaking.BakeTime);

                    // Any seconds queued by CatchUp before the load are applied now that a
                    // countdown exists.
                    ProcessCatchUp();
                }
            }
        }

    }

    private void ClearOvenData()
    {
        DataController.RemoveString("Oven" + ovenID + "Item");
        DataController.RemoveInt("Oven" + ovenID + "Time");

        // The removal is saved to storage at once.
        DataController.Save();
    }
}
