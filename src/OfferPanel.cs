/*
 * A modal yes/no prompt. openPanel stores the offer kind in the shared static PlayAd.offer, fills
 * in the message and the two button labels, and sets the Animator's "active" flag to show the
 * panel. acceptOffer and denyOffer hide the panel and branch on that same stored value, so
 * openPanel must run before either button handler. Some accepts lead straight into a second prompt
 * by calling openPanel again, which overwrites PlayAd.offer: Confirm goes to TwiceAM, Sell goes to
 * SellConf, and LoadConf goes to GPG.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using TMPro;
using Constants;

public class OfferPanel : MonoBehaviour
{

    // Singleton instance.
    public static OfferPanel s = null;

    public GameObject txt;
    public GameObject accept;
    public GameObject deny;

    /// <summary>
    /// Set to 10 when a Rate offer is denied, and decremented by every accept, whatever the offer.
    /// </summary>
    public static int rateWaiter;

    // Game Instance Singleton
    private void Awake()
    {
        s = this;
    }

    #region OfferPanelTXT

    /// <summary>
    /// The message goes to the TextMeshProUGUI on txt. Each button label goes to the first legacy
    /// Text found under accept or deny.
    /// </summary>
    private void setOfferPanelTxts(string offer, string green, string red)
    {
        txt.GetComponent<TextMeshProUGUI>().text = offer;
        accept.GetComponentInChildren<Text>().text = green;
        deny.GetComponentInChildren<Text>().text = red;
    }

    #endregion

    public void openPanel(C.Offer offer)
    {
        PlayAd.offer = offer;
        if (offer == C.Offer.TwiceAM)
        {
            double plus = PrestigeMenu.theoGet;
            setOfferPanelTxts("Watch an ad to get an additional " + Converter.Convert(plus) + " <sprite=3>", "Show Ad", "No");
        }
        else if (offer == C.Offer.Confirm)
        {
            setOfferPanelTxts(C.GetString("Sure?"), "Yes", "No");
        }
        else if (offer == C.Offer.GPG)
        {
            setOfferPanelTxts(C.GetString("LoginRequired"), "Login", "No");
        }
        else if (offer == C.Offer.Sell)
        {
            // The salvage refund is a quarter of GetArtifactPrice(ownedArtifacts - 1). For a price
            // of 1000 that is 250, and the SellConf prompt below offers the other 750.
            string refund = Converter.Convert(PrestigeMenu.GetArtifactPrice(PrestigeMenu.ownedArtifacts - 1) * 0.25);
            setOfferPanelTxts("Do you want to salvage this artifact to get " + refund + " <sprite=3> back?", "Yes", "No");
        }
        else if (offer == C.Offer.SellConf)
        {
            string refund = Converter.Convert(PrestigeMenu.GetArtifactPrice(PrestigeMenu.ownedArtifacts - 1) * 0.75);
            setOfferPanelTxts("Do you want to spend 100 <sprite=4> to get " + refund + " additional <sprite=3> back?", "Yes", "No");
        }
        else if (offer == C.Offer.LoadConf)
        {
            setOfferPanelTxts(C.GetString("CloudLoad?"), "Yes", "No");
        }
        else if (offer == C.Offer.Delete)
        {
            setOfferPanelTxts("Do you want to delete your universe?", "Yes", "No");
        }
        else if (offer == C.Offer.Rate)
        {
            setOfferPanelTxts(C.GetString("Rate"), "Rate app", "No");
        }
        else if (offer == C.Offer.DarkMatter)
        {
            setOfferPanelTxts(C.GetString("OfferAd"), "Show ad", "No");
        }
        else if (offer == C.Offer.Matter)
        {
            // The reward is one minute of totalPerSec plus 300 times the tap production. With 5
            // per second and a tap production of 2, that is 300 + 600 = 900 matter.
            setOfferPanelTxts("Watch an ad to get " + Converter.Convert(IngameMenu.totalPerSec * 60 + TapBuilding.getProd() * 300) + " matter", "Show ad", "No");
        }
        else if (offer == C.Offer.Speed)
        {
            setOfferPanelTxts(C.GetString("SpeedOffer"), "Sure", "No");
        }
        else if (offer == C.Offer.Prod)
        {
            setOfferPanelTxts(C.GetString("ProdOffer"), "Sure", "No");
        }
        else if (offer == C.Offer.Tap)
        {
            setOfferPanelTxts(C.GetString("TapOffer"), "Sure", "No");
        }
        s.GetComponent<Animator>().SetBool("active", true);
    }

    public void denyOffer()
    {
        // Denying TwiceAM still prestiges, without the ad bonus. Denying SellConf salvages for the
        // base refund only.
        GetComponent<Animator>().SetBool("active", false);

        if (PlayAd.offer == C.Offer.TwiceAM)
        {
            PrestigeMenu.prestige(false);
        }
        else if (PlayAd.offer == C.Offer.Rate)
        {
            rateWaiter = 10;
        }
        else if (PlayAd.offer == C.Offer.SellConf)
        {
            Controller.artifacts[PrestigeMenu.tryingToSell].salvage(false);
        }
    }

    public void acceptOffer()
    {
        rateWaiter--;
        s.GetComponent<Animator>().SetBool("active", false);

        if (PlayAd.offer == C.Offer.TwiceAM)
        {
            GameObject.Find("AdSystem").GetComponent<PlayAd>().ShowAd();
        }
        else if (PlayAd.offer == C.Offer.Confirm)
        {
            // If an ad is ready, the panel reopens as TwiceAM, and the next accept or deny
            // performs the prestige. If no ad is ready, it prestiges at once without the bonus.
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                openPanel(C.Offer.TwiceAM);
            }
            else
            {
                PrestigeMenu.prestige(false);
            }
        }
        else if (PlayAd.offer == C.Offer.Rate)
        {
            Controller.rated = true;
            Application.OpenURL("market://details?id=com.example.app");
            // Accepting Rate marks the app as rated, opens the store page and grants 10 dark
            // matter.
            Controller.ChangeDarkMatter(10);
        }
        else if (PlayAd.offer == C.Offer.GPG)
        {
            Social.localUser.Authenticate((bool success) =>
            {

            });
        }
        else if (PlayAd.offer == C.Offer.Sell)
        {
            // Without a ready ad, accepting Sell goes no further than closing the panel.
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                openPanel(C.Offer.SellConf);
            }
        }
        else if (PlayAd.offer == C.Offer.LoadConf)
        {
            // Loads from the cloud if the player is signed in to Play Games. Otherwise it asks
            // them to log in first.
            if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                StartCoroutine(Database.s.Load());
            }
            else
            {
                openPanel(C.Offer.GPG);
            }
        }
        else if (PlayAd.offer == C.Offer.SellConf)
        {
            // Costs 100 dark matter for the larger refund. With less than that, the artifact is
            // salvaged at the base rate, as on deny.
            if (Player.darkmatter >= 100)
            {
                Player.darkmatter -= 100;
                Controller.artifacts[PrestigeMenu.tryingToSell].salvage(true);
            }
            else
            {
                Controller.artifacts[PrestigeMenu.tryingToSell].salvage(false);
            }
        }
        else if (PlayAd.offer == C.Offer.Delete)
        {
            SaveLoad.WipeSave();
        }
        else // all offers accept button -> show ad
        {
            // Every other offer shows an ad through the PlayAd on the "AdSystem" object. This
            // covers DarkMatter, Matter, Speed, Prod and Tap.
            GameObject.Find("AdSystem").GetComponent<PlayAd>().ShowAd();
        }
    }
}
