/*
 * Fires a named Animator trigger at random intervals. Awake caches the Animator and picks a first
 * delay, and Update counts that delay down every frame. Each time it fires, Trigger picks a fresh
 * delay between minTime and maxTime.
 */
using UnityEngine;

namespace DRAVEDEX.FX
{
    public class AnimationRandomTrigger : MonoBehaviour
    {
        public string trigger = "trigger";
        public float minTime = 1f;
        public float maxTime = 10f;
        public float initialOnEnableDelay = 0f;
        
        private float delay = 1f;

        private Animator animator;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            if(animator == null) Debug.LogError("Animator null");

            ResetDelay();

        }
        
        private void OnEnable()
        {
            if (initialOnEnableDelay > 0)
            {
                // Replaces the delay picked in Awake, so the first firing after enabling falls
                // between 0 and initialOnEnableDelay. When the value is zero or less, the existing
                // countdown carries over.
                delay = Random.Range(0, initialOnEnableDelay);
            }
        }

        void ResetDelay()
        {
            // This is the float overload, so minTime 1 and maxTime 10 can give a value such as
            // 4.37.
            delay = Random.Range(minTime, maxTime);
        }

        void Trigger()
        {
            animator.SetTrigger(trigger);
            ResetDelay();
        }

        // Update is called once per frame
        private void Update()
        {
            delay -= Time.deltaTime;

            // It fires at most once per frame. However far below zero the delay has dropped, the
            // new random delay replaces it rather than adding to it.
            if (delay <= 0)
            {
                Trigger();
            }
        }
    }

}
