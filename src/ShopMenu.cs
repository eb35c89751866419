/*
 * Shop panel button handlers: each Buy method passes one of Shop's product IDs to
 * Shop.BuyProductID, and removeAds applies the remove-ads purchase. The remaining handlers start
 * Database coroutines to list other games or restore from the cloud.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMenu : MonoBehaviour
{

    /// <summary>
    /// Static so Shop can call it from OnInitialized and ProcessPurchase. It sets the player flag,
    /// disables the button and relabels it.
    /// </summary>
    public static void removeAds()
    {
        Player.adsRemoved = true;
        GameObject.Find("RemoveAdsBt").GetComponent<Button>().interactable = false;
        GameObject.Find("RemoveAdsBt").GetComponentInChildren<Text>().text = "Ads removed";
    }

    public void BuyDoubleAntimatterBt()
    {
        Shop.BuyProductID(Shop.doubleAntimatterConsumable);
    }

    public void BuyRemoveAdsBt()
    {
        Shop.BuyProductID(Shop.removeAdsNonConsumable);
    }

    public void BuyGems1Bt()
    {
        Shop.BuyProductID(Shop.dmComsumable);
    }

    public void BuyGems2Bt()
    {
        Shop.BuyProductID(Shop.dm2Consumable);
    }
    public void BuyGems3Bt()
    {
        Shop.BuyProductID(Shop.dm3Consumable);
    }
    public void BuyGems4Bt()
    {
        Shop.BuyProductID(Shop.dm4Consumable);
    }

    public void OtherAppsBt()
    {
        StartCoroutine(Database.s.GetGames());
    }

    public void CloudRestoreBt()
    {
        // Cloud restore needs an authenticated Google Play Games session; otherwise the GPG offer
        // panel opens instead.
        bool authenticated = GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();

        if (authenticated)
        {
            StartCoroutine(Database.s.Restore());
        }
        else
        {
            OfferPanel.s.openPanel(Constants.C.Offer.GPG);
        }
    }

}
