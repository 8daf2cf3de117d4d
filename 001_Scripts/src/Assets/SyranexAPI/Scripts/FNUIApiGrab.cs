/*
 * Fills a UI Text or Image from the API singletons when the component is enabled, choosing the
 * value by grabType: user name, discount percent, full-game price, a pre-discount price, or a
 * discount badge. The Text on this object and the first Image on it or its children are cached on
 * first use. Only FullGamePrice labels subscribe in Awake to the purchase-target update, so a
 * price that arrives later overwrites the label. OnDestroy removes that handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts
{
    public class FNUIApiGrab : MonoBehaviour
    {

        public enum EGrabType
        {
            UserName,
            DiscountPercent,
            FullGamePrice,
            SmallPrice,
            DiscountBadge
        }

        public EGrabType grabType;
        private Text txt;
        private Image img;

        void Awake()
        {
            // The price can arrive after the label is enabled; the handler writes it then.
            if (grabType == EGrabType.FullGamePrice)
            {
                SyranexAPIBilling.FullGamePurchaseTargetUpdated += OnFullGamePurchaseTargetUpdated;
            }
        }

        private void OnFullGamePurchaseTargetUpdated(object sender, System.EventArgs e)
        {
            // The event can fire before OnEnable has run, for example while the object is
            // inactive, so the handler fetches the Text itself.
            if (!txt)
                txt = GetComponent<Text>();

                
            Debug.Log("Component Text is null:" + (txt == null));
            Debug.Log("PurchaseTarget is null:" + (SyranexAPIBilling.Instance.PurchaseTarget == null));
            txt.text = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;
            Debug.Log("FNUIApiGrab Update");
        }

        void OnDestroy()
        {
           // Runs for every grab type; removing a handler that was never added leaves the event
           // unchanged.
           SyranexAPIBilling.FullGamePurchaseTargetUpdated -= OnFullGamePurchaseTargetUpdated;
        }

        /// <summary>
        /// Values are read only when the component is enabled, so later data changes don't show
        /// until it is enabled again; only a FullGamePrice label also takes a price that arrives later.
        /// </summary>
        void OnEnable()
        {
            if (!txt)
                txt = GetComponent<Text>();

            if (!img)
                img = GetComponentInChildren<Image>();

            switch (grabType)
            {
                case EGrabType.UserName:
                    txt.text = SyranexAPI.Instance.UserName;
                    break;
                case EGrabType.DiscountPercent:
                    txt.text = SyranexAPI.Instance.DiscountPercent.ToString();
                    break;
                case EGrabType.FullGamePrice:
                    string fullPrice = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;
                    // Prices shorter than three characters, the empty string included, show "0 $"
                    // instead; "9$" would become "0 $".
                    if (fullPrice == string.Empty || fullPrice.Length < 3)
                    {
                        fullPrice = "0 $";
                    }
                    txt.text = fullPrice;
                    break;
                case EGrabType.SmallPrice:
                    string localizedPrice = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;
                    string postfix = " $";
                    // The first space-separated piece is parsed as the number and the last is kept
                    // as the suffix: "3.99 USD" gives "3.99" and " USD". Without a space the whole
                    // string is parsed and " $" is used.
                    if (localizedPrice.Contains(" "))
                    {
                        var splittedPrice = localizedPrice.Split(new char[] { ' ' },
                            System.StringSplitOptions.RemoveEmptyEntries);
                        localizedPrice = splittedPrice[0];
                        if (splittedPrice.Length > 1)
                        {
                            postfix = " " + splittedPrice[splittedPrice.Length - 1];
                        }
                    }
                    float value = 0;
                    float.TryParse(localizedPrice, out value);
                    // A price that fails to parse leaves value at 0, which hides the image and
                    // clears the text.
                    if (value != 0)
                    {
                        // Reverses the discount: with price 3.99 and DiscountPercent 50, 3.99 / 50
                        // * 100 = 7.98.
                        value = value / (100 - SyranexAPI.Instance.DiscountPercent) * 100;
                        txt.text = value + postfix;
                        img.enabled = true;
                    }
                    else
                    {
                        txt.text = string.Empty;
                        img.enabled = false;
                    }

                    break;
                case EGrabType.DiscountBadge:
                    int discountPercent = SyranexAPI.Instance.DiscountPercent;
                    // The badge image shows only for a positive discount. Its Text is optional, so
                    // the text is written only when one exists.
                    if (discountPercent > 0)
                    {
                        img.enabled = true;
                        if (txt)
                            txt.text = discountPercent + "%";
                    }
                    else
                    {
                        img.enabled = false;
                        if (txt)
                            txt.text = string.Empty;
                    }
                    break;
            }
        }
    }
}
