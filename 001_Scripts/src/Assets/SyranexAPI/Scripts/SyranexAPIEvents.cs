using System;
using System.Text;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    /// <summary>
    /// Sends the SDK's analytics events to the server. The cross-promo events (13 to 22) are cast
    /// into EventType by their senders.
    /// </summary>
    public class SyranexAPIEvents : MonoBehaviour
    {
        public static SyranexAPIEvents Instance;

        public enum EventType
        {
            Common = 0,
            TrialEnd = 1
        }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(this);
            }
        }

        /// <summary>Sends the type, the positional parameters (a null one is empty) and the session.</summary>
        public void SendCustomEvent(EventType type, string[] parameters, string sessionId)
        {
            StringBuilder path = new StringBuilder("event?type=" + (int)type);
            for (int i = 0; i < parameters.Length; i++)
            {
                path.Append("&p" + i + "=" + Uri.EscapeDataString(parameters[i] ?? string.Empty));
            }
            path.Append("&session=" + Uri.EscapeDataString(sessionId ?? string.Empty) + "&device=" + SyranexAPI.Device);
            StartCoroutine(SyranexAPI.Instance.Get(path.ToString(), reply => { }, Debug.Log));
        }
    }
}
