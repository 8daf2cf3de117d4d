using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    /// <summary>
    /// The VR view's settings.
    /// </summary>
    public static class SyranexController
    {
        public const float DefaultDistanceBetweenLens = 64f;

        /// <summary>The saved "FIB_lensDistance", else the default.</summary>
        public static float distanceBetweenLens
        {
            get { return PlayerPrefs.HasKey("FIB_lensDistance") ? PlayerPrefs.GetFloat("FIB_lensDistance") : DefaultDistanceBetweenLens; }
            set { PlayerPrefs.SetFloat("FIB_lensDistance", value); }
        }
    }
}
