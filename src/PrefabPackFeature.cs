/*
 * Fills one feature card from a PackFeature: the icon and title always, and the description only
 * when the card has a description text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PrefabPackFeature : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descText;

    public void Init(PremiumPackFeatures.PackFeature packFeature)
    {
        icon.sprite = packFeature.icon;
        titleText.text = packFeature.title;
        if (descText != null)
        {
            descText.text = packFeature.desc;
        }
    }
}
