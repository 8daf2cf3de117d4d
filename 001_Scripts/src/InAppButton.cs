/*
 * Tints the button green at Start if the product reports as purchased, and white otherwise. A
 * click sends a single purchase request, and isClicked makes every later click on this instance a
 * no-op.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppButton : MonoBehaviour
{
    public string InappID;
    private bool isClicked;
    private bool isPurchased;

    private void CheckPurchase()
    {
        isPurchased = Assets.SyranexAPI.Scripts.SyranexAPI.Instance.GetInAppProductStatus(InappID);
        GetComponent<Image>().color = isPurchased ? Color.green : Color.white;
    }

    void Start()
    {
        CheckPurchase();
    }

    public void OnButtonClick()
    {
        if (isClicked)
        {
            return;
        }

        Debug.Log("Purchasing inapp: " + InappID);
        Assets.SyranexAPI.Scripts.SyranexAPIBilling.Instance.PurchaseSelected(InappID);
        isClicked = true;
    }
}
