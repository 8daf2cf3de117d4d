/*
 * Loads localization JSON for the device language and passes it to SetLanguage, caching each
 * language as a text file in a Localization folder under persistentDataPath. Init must run first
 * to set the paths. English is fetched and cached before the current language, so a fallback
 * exists. A failed download falls back to cached English, then to English bundled in Resources,
 * and throws when neither is found.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts.SyranexLocalization
{
    public class LocalizationController
    {
        private string _localizationPath;
        private string _filePath;
        private string _defaultEngLocalizationPath;
        private string _localizationText;

        /// <summary>
        /// This is a Resources path, relative and without an extension, as Resources.Load expects.
        /// </summary>
        private string _startEngLocalizationPath = "Localization/English";

        public void Init()
        {
            _localizationPath = Application.persistentDataPath + "/Localization";
            Debug.Log(_localizationPath);
            _defaultEngLocalizationPath = Application.persistentDataPath + "/Localization/" +
                                          "English.txt";

            GetLocalization();
        }

        private void OnFail()
        {

            if (File.Exists(_defaultEngLocalizationPath))
            {
                _localizationText = File.ReadAllText(_defaultEngLocalizationPath);
            }
            else
            {
                TextAsset t = Resources.Load<TextAsset>(_startEngLocalizationPath);
                if (t != null)
                {
                    _localizationText = t.text;
                }
                else
                {

                    throw new FileNotFoundException("Can't find default localization");
                }

            }

            SyranexLocalization.SetLanguage(_localizationText);
        }

        private void OnSuccess(string jsonData)
        {

            // The reply is stored first and then read back, so the text applied is the same text
            // the cache will hold on the next launch.
            File.WriteAllText(_filePath, jsonData, Encoding.UTF8);
            _localizationText = File.ReadAllText(_filePath);
            SyranexLocalization.SetLanguage(_localizationText);
        }

        private void GetLocalization()
        {

            if (!Directory.Exists(_localizationPath))
            {
                Directory.CreateDirectory(_localizationPath);
            }

            if (!File.Exists(_defaultEngLocalizationPath))
            {
                // On success English is saved and the device language is loaded next. On failure
                // OnFail applies a fallback, and the device language is not requested.
                SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.GetLocalization(SystemLanguage.English, (string s) =>
                {
                    File.WriteAllText(_defaultEngLocalizationPath, s, Encoding.UTF8);
                    GetCurrentLocalization();


                }, OnFail));
            }
            else
            {

                GetCurrentLocalization();
            }

        }

        private void GetCurrentLocalization()
        {
            // The file name is the SystemLanguage name, e.g. "French.txt". On an English device
            // this is the English file just cached, so it is read rather than downloaded.
            _filePath = _localizationPath + "/" + Application.systemLanguage + ".txt";
            if (!File.Exists(_filePath))
            {
                SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.GetLocalization(Application.systemLanguage, OnSuccess, OnFail));
            }
            else
            {

                _localizationText = File.ReadAllText(_filePath);
                SyranexLocalization.SetLanguage(_localizationText);
            }
        }
    }
}
