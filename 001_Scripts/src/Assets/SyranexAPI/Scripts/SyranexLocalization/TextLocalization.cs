/*
 * Keeps a Text showing the localized string for Key, refreshing on enable, on Start and on each
 * LocalizationChanged event. The handler is added in Awake and removed in OnDestroy, so it also
 * runs while the object is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.SyranexLocalization
{
    [RequireComponent(typeof(Text))]
    public class TextLocalization : MonoBehaviour
    {
        public string Key;

        private Text label;


        private void Awake()
        {
            SyranexLocalization.LocalizationChanged += OnLocalize;
            label = gameObject.GetComponent<Text>();
        }

        /// Localizes the GUI text with the specified value.
        public string value
        {
            set
            {
                // Null or empty results are ignored, so the label keeps its current text.
                if (!String.IsNullOrEmpty(value))
                {
                    if (label == null)
                    {
                        label = gameObject.GetComponent<Text>();
                    }

                    label.text = value;
                }
            }
        }

        private void OnDestroy()
        {
            SyranexLocalization.LocalizationChanged -= OnLocalize;
        }

        void OnEnable()
        {
            OnLocalize();
        }

        // Use this for initialization
        void Start()
        {
            OnLocalize();
        }

        /// Localize the widget on start.
        public void OnLocalize()
        {
            // With no Key set, the label's current text becomes the key: a label reading "Play"
            // records Key = "Play" in OnEnable, and Start then looks it up. A missing key is
            // returned as itself, which leaves the text unchanged.
            if (String.IsNullOrEmpty(Key))
            {
                Key = label.text;
            }
            else
            {
                value = SyranexLocalization.Get(Key); 
            }
        }

        public void SetKey(String newkey)
        {
            Key = newkey;
            OnLocalize();
        }
    }
}
