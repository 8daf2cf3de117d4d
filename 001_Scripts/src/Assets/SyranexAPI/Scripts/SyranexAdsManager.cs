/*
 * Fetches one cross-promotion banner at a time and reports each step as a custom analytics event.
 * RequestBanner creates CurrentBanner and starts the metadata request. OnBannerRequestSuccess
 * reads the JSON, swaps CurrentBanner for an image or video subclass and starts the content
 * download. OnBannerContentRequestSuccess stores the texture or writes the video to disk and
 * raises BannerLoadedEvent, while every failure path sends an event, clears CurrentBanner and
 * loads the next scene. All callbacks read the shared CurrentBanner rather than a captured banner,
 * so they act on whichever request set it last.
 */
using System;
using BestHTTP;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.SyranexAPI.Scripts
{
    public class SyranexAdsManager : MonoBehaviour
    {
        public static SyranexAdsManager Instance;
        public Texture2D closeButtonTexture;

        public EventHandler OnInitializeComplete;
        public EventHandler<BannerLoadEventArgs> BannerLoadedEvent;
        public Banner CurrentBanner;

        public class BannerLoadEventArgs : EventArgs
        {
            public Banner LoadedBanner { get; set; }
        }

        /// <summary>
        /// Each value is cast directly to the events' EventType when sent, so these numbers are the
        /// event codes themselves.
        /// </summary>
        public enum CrossPromoEvent
        {
            BannerServerResponse = 13,
            Requested = 14,
            Received = 15,
            Decodeerror = 16,
            Downloaderror = 17,
            Shown = 18,
            Clicked = 19,
            Timeout = 20,
            Closed = 21,
            Downloaded = 22
        }

        public enum BannerType
        {
            /// <summary>
            /// A plain Banner keeps the default value 0, FullscreenImage, until a subclass
            /// constructor sets its type.
            /// </summary>
            FullscreenImage = 0,
            FullscreenVideo = 1,
            WindowedImage = 2,
            WindowedVideo = 3
        }

        void Awake()
        {
            // The first instance becomes the singleton. A duplicate destroys its component of the
            // singleton's type on its own object, and that object is still kept across scene
            // loads.
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject.GetComponent(Instance.GetType()));
            }
            DontDestroyOnLoad(gameObject);
        }

        public void RequestBanner(int bPlaceID)
        {
            CurrentBanner = new Banner();
            CurrentBanner.RequestData.requestBPlaceID = bPlaceID;
            CurrentBanner.RequestData.requestStartedTime = Time.time;

            // Event parameters go in a fixed ten-slot array, and unused slots stay null. Slot 0
            // holds the placement id in every banner event here.
            string[] requestParams = new string[10];
            requestParams[0] = bPlaceID.ToString();
            SyranexAPIEvents.Instance.SendCustomEvent(
                (SyranexAPIEvents.EventType) CrossPromoEvent.Requested,
                requestParams,
                String.Empty);

            // The coroutine runs on the API instance and calls back into one of the two handlers
            // below.
            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.GetBannerRequest(bPlaceID, OnBannerRequestSuccess, OnBannerRequestFail));
        }

        /// <summary>
        /// Times are Time.time values in seconds since startup. Because this is a struct, the block
        /// is copied by value into each subclass banner.
        /// </summary>
        public struct BannerRequestData
        {
            public float downloadedTime;
            public float requestStartedTime;
            public float bannerShownTime;
            public int requestBPlaceID;
        }

        public class Banner
        {
            public BannerRequestData RequestData;
            public BannerType Type;
            public string LinkURI;
            public string ContentURI;
            public string BannerSessionID;
            public string BannerID;
        }

        public class FullscreenImageBanner : Banner
        {
            public Texture2D BannerImage;

            /// <summary>
            /// Only RequestData is carried over; link, content, session and banner id are assigned
            /// afterwards in OnBannerRequestSuccess.
            /// </summary>
            public FullscreenImageBanner(Banner bannerToCopy)
            {
                this.RequestData = bannerToCopy.RequestData;
                this.Type = BannerType.FullscreenImage;
            }
        }

        public class FullscreenVideoBanner : Banner
        {
            public string FilePath;

            public FullscreenVideoBanner(Banner bannerToCopy)
            {
                this.RequestData = bannerToCopy.RequestData;
                this.Type = BannerType.FullscreenVideo;
            }
        }

        public void OnBannerLoadedEvent(Banner banner)
        {
            if (BannerLoadedEvent != null)
            {
                BannerLoadedEvent.Invoke(this, new BannerLoadEventArgs() {LoadedBanner = banner});
            }
        }

        public void OnBannerContentRequestSuccess(HTTPRequest request)
        {
            // If the metadata type was neither "image" nor "video", CurrentBanner is still a plain
            // Banner with type FullscreenImage, so the cast below throws and the catch reports a
            // decode error.
            switch (CurrentBanner.Type)
            {
                case BannerType.FullscreenImage:
                    // Any exception in this block, whether from the cast or from reading the
                    // response as a texture, is reported as Decodeerror.
                    try
                    {
                        ((FullscreenImageBanner) CurrentBanner).BannerImage = request.Response.DataAsTexture2D;
                        CurrentBanner.RequestData.downloadedTime = Time.time;
                        string[] downloadedParams = new string[10];
                        downloadedParams[0] = CurrentBanner.RequestData.requestBPlaceID.ToString();
                        downloadedParams[1] = CurrentBanner.BannerID;
                        // Slot 2 holds the seconds elapsed since RequestBanner: a request started
                        // at 12.0 and downloaded at 13.5 gives "1.5".
                        downloadedParams[2] = (Time.time - CurrentBanner.RequestData.requestStartedTime).ToString();
                        downloadedParams[3] = CurrentBanner.BannerSessionID;
                        SyranexAPIEvents.Instance.SendCustomEvent(
                            (SyranexAPIEvents.EventType) CrossPromoEvent.Downloaded,
                            downloadedParams,
                            CurrentBanner.BannerSessionID);
                    }
                    catch (Exception)
                    {
                        // Uses the same slots as the Downloaded event, except the timing in slot
                        // 2.
                        string[] decodeErrorParams = new string[10];
                        decodeErrorParams[0] = CurrentBanner.RequestData.requestBPlaceID.ToString();
                        decodeErrorParams[1] = CurrentBanner.BannerID;
                        decodeErrorParams[3] = CurrentBanner.BannerSessionID;
                        SyranexAPIEvents.Instance.SendCustomEvent(
                            (SyranexAPIEvents.EventType) CrossPromoEvent.Decodeerror,
                            decodeErrorParams,
                            String.Empty);
                        // A banner that can't be decoded is never reported as loaded.
                        CurrentBanner = null;
                        LoadNextLevel();
                        return;
                    }
                    break;
                case BannerType.FullscreenVideo:
                    // Each video is written under a new GUID name in persistentDataPath, so
                    // repeated requests never overwrite an earlier file.
                    string fileName = Guid.NewGuid() + ".mp4";
                    string filePath = Application.persistentDataPath + "/" + fileName;
                    System.IO.File.WriteAllBytes(filePath, request.Response.Data);
                    ((FullscreenVideoBanner)CurrentBanner).FilePath = filePath;
                    break;
            }
            // Reached for both content types; listeners get the subclass instance with its texture
            // or file path set.
            OnBannerLoadedEvent(CurrentBanner);
        }

        /// <summary>
        /// Called when the content download fails; it reports Downloaderror with the placement,
        /// banner and session ids, then moves to the next scene.
        /// </summary>
        public void OnBannerContentRequestFail(string message)
        {
            string[] failParams = new string[10];
            failParams[0] = CurrentBanner.RequestData.requestBPlaceID.ToString();
            failParams[1] = CurrentBanner.BannerID;
            failParams[3] = CurrentBanner.BannerSessionID;
            SyranexAPIEvents.Instance.SendCustomEvent(
                (SyranexAPIEvents.EventType) CrossPromoEvent.Downloaderror,
                failParams,
                CurrentBanner.RequestData.requestBPlaceID.ToString());

            CurrentBanner = null;
            LoadNextLevel();
        }

        public void OnBannerRequestSuccess(JsonData data)
        {
            // Only bannerid is treated as optional and falls back to "Unknown"; the other four
            // fields are read without a guard.
            string type = data["data"]["type"].ToString();
            string linkURI = data["data"]["linkURI"].ToString();
            string contentURI = data["data"]["contentURI"].ToString();
            string adSessionId = data["data"]["adSessionId"].ToString();
            string bannerid;
            try
            {
                bannerid = data["data"]["bannerid"].ToString();
            }
            catch (Exception)
            {
                bannerid = "Unknown";
            }
            string[] receivedParams = new string[10];
            receivedParams[0] = CurrentBanner.RequestData.requestBPlaceID.ToString();
            // Received carries the placement id and the elapsed seconds; the ad session id from
            // the reply is passed as the event's last argument.
            receivedParams[2] = (Time.time - CurrentBanner.RequestData.requestStartedTime).ToString();
            SyranexAPIEvents.Instance.SendCustomEvent(
                (SyranexAPIEvents.EventType) CrossPromoEvent.Received,
                receivedParams,
                adSessionId);

            switch (type)
            {
                case "image":
                    CurrentBanner = new FullscreenImageBanner(CurrentBanner);
                    break;
                case "video":
                    CurrentBanner = new FullscreenVideoBanner(CurrentBanner);
                    break;
            }

            CurrentBanner.LinkURI = linkURI;
            CurrentBanner.ContentURI = contentURI;
            CurrentBanner.BannerSessionID = adSessionId;
            CurrentBanner.BannerID = bannerid;
            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.BannerContentRequest(CurrentBanner, OnBannerContentRequestSuccess, OnBannerContentRequestFail));
        }

        /// <summary>
        /// A failed metadata request is also reported as Downloaderror, with only the placement id,
        /// since no banner details exist yet.
        /// </summary>
        public void OnBannerRequestFail(string message)
        {
            string[] failParams = new string[10];
            failParams[0] = CurrentBanner.RequestData.requestBPlaceID.ToString();
            SyranexAPIEvents.Instance.SendCustomEvent(
                (SyranexAPIEvents.EventType) CrossPromoEvent.Downloaderror,
                failParams,
                String.Empty);

            CurrentBanner = null;
            LoadNextLevel();
        }

        public void LoadNextLevel()
        {
            // LoaderDisplayed is set to 2 only when absent, so an existing value is kept. Then the
            // scene after the active one in build order is loaded.
            if (!PlayerPrefs.HasKey("LoaderDisplayed"))
            {
                PlayerPrefs.SetInt("LoaderDisplayed", 2);
            }
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

}
