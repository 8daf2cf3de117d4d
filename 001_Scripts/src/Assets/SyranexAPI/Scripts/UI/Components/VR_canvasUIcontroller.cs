using UnityEngine;

namespace Assets.SyranexAPI.Scripts.UI.Components
{
    /// <summary>
    /// Keeps the menu's event system off while the menu is closed.
    /// </summary>
    public class VR_canvasUIcontroller : MonoBehaviour
    {
        public GameObject EventSystem;

        public void Init()
        {
            SetEventSystemState(false);
        }

        public void SetEventSystemState(bool state)
        {
            EventSystem.SetActive(state);
        }
    }
}
