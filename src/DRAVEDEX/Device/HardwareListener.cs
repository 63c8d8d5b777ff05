using UnityEngine;

namespace DRAVEDEX.Device
{
    /// <summary>
    /// Turns the device's hardware keys into events; the back key is Escape on desktop.
    /// </summary>
    public class HardwareListener : MonoBehaviour
    {
        public static HardwareListener SharedInstance;

        public delegate void OnBackPressedEvent();
        public event OnBackPressedEvent OnBackPressed;

        void Awake()
        {
            SharedInstance = this;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && OnBackPressed != null)
            {
                OnBackPressed();
            }
        }
    }
}
