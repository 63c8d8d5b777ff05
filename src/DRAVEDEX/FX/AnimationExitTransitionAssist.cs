/*
 * Each of the three public parameterless methods invokes its own inspector-assigned UnityEvent, so
 * anything that calls a method by name, such as a Unity animation event, can trigger listeners.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DRAVEDEX.FX
{
    public class AnimationExitTransitionAssist : MonoBehaviour
    {
        public UnityEvent triggerEvent;
        public UnityEvent triggerEventB;
        public UnityEvent triggerEventC;

        public void invokeEvent()
        {
            triggerEvent.Invoke();
        }

        public void invokeEventB()
        {
            triggerEventB.Invoke();
        }

        public void invokeEventC()
        {
            triggerEventC.Invoke();
        }
    }
}
