/*
 * Shows a customer's thank-you or cancel line after an order, then closes itself after a countdown
 * whose length NewOrder derives from the queue size. While shown, it keeps the customer-orders
 * panel hidden, and OnDisable shows that panel again. A pending tip is paid once, about a second
 * before the countdown ends or when the popup is closed early.
 */
using UnityEngine;
using TMPro;

public class OrderCompletePopup : MonoBehaviour
{
    public TextMeshProUGUI customerName;
    public TextMeshProUGUI customerDialogue;
    public Upgrade upgradeTipJar;
    public Animator customerOrders;

    DRAVEDEX.Game.Money pendingTip;
    float timer;

    bool isClosing;
    bool givenTip;

    void OnDisable()
    {
        customerOrders.gameObject.SetActive(true);
        customerOrders.SetBool("Show", true);
    }

    public void NewOrder(Customer customer, DRAVEDEX.Game.Money tip, int numberItemsCollected)
    {
        isClosing = false;
        customerName.text = customer.customerName;
        pendingTip = tip;
        givenTip = false;

        // An order with no collected items takes its line from the cancel dialogue set.
        if(numberItemsCollected <= 0)
        {
            customerDialogue.text = DRAVEDEX.Game.NameGenerator.getRandomFromArray(BakeryController.SharedInstance.getCustomerDialogueCancelOptions());
        }
        else
        {
            customerDialogue.text = DRAVEDEX.Game.NameGenerator.getRandomFromArray(BakeryController.SharedInstance.getCustomerDialogueOptions());
        }

        gameObject.SetActive(true);

        float customersInQueue = BakeryController.SharedInstance.customersInQueue;
        // The queue range 0 to 5 and the seconds 3 to 0.5 are passed to Remap; the result is the
        // countdown that Update runs down.
        timer = ExtensionMethods.Remap(customersInQueue, 0f, 5f, 3f, 0.5f);
    }

    void Update()
    {
        if (gameObject.activeInHierarchy && customerOrders.gameObject.activeInHierarchy)
        {
            customerOrders.SetBool("Show", false);
            customerOrders.SetTrigger("Hide");
        }

        if (gameObject.activeInHierarchy && timer > 0f)
        {
            timer -= Time.deltaTime;    
            // If the countdown starts below one second, the tip is handled on the first frame.
            if(givenTip == false && timer < 1f)
            {
                GiveTip();
            }

            if(timer <= 0f)
            {
                timer = 0f;
                ButtonCancel();
            }
        }
    }

    void GiveTip()
    {
        if (upgradeTipJar.isUnlocked && pendingTip.getMoneyValue() > 0f)
        {
            PlayerDataController.SharedInstance.tipJar.addMoney(pendingTip);
            pendingTip = new DRAVEDEX.Game.Money(0,0);
        }
        // Marked as given even when nothing was added, so a locked jar or a zero tip is not
        // retried.
        givenTip = true;
    }

    public void ButtonCancel()
    {
        // Stops repeated closes from firing the exit trigger again.
        if(isClosing == false)
        {
            isClosing = true;
            timer = 0f;
            if(givenTip == false)
            {
                GiveTip();
            }

            GetComponent<Animator>().SetTrigger("Exit");
        }
    }
}
