/*
 * Holds the full game's product as the server reports it and sends purchase requests. SyranexAPI's
 * start-up chain calls GetProduct and passes its reply to OnProduct. OnProduct replaces
 * PurchaseTarget and raises the static FullGamePurchaseTargetUpdated. A purchase runs two requests
 * in order, the purchase call and then a fresh status call. A bought item therefore reaches
 * SyranexAPI's state only through that status reply.
 */
using System;
using System.Collections;
using System.Globalization;
using LitJson;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    /// <summary>
    /// The full game's product and its price from the server, and purchases, which show only once the
    /// server's status says they are paid.
    /// </summary>
    public class SyranexAPIBilling : MonoBehaviour
    {
        public static SyranexAPIBilling Instance;

        public static event EventHandler FullGamePurchaseTargetUpdated;

        /// <summary>Empty until the server's product reply.</summary>
        public Product PurchaseTarget = new Product();

        public class Product
        {
            public string Id = string.Empty;
            public string LocalizedPrice = string.Empty;
            public string ActualPrice = string.Empty;
            public float ActualPriceValue;
        }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                // Unlike SyranexAPI, a duplicate removes only this component and leaves its object
                // alone.
                Destroy(this);
            }
        }

        public IEnumerator GetProduct(Action<JsonData> onSuccess, Action<string> onFail)
        {
            return SyranexAPI.Instance.Get("product", onSuccess, onFail);
        }

        public void OnProduct(JsonData reply)
        {
            JsonData data = reply["data"];
            PurchaseTarget = new Product
            {
                Id = data["id"].ToString(),
                LocalizedPrice = data["localizedPrice"].ToString(),
                ActualPrice = data["price"].ToString(),
                ActualPriceValue = float.Parse(data["price"].ToString(), CultureInfo.InvariantCulture)
            };
            if (FullGamePurchaseTargetUpdated != null)
            {
                FullGamePurchaseTargetUpdated(this, EventArgs.Empty);
            }
        }

        public void PurchaseSelected(string productId)
        {
            StartCoroutine(Purchase(productId));
        }

        private IEnumerator Purchase(string productId)
        {
            // The purchase reply, or its failure, is only logged. The status call waits until this
            // request has finished.
            yield return StartCoroutine(SyranexAPI.Instance.Get(
                "purchase?product=" + Uri.EscapeDataString(productId) + "&device=" + SyranexAPI.Device,
                reply => Debug.Log("Purchase of " + productId + ": " + reply["data"].ToJson()),
                Debug.Log));
            // OnStatus refreshes IsPurchased, the discount and the bought in-app list from the new
            // status.
            yield return StartCoroutine(SyranexAPI.Instance.GetStatus(SyranexAPI.Instance.OnStatus, Debug.Log));
        }
    }
}
