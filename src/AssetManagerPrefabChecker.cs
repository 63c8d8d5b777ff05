/*
 * Spawns the assigned asset manager prefab at Start when StaticInstance<AssetManager>.Instance is
 * still null.
 */
using UnityEngine;
using DRAVEDEX.AssetManagement;

public class AssetManagerPrefabChecker : MonoBehaviour {
    public GameObject assetManagerPrefab;
    void Start() {
        if (StaticInstance<AssetManager>.Instance == null) {
            Instantiate(assetManagerPrefab);
        }
    }
}
