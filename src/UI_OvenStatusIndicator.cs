/*
 * Every two seconds, counts the kitchen's ovens that are done baking and shows that count in a
 * badge, hiding the badge when the count is zero.
 */
using UnityEngine;
using TMPro;

public class UI_OvenStatusIndicator : MonoBehaviour
{
    public GameObject objNotify;
    public TextMeshProUGUI notifyText;

    private float timer;

    private void OnEnable()
    {
        // Starting at 1.5 instead of 0 makes the first check run about 0.5 seconds after enabling
        // instead of a full 2.
        timer = 1.5f;
        objNotify.SetActive(false);
    }

    private const float REFRESH_TIME = 2.0f;

	// Update is called once per frame
	void Update () {

        timer += Time.deltaTime;

        if (timer > REFRESH_TIME)
        {
            timer = 0;

            int counter = 0;
            for (int i=0; i < KitchenController.SharedInstance.ovens.Length; i++)
            {
                if(KitchenController.SharedInstance.ovens[i].isDoneBaking)
                {
                    counter++;
                }
            }

            if(counter > 0)
            {
                objNotify.SetActive(true);
                notifyText.text = counter.ToString();
            }
            else
            {
                objNotify.SetActive(false);
            }
        }
	}
}
