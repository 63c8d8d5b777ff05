/*
 * When this component is enabled, it switches the shared main state controller to a named state.
 * The switch happens either at once or after a delay run as a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace DRAVEDEX.Game
{
    public class MainStateTransition : MonoBehaviour
    {
        public float transitionDelay = 1f;
        public string transitionToState;

        private void OnEnable()
        {
            if (transitionToState == "")
            {
                Debug.LogWarning("Transition to State name is empty!");
                return;
            }

            // A zero or negative delay switches states immediately instead of starting the
            // coroutine.
            if (transitionDelay <= 0)
            {
                Debug.LogWarning("Transition Delay is zero. Do you really need a transition state?");
                MainStateController.SharedInstance.SetState(transitionToState);
                return;
            }

            StartCoroutine(DelayGo());
        }

        IEnumerator DelayGo()
        {
            // WaitForSeconds counts scaled time, so a time scale of zero holds the switch back
            // indefinitely.
            yield return new WaitForSeconds(transitionDelay);

            MainStateController.SharedInstance.SetState(transitionToState);
        }
    }
}
