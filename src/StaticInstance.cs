/*
 * Layered MonoBehaviour singleton bases. StaticInstance records the most recently awakened
 * component as Instance and clears it on quit. Singleton destroys any later duplicate before it
 * registers, and PersistentSingleton also keeps the survivor across scene loads. Subclasses that
 * override Awake must call base.Awake to register.
 */
using UnityEngine;

public abstract class StaticInstance<T> : MonoBehaviour where T : MonoBehaviour {
    public static T Instance { get; private set; }

    protected virtual void Awake() {
        Instance = this as T;
    }

    protected virtual void OnApplicationQuit() {
        Instance = null;
        Destroy(gameObject);
    }
}

public abstract class Singleton<T> : StaticInstance<T> where T : MonoBehaviour {
    protected override void Awake() {
        // An existing instance means this object is a duplicate, so it is destroyed and does not
        // register.
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        base.Awake();
    }
}

public abstract class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour {
    protected override void Awake() {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }
}
