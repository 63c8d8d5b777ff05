/*
 * Shows the player's tip jar as a sprite chosen from the jar total, with a brief "+amount" popup
 * when money arrives, and handles a two-tap collect. The first tap reveals the total and the
 * collect sign for two seconds. A tap while text is showing pays the player, and Update clears and
 * saves the jar one second later. Whether the text is empty doubles as the state of whether a
 * prompt is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Game;
using DRAVEDEX.Audio;

public class TipJar : MonoBehaviour
{
    //Thresholds are how much money goes into the tip jar for total jar money per threshold
    public const float TIP_THRESHOLD_1 = 5f;
    public const float TIP_THRESHOLD_2 = 10f;
    public const float TIP_THRESHOLD_3 = 15f;
    public const float TIP_THRESHOLD_4 = 20f;
    public const float TIP_THRESHOLD_5 = 30f;
    public const float TIP_THRESHOLD_6 = 40f;
    public TextMeshProUGUI tipMoneyText;
    public GameObject objCollectSign;
    public Image moneyImage;
    public Sprite money1;
    public Sprite money2;
    public Sprite money3;
    public Sprite money4;
    public Sprite money5;
    public Sprite money6;
    public Sprite money7;
    public AudioSource audioCoinsInJar;
    /// <summary>
    /// True during the one-second wait between paying out and clearing the jar; it blocks further
    /// collects and new popup hide timers.
    /// </summary>
    private bool isCollecting = false;
    private float timer = 0f;
    /// <summary>
    /// Handle for the running hide delay, so a new popup can cancel the old one and restart the
    /// two-second window.
    /// </summary>
    private Coroutine hideChangeRoutine;

    public void FinishedLoadingData()
    {
        UpdateUI(0, 0);
    }

    private void OnEnable()
    {
        tipMoneyText.text = "";
        objCollectSign.SetActive(false);
        // Both subscriptions refresh the display; the explicit 0,0 calls mean there is no change
        // to pop up.
        PlayerDataController.SharedInstance.tipJar.OnMoneyChange += UpdateUI;
        PlayerDataController.SharedInstance.OnFinishedLoadingData += FinishedLoadingData;
        UpdateUI(0, 0);
    }

    private void OnDisable()
    {
        // Skips unsubscribing when no shared instance exists.
        if (PlayerDataController.SharedInstance != null)
        {
            PlayerDataController.SharedInstance.tipJar.OnMoneyChange -= UpdateUI;
            PlayerDataController.SharedInstance.OnFinishedLoadingData -= FinishedLoadingData;
        }
    }

    private void UpdateUI(int changeD, int changeC)
    {
        float changeF = PlayerDataController.SharedInstance.tipJar.getMoneyValue();
        if(changeF <= 0)
        {
            tipMoneyText.text = "";
            moneyImage.gameObject.SetActive(false);
            return;
        }
        else
        {
            moneyImage.gameObject.SetActive(true);
        }
        // Takes the highest threshold the total reaches. For example, 12 is below 15 but at least
        // 10, so it shows money3; any total above zero but under 5 shows money1.
        if (changeF >= TIP_THRESHOLD_6)
        {
            moneyImage.sprite = money7;
        }
        else if (changeF >= TIP_THRESHOLD_5)
        {
            moneyImage.sprite = money6;
        }
        else if (changeF >= TIP_THRESHOLD_4)
        {
            moneyImage.sprite = money5;
        }
        else if (changeF >= TIP_THRESHOLD_3)
        {
            moneyImage.sprite = money4;
        }
        else if (changeF >= TIP_THRESHOLD_2)
        {
            moneyImage.sprite = money3;
        }
        else if (changeF >= TIP_THRESHOLD_1)
        {
            moneyImage.sprite = money2;
        }
        else
        {
            moneyImage.sprite = money1;
        }

        // The change amount, not the total, drives the popup; a zero change, as from the refresh
        // calls, leaves the text empty and plays no sound.
        Money change = new Money(changeD, changeC);
        if (change.getMoneyValue() <= 0)
        {
            tipMoneyText.text = "";
            return;
        }
        tipMoneyText.text = "+" + change.getMoneyString(true, 75);
        SoundManager.SharedInstance.PlaySound(SoundKeys.money);
        // No hide timer is started while a collect is pending.
        if (!isCollecting)
        {
            StopPendingDelays();
            hideChangeRoutine = StartCoroutine(DelayHideChange());
        }
    }

    IEnumerator DelayHideChange()
    {
        yield return new WaitForSeconds(2f);
        tipMoneyText.text = "";
        objCollectSign.SetActive(false);
    }

    private void Update()
    {
        if (isCollecting)
        {
            // Accumulates frame time; once it reaches one second, the jar is emptied and saved,
            // and the timer resets for the next collect.
            timer += Time.deltaTime;
            if (timer >= 1f)
            {
                timer = 0;
                isCollecting = false;
                PlayerDataController.SharedInstance.tipJar.Clear();
                PlayerDataController.SharedInstance.TriggerSave();
            }
        }
    }

    private void StopPendingDelays() {
        if (hideChangeRoutine != null)
        {
            StopCoroutine(hideChangeRoutine);
            hideChangeRoutine = null;
        }
    }

    public void CollectTips()
    {
        if (isCollecting)
            return;

        // Empty text means no prompt is showing, so this tap only reveals the jar total, plus the
        // sign and sound when there is money, and hides them after two seconds.
        if (tipMoneyText.text == "")
        {
            if(PlayerDataController.SharedInstance.tipJar.getMoneyValue() > 0)
            {
                objCollectSign.SetActive(true);
                audioCoinsInJar.Play();
            }
            tipMoneyText.text = PlayerDataController.SharedInstance.tipJar.getMoneyString(true, 75);
            StopPendingDelays();
            hideChangeRoutine = StartCoroutine(DelayHideChange());
        }
        else if (PlayerDataController.SharedInstance.tipJar.getMoneyValue() > 0)
        {
            StopPendingDelays();

            audioCoinsInJar.Play();
            // Arms the delay that Update uses to clear the jar; the jar itself is not cleared
            // here.
            timer = 0;
            isCollecting = true;

            //Give money to player
            PlayerDataController.SharedInstance.GiveMoney(PlayerDataController.SharedInstance.tipJar, true, 1);

            tipMoneyText.text = "";
            objCollectSign.SetActive(false);
        }
        else
        {
            Debug.LogWarning("No money in tip jar to collect!");
        }
    }
}
