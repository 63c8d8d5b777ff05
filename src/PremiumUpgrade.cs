/*
 * Shows one premium pack tile whose unlocked marker reflects DLC ownership and whose press runs
 * the callback given in Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class PremiumUpgrade : MonoBehaviour
{
    public GameObject objUnlocked;
    public Image image;

    [HideInInspector]
    public ContentPackController.DLC dlc;
    private System.Action callback;

    private void Awake()
    {
        objUnlocked.SetActive(false);
    }

    private void OnEnable()
    {
        if (dlc != ContentPackController.DLC.None)
        {
            // Re-checks ownership on each enable, skipped for None, so the marker follows
            // ownership changes between openings.
            objUnlocked.SetActive(ContentPackController.IsUnlockedDLC(dlc));
        }
    }

    public void Init(ContentPackController.DLC dlc, Sprite imageSprite, System.Action callback)
    {
        this.dlc = dlc;
        this.callback = callback;
        this.image.sprite = imageSprite;

        // Ownership is only checked while Steam is initialized.
        if (!SteamManager.Initialized) return;
        objUnlocked.SetActive(ContentPackController.IsUnlockedDLC(dlc));
    }

    // Called by Button
    public void ButtonPress()
    {
        if (callback != null)
        {
            callback();
        }
    }
}
