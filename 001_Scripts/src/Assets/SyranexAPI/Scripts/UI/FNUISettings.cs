/*
 * Cycles through a set of display modes, each pairing a button with a lens distance; only the
 * button of the mode matching the controller's current distance is shown. NextDisplayMode advances
 * with wraparound, writes the distance to the controller and to PlayerPrefs under
 * "FIB_lensDistance", and then refreshes.
 */
using System;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts.UI
{

    public class FNUISettings : MonoBehaviour
    {
        [Serializable]
        public struct ToggleDisplayMode
        {
            public string name;
            public GameObject button;
            public float distanceBetweenLens;
        }

        public ToggleDisplayMode[] displayModes;

        public int currentDisplayMode = 0;

        void OnEnable()
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            for (var i = 0; i < displayModes.Length; i++)
            {
                // Distances are compared by their integer part, so 63.2 and 63.9 match. With no
                // match, currentDisplayMode keeps its old value.
                if ((int)SyranexController.distanceBetweenLens == (int)displayModes[i].distanceBetweenLens)
                {
                    displayModes[i].button.SetActive(true);
                    currentDisplayMode = i;
                }
                else
                {
                    displayModes[i].button.SetActive(false);
                }
            }
        }

        public void NextDisplayMode()
        {
            currentDisplayMode++;
            if (currentDisplayMode >= displayModes.Length)
            {
                currentDisplayMode = 0;
            }
            PlayerPrefs.SetFloat("FIB_lensDistance", SyranexController.distanceBetweenLens = displayModes[currentDisplayMode].distanceBetweenLens);
            UpdateUI();
        }
    }

}
