/*
 * Turns its button off for delay seconds each time Trigger is called, then turns it back on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DRAVEDEX.UI
{
    /// <summary>
    /// Disables its button for a moment after a press, against double clicks.
    /// </summary>
    public class ButtonEnableDelay : MonoBehaviour
    {
        public float delay = 1f;

        private Button button;
        private Coroutine routine;

        void Awake()
        {
            button = GetComponent<Button>();
        }

        public void Trigger()
        {
            // Stopping the running wait makes repeated triggers restart the full delay, so an
            // earlier wait can't re-enable the button too soon.
            if (routine != null)
                StopCoroutine(routine);
            routine = StartCoroutine(DelayEnable());
        }

        IEnumerator DelayEnable()
        {
            button.interactable = false;
            yield return new WaitForSeconds(delay);
            button.interactable = true;
        }
    }
}
