/*
 * A Unity component whose Awake and Start callbacks have empty bodies.
 */
using UnityEngine;

public class AppTrackingTransparencyExample : MonoBehaviour {
    void Awake() {
    }

    void Start() {
    }
}
