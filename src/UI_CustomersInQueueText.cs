/*
 * Shows the queued-customer count in a badge, refreshed about once a second and hidden at zero or
 * less. With minusOne set, a queue of 1 hides the badge and a queue of 3 shows 2.
 */
using TMPro;
using UnityEngine;

public class UI_CustomersInQueueText : MonoBehaviour {
    public bool minusOne = false;
    public GameObject objNotify;
    public TextMeshProUGUI notifyText;
    private float timer;

    private void OnEnable() {
        // Starting just under 1 makes the first refresh come about 0.05 s after enabling instead
        // of a full second later.
        timer = .95f;
        objNotify.SetActive(false);
    }

    private void Update() {
        timer = timer + Time.deltaTime;
        if (timer > 1f) {
            timer = 0f;

            int number = BakeryController.SharedInstance.customersInQueue;
            if (minusOne) {
                number--;
            }

            if (number > 0) {
                objNotify.SetActive(true);
                notifyText.text = number.ToString();
            } else {
                objNotify.SetActive(false);
            }
        }
    }
}
