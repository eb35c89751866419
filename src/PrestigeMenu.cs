/*
 * Previews the antimatter a prestige would yield, performs the reset, and sells artifacts for
 * antimatter. Awake caches the labels and the prestige button, and the coroutine started in Start
 * refreshes them every quarter second while the menu state is Prestige. prestige turns the last
 * preview, theoGet, into antimatter, calls resetGame to rebuild buildings, upgrades and the tap
 * building, and then saves. Each artifact purchase unlocks a random locked artifact at a price
 * that grows geometrically with the number owned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Constants.C;

public class PrestigeMenu : MonoBehaviour
{

    public static PrestigeMenu s;
    public static int ownedArtifacts;
    public static Button prestigeBt;
    private Text prestigeAntiMatterLb, antiMatterGet;
    /// <summary>
    /// This is -1 until the coroutine first runs. prestige uses the value from the latest
    /// quarter-second refresh rather than recomputing it.
    /// </summary>
    public static double theoGet = -1;

    public static int tryingToSell = -1;
    public GameObject decideBt;

    private void Awake()
    {
        s = this;
        prestigeAntiMatterLb = GameObject.Find("PrestigeAntiMatterLb").GetComponent<Text>();
        antiMatterGet = GameObject.Find("AntimatterGet").GetComponent<Text>();
        prestigeBt = GameObject.Find("PrestigeNowBt").GetComponent<Button>();
    }

    private void Start()
    {
        StartCoroutine(RefreshWhileShown());
        CheckUpgradable();
        // decideBt stays disabled at half opacity until every artifact is owned; buyArtifactBt
        // restores it.
        if(ownedArtifacts < ARTIFACTS)
        {
            decideBt.GetComponent<Button>().interactable = false;
            decideBt.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
    }

    IEnumerator RefreshWhileShown()
    {
        while (true)
        {
            if(MenuControl.s.curState == MenuStates.Prestige)
            {

                // Square root of run matter in millions: a matterThisRun of 400,000,000 gives
                // sqrt(400) = 20. The button below needs theoGet above 1, which means more than
                // 1,000,000 matter this run.
                theoGet = System.Math.Sqrt(Player.matterThisRun / 1000000);
                // The preview shows the base amount and the multiplier, but not the artifact bonus
                // that prestige adds.
                antiMatterGet.text = Converter.Convert(System.Math.Max(0, theoGet)) + "(x" + (Player.doubleAntimatter + 1) + ")";
                prestigeBt.interactable = theoGet > 1 ? true : false;
                prestigeAntiMatterLb.text = Converter.Convert(Player.antimatter);
                checkArtifacts();

            }
            yield return new WaitForSeconds(0.25f);
        }
    }

    public void CheckUpgradable()
    {
        for (int i = 0; i < ARTIFACTS; i++)
        {
            var BuyBt = Controller.artifacts[i].GO.transform.Find("BuyBt");
            // Buying is allowed when antimatter is at least the price; otherwise the button is
            // disabled and drawn at half opacity.
            BuyBt.GetComponent<Button>().interactable = Player.antimatter < Controller.artifacts[i].price ? false : true;
            BuyBt.GetComponent<CanvasGroup>().alpha = Player.antimatter < Controller.artifacts[i].price ? 0.5f : 1f;
        }
    }

    /// <summary>
    /// Example with theoGet 20, adder effect 50 and doubleAntimatter 1: 20*2 + 20*0.5 = 50
    /// antimatter, or 20*3 + 10 = 70 when doubled.
    /// </summary>
    public static void prestige(bool doubled)
    {
        double gained = theoGet;
        // This term is added on top of the multiplied amount; it is 0 while the artifact effect is 0.
        double extraFromArtifact = gained * Controller.artifacts[A.Anti].effect / 100;
        if (doubled)
        {
            gained *= 2 + Player.doubleAntimatter;
        }
        else
        {
            gained *= Player.doubleAntimatter + 1;
        }

        gained += extraFromArtifact;

        Controller.ChangeAntimatter(gained);
        // The Chrono effect is truncated to an int before the multiply, so an effect of 2.5 gives
        // 2 * 60 = 120.
        IdleReward.away = (int)Controller.artifacts[A.Chrono].effect * 60;
        // Antimatter is credited before the reset and the save comes after it, so the stored game
        // is the post-prestige state.
        resetGame();

        SaveLoad.LocalSave();
    }

    public static void resetGame()
    {
        GoogleAds.s.TryToShowVideo();
        // A new run starts with the Recov artifact's effect as matter instead of zero.
        Player.matter = Controller.artifacts[A.Recov].effect;
        Controller.highestBought = -1;
        for (int i = 0; i < BUILDINGS; i++)
        {
            Controller.buildings[i].init(i);
            Controller.buildings[i].resetEffects();
            Controller.buildings[i].updateTxt();
        }
        GameObject.Find("TapTarget").GetComponent<Image>().sprite = Controller.s.colliders[0];
        Player.matterThisRun = 0;
        TapBuilding.owned = 1;
        TapBuilding.tapUpgrades = 0;
        TapBuilding.updateTapBuilding();
        for (int i = 0; i < UPGRADES; i++)
        {
            Controller.upgrades[i].reset();
        }
        // The Preserv effect is truncated as well: an effect of 2.7 gives 1 + 2 = 3 points.
        Player.upgradePoints = 1 + (int)Controller.artifacts[A.Preserv].effect;
        GameObject.Find("UpgradePoints").GetComponent<Text>().text = "Upgrades: " + Player.upgradePoints;
        IngameMenu.s.resetChoiceTxts();
        IngameMenu.upgrading = false;
        IngameMenu.s.resetChoiceTxts();
        GameObject.Find("Buildings").GetComponent<RectTransform>().localPosition = new Vector2(GameObject.Find("Buildings").GetComponent<RectTransform>().localPosition.x, 0);
        if (Music.s.vibrationOn)
        {
            Handheld.Vibrate();
        }
    }


    private void generateArtifact()
    {
        bool done = false;
        // Retries random indices until a locked artifact turns up, so at least one must remain
        // locked or this loop never ends. Random.Range excludes ARTIFACTS.
        while(!done)
        {
            int randomId = Random.Range(0, ARTIFACTS);
            if(!Controller.artifacts[randomId].unlocked)
            {
                Controller.artifacts[randomId].unlock();
                done = true;
            }
        }
        if (Music.s.vibrationOn)
        {
            Handheld.Vibrate();
        }
        checkArtifacts();
    }

    public static void checkArtifacts()
    {

        if(ownedArtifacts == ARTIFACTS)
        {
            GameObject.Find("BuyArtifactBt").GetComponent<Button>().interactable = false;
            return;
        }

        // The check is strictly greater, so antimatter equal to the price leaves the button
        // disabled, matching the early return in buyArtifactBt.
        GameObject.Find("BuyArtifactBt").GetComponent<Button>().interactable = Player.antimatter > GetArtifactPrice(ownedArtifacts) ? true : false;
    }

    public void prestigeNowBt()
    {
        OfferPanel.s.openPanel(Offer.Confirm);
    }



    public static double GetArtifactPrice(int owned)
    {
        double basePrice = 100;
        // The first artifact costs 100 and the second 100 * NEWARTIFACTCOSTINC; each further one
        // multiplies the price by NEWARTIFACTCOSTINC again.
        return basePrice * System.Math.Pow(NEWARTIFACTCOSTINC, owned);
}

    public static void UpdateArtifactInfo()
    {
        GameObject.Find("ArtifactPrice").GetComponent<Text>().text = Converter.Convert(GetArtifactPrice(ownedArtifacts));
        GameObject.Find("ArtifactCountTxt").GetComponent<I2.Loc.LocalizationParamsManager>().SetParameterValue("count", ownedArtifacts + "/" + ARTIFACTS, true);
    
    }

    public void buyArtifactBt()
    {
        if (Player.antimatter <= GetArtifactPrice(ownedArtifacts))
            return;

        Controller.ChangeAntimatter(-GetArtifactPrice(ownedArtifacts));
        // Incremented before generateArtifact, so the count and the price label already include
        // the artifact being unlocked.
        ownedArtifacts++;
        UpdateArtifactInfo();

        generateArtifact();
        if (ownedArtifacts == ARTIFACTS)
        {
            decideBt.GetComponent<Button>().interactable = true;
            decideBt.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        SaveLoad.LocalSave();
        GoogleAds.s.TryToShowVideo();
    }
}
