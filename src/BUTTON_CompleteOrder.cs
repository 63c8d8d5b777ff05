using System.Collections;
using UnityEngine;

/// <summary>
/// The receipt's complete order button.
/// </summary>
public class BUTTON_CompleteOrder : MonoBehaviour
{
    public float closeDelay = 0.25f;

    /// <summary>
    /// Hides the button shortly after the order closes.
    /// </summary>
    public void DelayClose()
    {
        StartCoroutine(DelayCloseRoutine());
    }

    IEnumerator DelayCloseRoutine()
    {
        yield return new WaitForSeconds(closeDelay);
        gameObject.SetActive(false);
    }
}
