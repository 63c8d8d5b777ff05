/*
 * A serializable pairing of a state name with the scene objects belonging to it.
 */
using UnityEngine;

namespace DRAVEDEX.Game
{
    [System.Serializable]
    public class StateObject
    {
        public string stateName;

        public GameObject[] objects;
    }
}
