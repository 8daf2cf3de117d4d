/*
 * Writes the purchase target's localized price into the buy button and, when a discount is active,
 * shows the badge with the percent and the pre-discount price. UpdateValues runs on every enable
 * and on each purchase-target update. The Awake subscription lasts until OnDestroy, so the fields
 * refresh even while the object is inactive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts
{
    public class FNUIBuyButton : MonoBehaviour
    {
        public Text PriceText;
        public GameObject DiscountBadge;
        public Text DiscountValueText;
        public Text FullPriceValueText;

        void Awake()
        {
            SyranexAPIBilling.FullGamePurchaseTargetUpdated += OnFullGamePurchaseTargetUpdated;
        }

        private void OnFullGamePurchaseTargetUpdated(object sender, EventArgs e)
        {
            Debug.Log("PurchaseTarget is null:" + (SyranexAPIBilling.Instance.PurchaseTarget == null));
            Debug.Log("FNUIBuyButton Update");
            UpdateValues();
        }

        void OnDestroy()
        {
            SyranexAPIBilling.FullGamePurchaseTargetUpdated -= OnFullGamePurchaseTargetUpdated;
        }


        private void UpdateValues()
        {
            PriceText.text = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;
            Debug.Log(SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice);
            Debug.Log(SyranexAPIBilling.Instance.PurchaseTarget.ActualPrice);
            Debug.Log(SyranexAPIBilling.Instance.PurchaseTarget.ActualPriceValue);
            if (SyranexAPI.Instance.DiscountPercent > 0)
            {
                DiscountBadge.SetActive(true);
                DiscountValueText.text = SyranexAPI.Instance.DiscountPercent + "%";
                FullPriceValueText.gameObject.SetActive(true);
                // Reverses the discount from the numeric price and formats it with two decimals:
                // 4.99 at 25% gives 4.99 / 75 * 100 = 6.653, shown as "6.65".
                FullPriceValueText.text =
                    (SyranexAPIBilling.Instance.PurchaseTarget.ActualPriceValue/
                     (100f - SyranexAPI.Instance.DiscountPercent)*100f).ToString("N2");
            }
            else
            {
                DiscountBadge.SetActive(false);
                FullPriceValueText.gameObject.SetActive(false);
                // The hidden badge's text is still reset, to "0%".
                DiscountValueText.text = 0 + "%";
            }
        }

        void OnEnable()
        {
            UpdateValues();
        }
    }

}
