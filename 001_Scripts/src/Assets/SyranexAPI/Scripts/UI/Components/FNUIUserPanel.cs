using UnityEngine;

namespace Assets.SyranexAPI.Scripts.UI.Components
{
    /// <summary>
    /// The menu's user page with the account and price labels.
    /// </summary>
    public class FNUIUserPanel : MonoBehaviour
    {
        public static FNUIUserPanel Instance;
        public GameObject UserPage;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>Shows the user page afresh, so that its labels read the current values.</summary>
        public void StartPanel()
        {
            UserPage.SetActive(false);
            UserPage.SetActive(true);
        }
    }
}
