/*
 * Talks to the SDK's server and keeps the account state the server reports. Start sets up
 * localization, then hands an HttpRequestChain two steps: the status request, then the billing
 * product. Each step passes its parsed JSON to a handler, and OnStartupFail raises
 * BlockApplication with HTTPRequestFail. OnStartupDone is passed to StartChain and raises TrialEnd
 * when the status said the trial ended. Get is the shared request path: it resolves a path against
 * ApiUrl, waits for the request as a coroutine and accepts only replies whose JSON "status" is
 * "success". The static Instance is set in Awake, and the billing and events components call Get
 * and Device through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using BestHTTP;
using LitJson;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    /// <summary>
    /// The SDK's link to its server. At start it loads the localization and, through an
    /// HttpRequestChain, the account status and the full game's product; it blocks the application
    /// when the trial has ended or a start-up request fails.
    /// </summary>
    public class SyranexAPI : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; SyranexAPIBilling and SyranexAPIEvents send their requests
        /// through it.
        /// </summary>
        public static SyranexAPI Instance;

        /// <summary>The server's address, ending in a slash.</summary>
        public string ApiUrl;

        public string UserName = string.Empty;
        public int DiscountPercent;
        public bool IsPurchased;
        public bool PremiumCodeActive;
        /// <summary>
        /// Set only by OnStatus and read only by OnStartupDone, so it stays false if the status
        /// request fails.
        /// </summary>
        private bool trialEnded;
        /// <summary>
        /// Product ids from the status reply's inApps array.
        /// </summary>
        private readonly List<string> boughtInApps = new List<string>();

        public event EventHandler<AppBlockEventArgs> BlockApplication;

        public class AppBlockEventArgs : EventArgs
        {
            public enum BlockEventType
            {
                TrialEnd,
                NetworkUnavailable,
                WaitingUserConfirm,
                HTTPRequestFail
            }

            public BlockEventType AppBlockType { get; set; }
        }

        /// <summary>The device id, escaped for a query.</summary>
        public static string Device
        {
            // Escaping lets the identifier go straight into a query string, as in
            // status?device=...
            get { return Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier); }
        }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                // A second SyranexAPI removes the component of the instance's type from its own
                // object, which leaves the first instance in place.
                Destroy(gameObject.GetComponent(Instance.GetType()));
            }
            // The object survives scene loads, so Instance still points to a live component after
            // the loader scene is replaced.
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            new LocalizationController().Init();
            HttpRequestChain chain = gameObject.AddComponent<HttpRequestChain>();
            chain.Source = this;
            // Status is listed before the product.
            chain.RequestChain = new List<ChainItem>
            {
                new ChainItem { func = GetStatus, onSuccess = OnStatus, onFail = OnStartupFail },
                new ChainItem { func = SyranexAPIBilling.Instance.GetProduct, onSuccess = SyranexAPIBilling.Instance.OnProduct, onFail = OnStartupFail }
            };
            StartCoroutine(chain.StartChain(OnStartupDone, null));
        }

        public bool GetInAppProductStatus(string productId)
        {
            return boughtInApps.Contains(productId);
        }

        public IEnumerator GetStatus(Action<JsonData> onSuccess, Action<string> onFail)
        {
            return Get("status?device=" + Device, onSuccess, onFail);
        }

        public void OnStatus(JsonData reply)
        {
            // Each cast needs the matching JSON type, for example discountPercent as an integer. A
            // missing key or a wrong type throws out of this handler, and the fields after it keep
            // their old values.
            JsonData data = reply["data"];
            UserName = data["userName"].ToString();
            DiscountPercent = (int)data["discountPercent"];
            IsPurchased = (bool)data["purchased"];
            PremiumCodeActive = (bool)data["premiumCode"];
            trialEnded = (bool)data["trialEnded"];
            // Clearing first lets a later status call, such as the one after a purchase, replace
            // the list instead of adding duplicates.
            boughtInApps.Clear();
            for (int i = 0; i < data["inApps"].Count; i++)
            {
                boughtInApps.Add(data["inApps"][i].ToString());
            }
        }

        private void OnStartupFail(string message)
        {
            Debug.Log("Start-up request failed: " + message);
            OnBlockApplication(AppBlockEventArgs.BlockEventType.HTTPRequestFail);
        }

        private void OnStartupDone()
        {
            if (trialEnded)
            {
                OnBlockApplication(AppBlockEventArgs.BlockEventType.TrialEnd);
            }
        }

        private void OnBlockApplication(AppBlockEventArgs.BlockEventType type)
        {
            // With no subscriber, the block is dropped without notice.
            if (BlockApplication != null)
            {
                BlockApplication(this, new AppBlockEventArgs { AppBlockType = type });
            }
        }

        public IEnumerator GetLocalization(SystemLanguage language, Action<string> onSuccess, Action onFail)
        {
            // The enum's name forms the path, for example localization/English. Unlike Get,
            // onSuccess receives the raw response text, but only after IsSuccess has found
            // "success" in it.
            HTTPRequest request = Send(new Uri(new Uri(ApiUrl), "localization/" + language));
            yield return StartCoroutine(request);
            JsonData reply;
            if (IsSuccess(request, out reply))
            {
                onSuccess(request.Response.DataAsText);
            }
            else
            {
                onFail();
            }
        }

        public IEnumerator GetBannerRequest(int bPlaceID, Action<JsonData> onSuccess, Action<string> onFail)
        {
            return Get("banner/" + bPlaceID, onSuccess, onFail);
        }

        /// <summary>Downloads the banner's content; a relative ContentURI is taken from the server.</summary>
        public IEnumerator BannerContentRequest(SyranexAdsManager.Banner banner, Action<HTTPRequest> onSuccess, Action<string> onFail)
        {
            // An absolute ContentURI replaces ApiUrl entirely. There is no JSON check here because
            // the body is the banner's content, so any successful HTTP status counts.
            HTTPRequest request = Send(new Uri(new Uri(ApiUrl), banner.ContentURI));
            yield return StartCoroutine(request);
            if (request.Response != null && request.Response.IsSuccess)
            {
                onSuccess(request);
            }
            else
            {
                onFail(Describe(request));
            }
        }

        /// <summary>GETs a path of the API; a reply whose "status" is "success" goes to onSuccess.</summary>
        public IEnumerator Get(string path, Action<JsonData> onSuccess, Action<string> onFail)
        {
            // ApiUrl needs its trailing slash. With a base ending in /api/ and the path status,
            // the result ends in /api/status. Without the slash, the api segment is dropped and
            // the result ends in /status.
            HTTPRequest request = Send(new Uri(new Uri(ApiUrl), path));
            // Yielding the request as a coroutine waits until BestHTTP has finished it.
            yield return StartCoroutine(request);
            JsonData reply;
            if (IsSuccess(request, out reply))
            {
                onSuccess(reply);
            }
            else
            {
                onFail(Describe(request));
            }
        }

        private static HTTPRequest Send(Uri uri)
        {
            HTTPRequest request = new HTTPRequest(uri);
            // Send queues the request and returns at once; callers wait by yielding the request.
            request.Send();
            return request;
        }

        private static bool IsSuccess(HTTPRequest request, out JsonData reply)
        {
            reply = null;
            // A null Response, text that is not JSON, or JSON without "status" all end in the
            // catch and give false instead of reaching the caller.
            try
            {
                reply = JsonMapper.ToObject(request.Response.DataAsText);
                return request.Response.IsSuccess && reply["status"].ToString() == "success";
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Describe(HTTPRequest request)
        {
            // The text is the request's URI plus either the HTTP status code or ": no answer" when
            // no response came.
            return request.Uri + (request.Response == null ? ": no answer" : ": HTTP " + request.Response.StatusCode);
        }
    }
}
