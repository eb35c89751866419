/*
 * Runs the tap building, whose level owned drives tap production and purchase cost. Its state is
 * static, so other code can call getProd and updateTapBuilding without an instance. UpgradeTapBt
 * buys 1, 10, 100 or as many levels as can be afforded, according to IngameMenu.buyOption.
 * Purchases can add free levels from the Dual artifact and upgrade points at threshold levels, and
 * afterwards the labels, cost color and level slider are refreshed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TapBuilding : MonoBehaviour
{

    /// <summary>
    /// Starts at 1, so at level one the production exponent owned - 1 is 0.
    /// </summary>
    public static int owned = 1;
    public static double origTapCost = 10;
    public static int tapUpgrades = 0;
    public static Transform TF;

    void Awake()
    {
        TF = GameObject.Find("TapBuilding").transform;
        updateTapBuilding();
    }

    public static double getProd()
    {
        // Production multiplies a geometric factor for each level past the first, the percent
        // bonuses from the Prod upgrade and Tap artifact, a doubling per tap upgrade, the ability
        // boost, and 50% more per ultimatum level. For example, at owned 1 with no bonuses, no tap
        // upgrades and ultimatumLvl 2, the result is the tap boost times 2.
        return Math.Pow(Constants.C.TAPPRODINCFAC, owned - 1) * (1 + (Controller.upgrades[Constants.C.U.Prod].effect + Controller.artifacts[Constants.C.A.Tap].effect) / 100) * Math.Pow(2, tapUpgrades) * AbilityMenu.getTapBoost() * (1 + 0.5 * Player.ultimatumLvl);
    }

    /// <summary>
    /// Gives the cost of the level bought after theoOwned more levels: linear and exponential
    /// growth in owned + theoOwned, divided by 1 plus the cost-reduction percent. A reduction of 25
    /// divides the cost by 1.25.
    /// </summary>
    private static double getCost(int theoOwned)
    {
        return origTapCost * (Constants.C.TAPCOSTLININCFAC * (owned + theoOwned) + 1) * Math.Pow(Constants.C.TAPCOSTINFAC, owned + theoOwned) / (1 + (Controller.artifacts[Constants.C.A.Cost].effect + Controller.upgrades[Constants.C.U.Cost].effect) / 100);
    }

    public void UpgradeTapBt()
    {
        if (TF.GetComponentInChildren<Button>().interactable)
        {
            if (IngameMenu.buyOption == Constants.C.BuyOption.One)
            {
                buyTap(1);
            }
            else if (IngameMenu.buyOption == Constants.C.BuyOption.Ten)
            {
                buyTap(10);
            }
            else if (IngameMenu.buyOption == Constants.C.BuyOption.Hundred)
            {
                buyTap(100);
            }
            else
            {
                // Max is passed as int.MaxValue; buyTap stops at the first level it cannot afford.
                buyTap(int.MaxValue);
            }
            updateTapBuilding();
        }
    }

    public void showInfoBt()
    {
        InfoPanel.Show(-1);
    }

    private static void buyTap(int amount)
    {
        int upsToShow = 0;
        while (amount > 0)
        {
            --amount;
            // getCost(0) is evaluated again on each pass because owned rises inside the loop,
            // including the free Dual levels.
            if (Player.matter >= getCost(0))
            {
                Player.matter -= getCost(0);
                // The Dual artifact's effect is the percent chance of one extra level for free.
                // Range(0, 100) yields 0 to 99, so an effect of 100 always grants it.
                if (UnityEngine.Random.Range(0, 100) < Controller.artifacts[Constants.C.A.Dual].effect)
                {
                    upsToShow = increaseOwned(upsToShow);
                }
                upsToShow = increaseOwned(upsToShow);
            }
            else
            {
                break;
            }
        }

        if (upsToShow > 0)
        {
            IngameMenu.s.changeUpgradePoints(upsToShow);
        }
    }

    private static int increaseOwned(int ups)
    {
        ++owned;
        // Every level gained, free levels included, is checked on its own, so a free level can
        // cross a threshold too.
        if (Controller.checkUpgradePoint(owned))
        {
            ++ups;
        }
        if (Constants.C.upgradePointList.Contains(owned))
        {
            ++tapUpgrades;
        }
        return ups;
    }

    public static double calcTapCost()
    {
        double amountCosts = getCost(0);
        if (IngameMenu.buyOption == Constants.C.BuyOption.Ten)
        {
            for (int j = 1; j < 10; ++j)
            {
                amountCosts += getCost(j);
            }
        }
        else if (IngameMenu.buyOption == Constants.C.BuyOption.Hundred)
        {
            for (int j = 1; j < 100; ++j)
            {
                amountCosts += getCost(j);
            }
        }
        else if (IngameMenu.buyOption == Constants.C.BuyOption.Max)
        {
            // Max simulates spending. The first level is always counted, then levels are added
            // while the remaining matter covers the next. With matter 100 and costs 40, 50 and 60
            // the label reads Buy 2 and the total is 90; matter below the first cost still shows
            // Buy 1.
            double matterWithLoss = Player.matter - getCost(0);
            int i = 1;
            while (matterWithLoss >= getCost(i))
            {
                matterWithLoss -= getCost(i);
                amountCosts += getCost(i);
                ++i;
            }
            TF.Find("Cost").transform.Find("Info").GetComponent<Text>().text = "Buy " + i;
        }
        return amountCosts;
    }

    public static void updateTapBuilding()
    {
        TF.Find("Name").GetComponent<Text>().text = Player.name + ": " + owned;
        TF.Find("Cost").GetComponentInChildren<Text>().text = Converter.Convert(calcTapCost());
        TF.Find("Prod").GetComponent<Text>().text = "Production: " + Converter.Convert(getProd());
        // A green cost shows that the next level is in upgradePointList, where buying it adds a
        // tap upgrade.
        if (Constants.C.upgradePointList.Contains(owned + 1))
	    {
            TF.transform.Find("Cost").GetComponent<Image>().color = UnityEngine.Color.green;
	    }
	    else
	    {
            TF.transform.Find("Cost").GetComponent<Image>().color = UnityEngine.Color.white;
	    }
	    // The bar width is the fraction of the way from the previous goal to the next, times
	    // LVLSLIDERW.
	    TF.Find("LvlSlider").transform.Find("Foreground").GetComponent<RectTransform>().sizeDelta = new Vector2((float)(owned - Controller.findExistingGoal(owned)) / (Controller.findNextGoal(owned) - Controller.findExistingGoal(owned)) * Constants.C.LVLSLIDERW, Constants.C.LVLSLIDERH);
    }
}
