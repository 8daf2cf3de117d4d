/*
 * Drives a persistent overlay panel. While FreemiumRoot is hidden, OnGUI draws a divider line and
 * a setup button, and either the button or an application-block event from the API opens the panel
 * with a fade-and-scale coroutine. The same coroutine closes the panel, choosing its direction
 * from whether FreemiumRoot is active, and switches the VR controller's event system along with
 * it. A trial-end block also starts the user panel and sends two analytics events.
 */
using Assets.SyranexAPI.Scripts.UI.Components;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class FNUIBase : MonoBehaviour
    {
        public GameObject SettingsPanel;
        public GameObject SyranexClubPanel;
        public GameObject UpwardFCTitle;
        public GameObject FreemiumRoot;
        private GameObject tempEventSystem;

        public int AnimationFrames;
        public Texture SetupTex;
        public Texture lineTex;
        private bool isOpened = false;
        public RawImage mainUIgo;
        public CanvasGroup alphaPanel;
        public static FNUIBase Instance;
        private VR_canvasUIcontroller vrUIController;
        public Text AppVersionText;

        void SetAppVersionText()
        {
            // With productName "Demo" and version "1.0" this shows "Demov1.0".
            AppVersionText.text = string.Format("{0}v{1}", Application.productName, Application.version);
        }

        /// <summary>
        /// The first instance becomes the singleton. A duplicate removes only its own component
        /// and does not run Init, so it never subscribes.
        /// </summary>
        void Awake()
        {
            Debug.Log("FreemiumUIController Awake");
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject.GetComponent(Instance.GetType()));
            }

            DontDestroyOnLoad(gameObject);

            if (Instance == this)
            {
                Init();
            }


        }

        public void Init()
        {
            DontDestroyOnLoad(gameObject);
            SyranexAPI.Instance.BlockApplication += OnApplicationBlock;
            CheckEventSystem();
            SetAppVersionText();
        }

        public void CheckEventSystem()
        {
            // The controller is found and initialised once; while none is in the scene, each call
            // searches again.
            if (vrUIController == null)
            {
                vrUIController = FindObjectOfType<VR_canvasUIcontroller>();
                if (vrUIController != null)
                {
                    vrUIController.Init();
                }
            }
        }

        /// <summary>
        /// Returns "True" only when the key was absent and stores "False" for every later call. The
        /// value lives in PlayerPrefs, so it survives restarts.
        /// </summary>
        private string IsFirstTrialEndEvent()
        {
            string prefKey = "Events_TrialEnd";
            if(PlayerPrefs.HasKey(prefKey))
                PlayerPrefs.SetString(prefKey, false.ToString());
            else
                PlayerPrefs.SetString(prefKey, true.ToString());

            return PlayerPrefs.GetString(prefKey);
        }

        public void OnApplicationBlock(object source, SyranexAPI.AppBlockEventArgs e)
        {

            // Only TrialEnd does extra work; every block type, listed or not, goes on to the panel
            // check below.
            switch (e.AppBlockType)
            {
                case SyranexAPI.AppBlockEventArgs.BlockEventType.TrialEnd:

                    FNUIUserPanel.Instance.StartPanel();

                    string[] trialParams = new string[10];
                    trialParams[0] = "Trial";
                    trialParams[1] = "End";
                    // Two events are sent: a TrialEnd event, then a Common event whose slot 2
                    // flags whether this is the first trial end.
                    SyranexAPIEvents.Instance.SendCustomEvent(
                        SyranexAPIEvents.EventType.TrialEnd,
                        trialParams,
                        string.Empty);
                    trialParams = new string[10];
                    trialParams[0] = "Trial";
                    trialParams[1] = "End";
                    trialParams[2] = IsFirstTrialEndEvent();
                    SyranexAPIEvents.Instance.SendCustomEvent(
                        SyranexAPIEvents.EventType.Common,
                        trialParams,
                        string.Empty);
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.NetworkUnavailable:
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.WaitingUserConfirm:
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.HTTPRequestFail:
                    break;
            }
            
            // UIPanelAction toggles, so this check lets a block only open the panel, never close
            // it.
            if (!FreemiumRoot.gameObject.activeSelf)
            {
                UIPanelAction();
            }

        }

        public void OnCloseUpwardButtonclick()
        {
            CloseUIPanel();
        }

        public void OnSyranexClubToggleClick()
        {
            SyranexClubPanel.SetActive(true);
            SettingsPanel.SetActive(false);
        }

        public void OnSettinsToggleClick()
        {
            SettingsPanel.SetActive(true);
            SyranexClubPanel.SetActive(false);
        }



        void UIPanelAction()
        {
            StartCoroutine(_UIPanelAction());
        }

        IEnumerator _UIPanelAction()
        {
            CheckEventSystem();
            Debug.Log("_UIPanelAction");
            // Opening activates FreemiumRoot before animating. Closing runs the same frames
            // backwards and deactivates it only at the end.
            if (!FreemiumRoot.gameObject.activeSelf)
            {
                FreemiumRoot.gameObject.SetActive(true);
                if (vrUIController)
                {
                    vrUIController.SetEventSystemState(true);
                }                
                for (var i = 0; i < AnimationFrames; i++)
                {

                    // Traced with AnimationFrames 21, the backdrop goes from clear to 75% black
                    // over frames 0 to 20. The panel's alpha and scale use (i - 10) / 10, so the
                    // panel holds at scale 1.3 for the first ten frames, reaches alpha 0.5 and
                    // scale 1.15 at frame 15, and ends at scale 1.
                    mainUIgo.color = Color.Lerp(Color.clear, new Color(0, 0, 0, 0.75F), i / (AnimationFrames - 1.0F));
                    alphaPanel.alpha = (i - 10) / (AnimationFrames - 1.0F - 10.0F);
                    alphaPanel.transform.localScale = Vector3.Lerp(Vector3.one * 1.3F, Vector3.one, (i - 10) / (AnimationFrames - 1.0F - 10.0F));
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                for (var i = AnimationFrames - 1; i >= 0; i--)
                {

                    mainUIgo.color = Color.Lerp(Color.clear, new Color(0, 0, 0, 0.75F), i / (AnimationFrames - 1.0F));
                    alphaPanel.alpha = (i - 10) / (AnimationFrames - 1.0F - 10.0F);
                    alphaPanel.transform.localScale = Vector3.Lerp(Vector3.one * 1.3F, Vector3.one, (i - 10) / (AnimationFrames - 1.0F - 10.0F));
                    yield return new WaitForEndOfFrame();
                }
                FreemiumRoot.gameObject.SetActive(false);
                if (vrUIController)
                {
                    vrUIController.SetEventSystemState(false);
                }
            }
        }

        public void CloseUIPanel()
        {
            UIPanelAction();
        }

        void OnGUI()
        {
            // While the panel is open nothing is drawn here; the panel is closed through
            // OnCloseUpwardButtonclick.
            if (FreemiumRoot.activeSelf)
            {
                return;
            }

            // Sizes scale with screen width. At 1920x1080 the 2-pixel line starts 19.2 pixels down
            // and is 1080 - 192 = 888 tall, which leaves room for the 153.6-pixel square button
            // centred at the bottom.
            GUI.DrawTexture(new Rect(Screen.width / 2F - 1, 0.01F * Screen.width, 2, Screen.height - 0.01F * Screen.width - 0.09F * Screen.width), lineTex);

            // GetStyle returns the skin's own label style, so this centring also applies to other
            // labels drawn with the same skin.
            GUIStyle centered = GUI.skin.GetStyle("label");
            centered.alignment = TextAnchor.MiddleCenter;

            if (GUI.Button(new Rect(Screen.width / 2F - 0.04F * Screen.width, Screen.height - 0.08F * Screen.width, 0.08F * Screen.width, 0.08F * Screen.width), SetupTex, centered))
            {
                isOpened = true;
                UIPanelAction();
                FNUIUserPanel.Instance.StartPanel();
            }
        }
    }
}
