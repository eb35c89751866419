/*
 * Plays a Unity Ads video and grants the reward named by the static offer. A fixed-step countdown
 * reveals the amethyst button once the cooldown runs out and an ad is ready. ShowAd plays the ad,
 * HandleAdResult takes its outcome, and FinishAd applies the reward, reading offer only at that
 * moment.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using static Constants.C;

public class PlayAd : MonoBehaviour
{

    /// <summary>
    /// Seconds until the amethyst ad button is revealed. FixedUpdate subtracts Time.deltaTime,
    /// which inside FixedUpdate is the fixed timestep.
    /// </summary>
    public static float adCooldown = 15f;
    private string gameID = "YOUR_GAME_ID";

    public static bool adWatching;
    public static Offer offer = Offer.Unset;

    void FixedUpdate()
    {
        adCooldown -= Time.deltaTime;
        // Nothing in this class resets adCooldown, so once it reaches zero the button is
        // re-enabled on every fixed step while an ad is ready.
        if (adCooldown <= 0 && Advertisement.IsReady())
        {
            IngameMenu.s.amethyst.GetComponent<Animator>().SetBool("show", true);
            IngameMenu.s.amethyst.interactable = true;
        }
    }

    public void ShowAd()
    {
        if (Player.adsRemoved)
        {
            FinishAd();
            return;
        }
        if (Advertisement.IsReady())
        {
            adWatching = true;

            ShowOptions options = new ShowOptions {  resultCallback = HandleAdResult };
            Advertisement.Show(string.Empty, options);


        }
    }

    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                FinishAd();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                Toast.s.CreateToast("Showing the ad failed", 5);
                break;
        }
        adWatching = false;
    }

    public void FinishAd()
    {
        if (offer == Offer.DarkMatter)
        {
            Controller.ChangeDarkMatter(10);
        }
        else if (offer == Offer.Matter)
        {
            // One minute of total per-second income plus 300 times tap production: totalPerSec 100
            // and getProd 2 give 6000 + 600 = 6600.
            Controller.addMatter(IngameMenu.totalPerSec * 60 + TapBuilding.getProd() * 300);
        }
        else if (offer == Offer.TwiceAM)
        {
            PrestigeMenu.prestige(true);
        }
        else if (offer == Offer.Speed)
        {
            AbilityMenu.doubleSpeedTimer += 30000;
            for (int i = 0; i < BUILDINGS; i++)
            {
                Controller.buildings[i].updateTxt();
            }
        }
        else if (offer == Offer.Prod)
        {
            AbilityMenu.doubleProdTimer += 30000;
            for (int i = 0; i < BUILDINGS; i++)
            {
                Controller.buildings[i].updateTxt();
            }
        }
        else if (offer == Offer.Tap)
        {
            AbilityMenu.doubleTapTimer += 30000;
            TapBuilding.updateTapBuilding();
        }
    }

}
