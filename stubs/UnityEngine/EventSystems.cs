// Stands in for UnityEngine.EventSystems: UIBehaviour (the base of the UI components), the
// EventSystem with its current selection (set by the host), and
// the PointerEventData a click carries.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;

        /// <summary>The scene's event system: the last one enabled, or one kept by the engine when
        /// the scene has none (so the host can always set the selection).</summary>
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null) currentSystem = new EventSystem();
                return currentSystem;
            }
            set => currentSystem = value;
        }

        /// <summary>The selected object; the host sets it (Unity's is read-only) to the object it presses.</summary>
        public GameObject currentSelectedGameObject { get; set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() => currentSystem = this;

        void OnDisable()
        {
            if (currentSystem == this) currentSystem = null;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}
