using System.Collections.Generic;
using UnityEngine;

namespace DRAVEDEX.Game
{
    /// <summary>
    /// Shows one main state at a time: the objects listed for the current state are active, those
    /// of every other state are hidden.
    /// </summary>
    public class MainStateController : MonoBehaviour
    {
        public static MainStateController SharedInstance;

        public List<StateObject> states;
        public MainStateKeys startState = MainStateKeys.outside;

        private string currentState;

        public delegate void OnStateChangeEvent();
        public event OnStateChangeEvent OnStateChange;

        void Awake()
        {
            SharedInstance = this;
        }

        void Start()
        {
            SetState(startState);
        }

        public void SetState(MainStateKeys state)
        {
            SetState(state.ToString());
        }

        /// <summary>
        /// Hides the other states' objects before showing this one's, so an object listed in both
        /// stays shown.
        /// </summary>
        public void SetState(string stateName)
        {
            currentState = stateName;
            foreach (StateObject state in states)
                if (state.stateName != stateName)
                    foreach (GameObject obj in state.objects)
                        obj.SetActive(false);
            foreach (StateObject state in states)
                if (state.stateName == stateName)
                    foreach (GameObject obj in state.objects)
                        obj.SetActive(true);

            Debug.Log("Main state: " + stateName);
            if (OnStateChange != null)
                OnStateChange();
        }

        public bool isState(MainStateKeys state)
        {
            return currentState == state.ToString();
        }
    }
}
