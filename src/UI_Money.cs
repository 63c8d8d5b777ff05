/*
 * Shows the player's money in a label and briefly shows the amount spent when a change is
 * negative. UpdateUI runs on enable, once shortly after Start, and on each OnMoneyChange event,
 * and every run also asks PlayerDataController to save. Update shows or hides the
 * research-complete panel based on BusinessController's newly discovered item, and counts down the
 * timer that clears the spent text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRAVEDEX.Game;
using TMPro;

public class UI_Money : MonoBehaviour
{
    public TextMeshProUGUI moneyText;
    public TextMeshProUGUI moneyTakenText;

    public GameObject objResearchComplete;
    public UnityEngine.UI.Image researchedIconPreview;

    /// <summary>
    /// Seconds until moneyTakenText is cleared. UpdateUI sets it to 2 on a negative change, and
    /// Update counts it down.
    /// </summary>
    private float timerDelay;

    // Use this for initialization
    void Awake()
    {
        objResearchComplete.SetActive(false);
        moneyTakenText.text = "";
    }
    void Start()
    {
        StartCoroutine(DelayedInit());
    }

    void OnEnable()
    {
        PlayerDataController.SharedInstance.playerMoney.OnMoneyChange += UpdateUI;
        UpdateUI();
    }

    void OnDisable()
    {
        // The controller may already be gone when this object is disabled, so it is checked before
        // unsubscribing.
        if (PlayerDataController.SharedInstance != null)
        {
            PlayerDataController.SharedInstance.playerMoney.OnMoneyChange -= UpdateUI;
        }
    }

    private void UpdateUI(int changeD = 0, int changeC = 0)
    {
        moneyText.text = PlayerDataController.SharedInstance.playerMoney.getMoneyString();

        // Either part being negative is enough. For example, changeD = -3 and changeC = 0 shows
        // "-" followed by the money string of Money(3, 0).
        if (changeD < 0 || changeC < 0)
        {
            Money moneyTaken = new Money(Mathf.Abs(changeD), Mathf.Abs(changeC));
            moneyTakenText.text = "-" + moneyTaken.getMoneyString();
            timerDelay = 2;
        }

        // The refreshes from OnEnable and DelayedInit also trigger a save, not only real money
        // changes.
        PlayerDataController.SharedInstance.TriggerSave();
    }

    private IEnumerator DelayedInit()
    {
        yield return new WaitForSeconds(0.01f); // hack, not sure why on start the values aren't being filled in
        UpdateUI();
    }
    // Update is called once per frame
    void Update()
    {
        // control visibility
        if(BusinessController.SharedInstance.newlyDiscoveredPopularItem != null)
        {
            // The sprite is set only when the panel opens, so if a different item arrives while
            // the panel is already shown, the old icon stays.
            if(!objResearchComplete.activeSelf)
            {
                objResearchComplete.SetActive(true);
                researchedIconPreview.sprite = BusinessController.SharedInstance.newlyDiscoveredPopularItem.icon;
            }
        }
        else
        {
            if(objResearchComplete.activeSelf)
            {
                objResearchComplete.SetActive(false);
            }
        }

        if(timerDelay > 0)
        {
            timerDelay -= Time.deltaTime;

            if(timerDelay <= 0)
            {
                timerDelay = 0;
                moneyTakenText.text = "";
            }
        }

    }
}
