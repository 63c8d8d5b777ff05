/*
 * Shows a badge with the number of free popular-item slots and hides it when there are none. The
 * count is read three seconds after Start and again each time the business controller raises
 * OnPopularItemChange, which is subscribed only while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NotifyAvailablePopularItemResearch : MonoBehaviour
{
    public GameObject objNotify;
    public TextMeshProUGUI notifyText;

    void Awake()
    {
        // The badge stays hidden until the first count arrives.
        objNotify.SetActive(false);
    }

    void Start()
    {
        StartCoroutine(DelayInit());
    }

    IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(3f);
        UpdateUI();
    }

    void OnEnable()
    {
        BusinessController.SharedInstance.OnPopularItemChange += UpdateUI;
    }

    void OnDisable()
    {
        // Unsubscribes only if the controller instance still exists.
        if(BusinessController.SharedInstance != null)
        {
            BusinessController.SharedInstance.OnPopularItemChange -= UpdateUI;
        }
    }

    void UpdateUI()
    {
        int numberOfFreeItemSlots = BusinessController.SharedInstance.NumberOfAvailablePopularItemSpaces;
        if (numberOfFreeItemSlots > 0)
        {
            objNotify.SetActive(true);
            notifyText.text = numberOfFreeItemSlots.ToString("N0");
        }
        else
        {
            objNotify.SetActive(false);
        }
    }
}
