/*
 * Polls the upgrade manager about every five seconds and shows a badge with the number of
 * available upgrades, hiding it at zero. Enabling, and every player level change while enabled,
 * sets the timer to 4.95, so the next check comes about 0.05 seconds later instead of after a full
 * period.
 */
using UnityEngine;
using TMPro;

public class NotifyAvailableUpgrades : MonoBehaviour
{
    public TextMeshProUGUI notifyText;
    public GameObject objNotify;

    float timer;
    void Awake()
    {
        objNotify.SetActive(false);
    }

    void OnEnable()
    {
        timer = 4.95f;
        PlayerDataController.SharedInstance.playerLevel.OnLevelChange += SpeedUpTimer;    
    }

    void OnDisable()
    {
        if (PlayerDataController.SharedInstance != null)
        {
            PlayerDataController.SharedInstance.playerLevel.OnLevelChange -= SpeedUpTimer;
        }
    }

    void SpeedUpTimer()
    {
        timer = 4.95f;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(timer > 5f)
        {
            timer = 0f;
            // Without an upgrade manager, the timer still resets and the badge keeps its last
            // state.
            if(GameController.SharedInstance.upgradeManager != null)
            {
                int numberOfAvailableUpgrades = GameController.SharedInstance.upgradeManager.getNumberOfAvailableUpgrades();
                if (numberOfAvailableUpgrades > 0)
                {
                    objNotify.SetActive(true);
                    notifyText.text = numberOfAvailableUpgrades.ToString("N0");
                }
                else
                {
                    objNotify.SetActive(false);
                }
            }
        }
    }
}
