/*
 * Runs the in-game screen where matter comes from taps and buildings: it refreshes the counters,
 * works out income per second, handles manual and automatic taps with their crit and dark matter
 * rolls, and runs the upgrade-point flow. Each tap adds its gain to a 50-slot ring indexed by
 * Controller.timer. FixedUpdate sums that ring into a rolling tap rate and clears the slot one
 * tick ahead. Static fields hold the buy and upgrade modes, the drawn choices and the upgrading
 * flag. ActivateUpgrade must run before upgradeSelectionBt applies a choice, because it fills
 * choices and upgradeRemainer. Every 1500 timer ticks it reports the score to the Google Play
 * leaderboard and shows how the player's rank moved.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Constants;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class IngameMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last.
    /// </summary>
    public static IngameMenu s;
    public GameObject tapBuilding;
	public GameObject tapTarget;
    public GameObject particlePrefab;
    public GameObject upgradeBtInfo;
    public Button amethyst;
    public Button upgrade1Bt;
    public Button upgrade2Bt;
    public Button upgrade3Bt;
    public Text matterLb;
    public Text darkmatterLb;
    public Text totalPerSecLb;
    public Text rankInfo;
    public ParticleSystem backgroundParticles;
    public GameObject BuyOptionBt;
    public GameObject UpgradeOptionBt;
    /// <summary>
    /// Cycled One, Ten, Hundred, Max and back to One by ChangeBuyBt.
    /// </summary>
    public static C.BuyOption buyOption = C.BuyOption.One;
    /// <summary>
    /// Cycled One, Five, Twentyfive, Max and back to One by ChangeUpgradeBt; ActivateUpgrade reads
    /// it to decide how many points to spend.
    /// </summary>
    public static C.UpgradeOption upgradeOption = C.UpgradeOption.One;
    public static double totalPerSec = 0;
    public static double totalTapPerSec = 0;
    /// <summary>
    /// Tap adds into slot timer % 50 and FixedUpdate clears slot (timer + 1) % 50, so the sum
    /// covers the taps of the last 50 ticks. That sum is shown with a "/s" suffix.
    /// </summary>
    public static double[] tapgainArray = new double[50];
    public static double lastTap = 0;
    /// <summary>
    /// True from ActivateUpgrade until upgradeSelectionBt applies a choice; while it is set,
    /// checkUpgradeActivatable leaves the middle button alone.
    /// </summary>
    public static bool upgrading = false;
    /// <summary>
    /// Indexes into Controller.upgrades, drawn by ActivateUpgrade; each stays -1 until the first
    /// draw.
    /// </summary>
    public static int[] choices = new int[] { -1, -1, -1 };
    /// <summary>
    /// Number of increase steps the chosen upgrade receives, equal to the points spent in
    /// ActivateUpgrade.
    /// </summary>
    public static int upgradeRemainer = 1;
    /// <summary>
    /// Toggled by downBt; when false, tap particles are moved 350 units down.
    /// </summary>
    public static bool tapMinimized = true;
    static double tapgain = 0;
	/// <summary>
	/// Last leaderboard rank seen; -1 means no result yet.
	/// </summary>
	int oldRank = -1;
    // Use this for initialization
    void Awake()
    {
        s = this;
        // Static fields outlive this component, so the ring is zeroed every time the menu wakes.
        for (int i = 0; i < 50; i++)
        {
            tapgainArray[i] = 0;
        }
        // Disables all three choice buttons, then lets checkUpgradeActivatable enable the middle
        // one if there are enough points.
        resetChoiceTxts();
    }

    void Start()
    {
        if (HomeMenu.effectsOn)
        {
            backgroundParticles.Play();
        }
    }

    void OnDestroy()
    {
    }

    void UpdateMatter()
    {
    }

    void Update()
    {
        // Counters and leaderboard only update while the Buildings or Upgrades screen is shown.
        if (MenuControl.s.curState == C.MenuStates.Buildings || MenuControl.s.curState == C.MenuStates.Upgrades)
        {
            matterLb.text = Converter.Convert(Player.matter);
            darkmatterLb.text = Converter.Convert(Player.darkmatter);
            // The tap building's Cost button is enabled only while current matter covers the next
            // tap cost.
            if (Player.matter >= TapBuilding.calcTapCost())
                tapBuilding.transform.Find("Cost").GetComponent<Button>().interactable = true;
            else
                tapBuilding.transform.Find("Cost").GetComponent<Button>().interactable = false;

			// Runs once every 1500 ticks, at remainder 500, and only when the player is signed in.
			if (Controller.timer % 1500 == 500 && PlayGamesPlatform.Instance.IsAuthenticated ()) {
				Social.ReportScore (Controller.GetScore (), "LEADERBOARD_ID", (bool success) => {
					if (!success) {
						Mail.mail ("Leaderboard", "Sending leaderboard score failed");
					}
				});
				// Requests a single player-centred row from the public all-time board, which holds
				// the player's own rank.
				PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (data) => {
					// No score for the player leaves the rank label as it was.
					if (data.PlayerScore == null) {
						return;
					}
					// A smaller rank number is better. For example, oldRank 12 and new rank 9 give
					// a green "↑9".
					if (oldRank > data.PlayerScore.rank) {
						rankInfo.color = Color.green;
						rankInfo.text = "Worldrank: ↑" + data.PlayerScore.rank;
					} else if (oldRank < data.PlayerScore.rank && oldRank != -1) {
						rankInfo.color = Color.red;
						rankInfo.text = "Worldrank: ↓" + data.PlayerScore.rank;
					} else {
						rankInfo.color = Color.white;
						rankInfo.text = "Worldrank: →" + data.PlayerScore.rank;
					}
					// Stored so the next report can compare against it.
					oldRank = data.PlayerScore.rank;
				});
			}
        }
    }

    void FixedUpdate()
    {
        if (MenuControl.s.curState == C.MenuStates.Buildings || MenuControl.s.curState == C.MenuStates.Upgrades)
        {
            // Building income is recomputed every physics tick, before the tap ring is summed.
            UpdateTotalPerSec();
            tapgain = 0;
            for (int i = 0; i < 50; i++)
            {
                tapgain += tapgainArray[i];
            }

            // Clearing the slot one ahead means that when the timer advances, Tap writes into an
            // emptied slot and not onto gains from 50 ticks earlier.
            tapgainArray[(Controller.timer + 1) % 50] = 0;
            // Labels refresh every 5th tick, while the sum itself runs every tick.
            if (Controller.timer % 5 == 0)
            {
                tapBuilding.transform.Find("PerSec").GetComponentInChildren<Text>().text = Converter.Convert(tapgain) + "/s";
                totalTapPerSec = tapgain;
                // The headline rate is building income plus the rolling tap rate.
                totalPerSecLb.text = "+" + Converter.Convert(totalPerSec + tapgain) + "/s";
            }

            if (Controller.timer % 10 == 0)
            {
                // Every 10th tick the slider bar collapses to zero size; Tap sets it back to full,
                // so the bar flashes while tapping continues.
                tapBuilding.transform.Find("Slider").transform.Find("Foreground").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            }
        }
    }

    /// <summary>
    /// Blends normal and mighty production by mightyChance. Example: mightyChance 0.2, mightyPower
    /// 2.5, raw 100/s gives 0.8*100 + 0.2*250 = 130/s.
    /// </summary>
    public static void UpdateTotalPerSec()
    {
        double tempTotalPerSec = 0;
        // Percent to fraction: upgrade and artifact effects of 12 and 8 give 0.2.
        double mightyChance = (Controller.upgrades[C.U.ColCrit].effect + Controller.artifacts[C.A.ColCrit].effect) / 100;
        // A mighty hit always yields at least double; bonus percentages raise that, so a bonus of
        // 50 gives 2.5.
        double mightyPower = 2 + (Controller.upgrades[C.U.ColCritProd].effect + Controller.artifacts[C.A.ColCritProd].effect) / 100;
        // Each building adds production * owned / cooldown.
        for (int i = 0; i < C.BUILDINGS; i++)
            tempTotalPerSec += Controller.buildings[i].getProd() * Controller.buildings[i].owned / Controller.buildings[i].cd;

        totalPerSec = (1 - mightyChance) * tempTotalPerSec + mightyChance * tempTotalPerSec * mightyPower;
    }

    /// <summary>
    /// Loops until the coroutine is stopped, tapping every 1/autotapping seconds; autotapping 4
    /// gives a tap every 0.25 s.
    /// </summary>
    public System.Collections.IEnumerator AutoTap()
    {
        while (true)
        {
            // auto is true, so no particle is spawned.
            Tap(true);
            yield return new WaitForSeconds(1f / AbilityMenu.autotapping);
        }
    }

    public void Tap(bool auto)
    {
        Player.tapsDoneEver++;
        double val = TapBuilding.getProd();
        // Fills the slider bar; FixedUpdate empties it again on a 10-tick cycle.
        tapBuilding.transform.Find("Slider").transform.Find("Foreground").GetComponent<RectTransform>().sizeDelta = new Vector2(C.SLIDERW, C.SLIDERH);

        // Random offset centred on zero: a value in [0,1) minus 0.5, scaled by the range.
        float x = (UnityEngine.Random.value - 0.5f) * C.XRANGE;
        float y = (UnityEngine.Random.value - 0.5f) * C.YRANGE;
        float screenY = C.YPOS + y;
        // Particles appear only for manual taps with effects on and are destroyed after one
        // second.
        if (!auto && HomeMenu.effectsOn)
        {
            GameObject particle = Instantiate(particlePrefab);
            particle.transform.position = new Vector3(x, screenY, 30);
            if (!tapMinimized)
                particle.transform.Translate(new Vector3(0, -350, 0));
            Destroy(particle, 1);
        }

        // Range(0, 100) returns 0..99, so a combined crit effect of 15 gives a 15% chance.
        if (UnityEngine.Random.Range(0, 100) < Controller.upgrades[C.U.TapCrit].effect + Controller.artifacts[C.A.TapCrit].effect)
        {
            // Crit multiplier is 2 plus the bonus percent over 100; val 10 with bonus 50 becomes
            // 25.
            val *= 2 + (Controller.upgrades[C.U.TapCritProd].effect + Controller.artifacts[C.A.TapCritProd].effect) / 100;
            // Crits tint the bar blue and show a larger float text (size 64, 0.5) than normal taps
            // (size 42, 1).
            tapBuilding.transform.Find("Slider").FindChild("Foreground").GetComponent<Image>().color = C.myBlue;
            if (MenuControl.s.curState == C.MenuStates.Buildings || MenuControl.s.curState == C.MenuStates.Upgrades)
            {
                FloatTxt.s.Init(val, x, screenY, C.myOrange, 0.5f, 64);
            }
        }
        else
        {
            tapBuilding.transform.Find("Slider").FindChild("Foreground").GetComponent<Image>().color = C.myOrange;
            if (MenuControl.s.curState == C.MenuStates.Buildings || MenuControl.s.curState == C.MenuStates.Upgrades)
            {
                FloatTxt.s.Init(val, x, screenY, C.myOrange, 1, 42);
            }
        }

        // One dark matter drops with odds of 1 in 3600 / (1 + Luck/100), truncated to an int; Luck
        // 100 gives 1 in 1800.
        if (UnityEngine.Random.Range(0, (int)(3600 / (1 + Controller.artifacts[C.A.Luck].effect / 100))) == 0)
            Controller.ChangeDarkMatter(1);
        Controller.addMatter(val);
        // Every tap of a tick adds to that tick's slot.
        tapgainArray[Controller.timer % 50] += val;
    }

    /// <summary>
    /// Positive add is a gain; negative add spends points silently.
    /// </summary>
    public void changeUpgradePoints(int add)
    {
        if (add > 0)
        {
            // The loop bound is the original count, so bonus points don't roll for further
            // bonuses. With add 5 and Improv 20, each of the 5 rolls has a 20% chance to add one.
            int value = add;
            for (int i = 0; i < value; i++)
            {
                if (Controller.artifacts[C.A.Improv].effect > UnityEngine.Random.Range(0, 100))
                    add += 1;
            }
            Toast.s.CreateToast("+" + add + " upgrade points", 2);
            if (Music.s.vibrationOn)
                Handheld.Vibrate();
        }

        Player.upgradePoints += add;
        // The label is found by object name on every change.
        GameObject.Find("UpgradePoints").GetComponent<Text>().text = "Upgrades: " + Player.upgradePoints;
        SetUpgradeBtInfo();
        // Re-gates the middle button against the new point total.
        checkUpgradeActivatable();
    }

    public void SetUpgradeBtInfo()
    {
        if (Player.upgradePoints > 0)
        {
            upgradeBtInfo.SetActive(true);
            // The badge shows the point count only while it is positive.
            upgradeBtInfo.GetComponentInChildren<Text>().text = string.Empty + Player.upgradePoints;
        }
        else
            upgradeBtInfo.SetActive(false);
    }

    public void resetChoiceTxts()
    {
        // The middle button doubles as the unlock prompt until a draw fills the three choices.
        upgrade1Bt.GetComponentInChildren<Text>().text = "-";
        upgrade2Bt.GetComponentInChildren<Text>().text = "Unlock\nUpgrades";
        upgrade3Bt.GetComponentInChildren<Text>().text = "-";
        upgrade1Bt.GetComponent<Button>().interactable = false;
        upgrade2Bt.GetComponent<Button>().interactable = false;
        upgrade3Bt.GetComponent<Button>().interactable = false;
        // Must come after disabling all three, so that the middle button is re-enabled when points
        // allow.
        checkUpgradeActivatable();
    }

    public void TapBt()
    {
        // Shrinks the tap target to 90%; resetScale restores it after 0.1 s. StartCoroutine is
        // called by name, so that string must match the method name.
        tapTarget.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 0.9f);
        StartCoroutine("resetScale");
        Tap(false);
    }

    IEnumerator resetScale()
    {
        yield return new WaitForSeconds(0.1f);
        tapTarget.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Relies on the middle button, gated by checkUpgradeActivatable, to ensure enough points
    /// remain.
    /// </summary>
    public void ActivateUpgrade()
    {
        upgrade1Bt.GetComponent<Button>().interactable = true;
        upgrade2Bt.GetComponent<Button>().interactable = true;
        upgrade3Bt.GetComponent<Button>().interactable = true;
        // Set before the point change, so the checkUpgradeActivatable call inside
        // changeUpgradePoints leaves the now-enabled middle button alone.
        upgrading = true;
        if (upgradeOption == C.UpgradeOption.One)
        {
            upgradeRemainer = 1;
            changeUpgradePoints(-1);
        }
        else if (upgradeOption == C.UpgradeOption.Five)
        {
            upgradeRemainer = 5;
            changeUpgradePoints(-5);
        }
        else if (upgradeOption == C.UpgradeOption.Twentyfive)
        {
            upgradeRemainer = 25;
            changeUpgradePoints(-25);
        }
        else if (upgradeOption == C.UpgradeOption.Max)
        {
            // Max spends every remaining point at once.
            upgradeRemainer = Player.upgradePoints;
            changeUpgradePoints(-Player.upgradePoints);
        }

        // The three draws are independent, so two or all three choices can be the same upgrade.
        for (int i = 0; i < 3; i++)
        {
            int randomUpgrade = UnityEngine.Random.Range(0, C.UPGRADES);
            choices[i] = randomUpgrade;
            // Labels are written through the objects named "Option1Bt" to "Option3Bt", found by
            // name.
            GameObject.Find("Option" + (i + 1) + "Bt").GetComponentInChildren<Text>().text = Controller.upgrades[randomUpgrade].buttonTxt;
        }
        // Saves after the points are spent and the choices drawn.
        SaveLoad.LocalSave();
    }

    public void gemBt()
    {
        amethyst.GetComponent<Animator>().SetBool("show", false);
        amethyst.interactable = false;
        // Range with int bounds excludes the upper end, so the cooldown is 150..209 with ads
        // removed and 120..179 without.
        if (Player.adsRemoved)
            PlayAd.adCooldown = 180 + UnityEngine.Random.Range(-30, 30);
        else
            PlayAd.adCooldown = 150 + UnityEngine.Random.Range(-30, 30);
        // The rate offer takes precedence once the player hasn't rated, has over 100000 matter
        // this run and rateWaiter has run out.
        if (!Controller.rated && Player.matterThisRun > 100000 && OfferPanel.rateWaiter <= 0)
            OfferPanel.s.openPanel(C.Offer.Rate);
        else
        {
            // Otherwise each of the five offers has an equal 1-in-5 chance.
            int random = UnityEngine.Random.Range(0, 5);
            if (random == 0)
                OfferPanel.s.openPanel(C.Offer.DarkMatter);
            else if (random == 1)
                OfferPanel.s.openPanel(C.Offer.Matter);
            else if (random == 2)
                OfferPanel.s.openPanel(C.Offer.Speed);
            else if (random == 3)
                OfferPanel.s.openPanel(C.Offer.Prod);
            else
                OfferPanel.s.openPanel(C.Offer.Tap);
        }
    }

    public void ChangeBuyBt()
    {
        if (buyOption == C.BuyOption.One)
        {
            buyOption = C.BuyOption.Ten;
            BuyOptionBt.GetComponentInChildren<Text>().text = "X10";
            for (int i = 0; i < C.BUILDINGS; i++)
            {
                Controller.buildings[i].GO.transform.Find("Cost").transform.Find("Info").GetComponent<Text>().text = "Buy 10";
                TapBuilding.TF.Find("Cost").transform.Find("Info").GetComponent<Text>().text = "Buy 10";
            }
        }
        else if (buyOption == C.BuyOption.Ten)
        {
            buyOption = C.BuyOption.Hundred;
            BuyOptionBt.GetComponentInChildren<Text>().text = "X100";
            for (int i = 0; i < C.BUILDINGS; i++)
            {
                Controller.buildings[i].GO.transform.Find("Cost").transform.Find("Info").GetComponent<Text>().text = "Buy 100";
                TapBuilding.TF.Find("Cost").transform.Find("Info").GetComponent<Text>().text = "Buy 100";
            }
        }
        else if (buyOption == C.BuyOption.Hundred)
        {
            // Max leaves the Info labels showing "Buy 100".
            buyOption = C.BuyOption.Max;
            BuyOptionBt.GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            buyOption = C.BuyOption.One;
            BuyOptionBt.GetComponentInChildren<Text>().text = "X1";
            for (int i = 0; i < C.BUILDINGS; i++)
            {
                Controller.buildings[i].GO.transform.Find("Cost").transform.Find("Info").GetComponent<Text>().text = "Buy";
                TapBuilding.TF.Find("Cost").transform.Find("Info").GetComponent<Text>().text = "Buy";
            }
        }
        // Building and tap texts refresh so their costs match the new purchase amount.
        for (int i = 0; i < C.BUILDINGS; i++)
        {
            Controller.buildings[i].updateTxt();
        }
        TapBuilding.updateTapBuilding();
    }

    public void ChangeUpgradeBt()
    {
        switch (upgradeOption)
        {
            case C.UpgradeOption.One:
                upgradeOption = C.UpgradeOption.Five;
                UpgradeOptionBt.GetComponentInChildren<Text>().text = "X5";
                break;
            case C.UpgradeOption.Five:
                upgradeOption = C.UpgradeOption.Twentyfive;
                UpgradeOptionBt.GetComponentInChildren<Text>().text = "X25";
                break;
            case C.UpgradeOption.Twentyfive:
                upgradeOption = C.UpgradeOption.Max;
                UpgradeOptionBt.GetComponentInChildren<Text>().text = "MAX";
                break;
            case C.UpgradeOption.Max:
                upgradeOption = C.UpgradeOption.One;
                UpgradeOptionBt.GetComponentInChildren<Text>().text = "X1";
                break;
        }

        // A new mode changes how many points the middle button needs.
        checkUpgradeActivatable();
    }

    public void checkUpgradeActivatable()
    {
        // Only the middle button is gated here, and only while no choice is pending.
        if (!upgrading)
        {
            // One and Max need a single point, Five needs 5, Twentyfive needs 25; 4 points in Five
            // mode leave the button disabled.
            if (upgradeOption == C.UpgradeOption.One || upgradeOption == C.UpgradeOption.Max)
            {
                if (Player.upgradePoints > 0)
                    upgrade2Bt.GetComponent<Button>().interactable = true;
                else
                    upgrade2Bt.GetComponent<Button>().interactable = false;
            }
            else if (upgradeOption == C.UpgradeOption.Five)
            {
                if (Player.upgradePoints >= 5)
                    upgrade2Bt.GetComponent<Button>().interactable = true;
                else
                    upgrade2Bt.GetComponent<Button>().interactable = false;
            }
            else if (upgradeOption == C.UpgradeOption.Twentyfive)
            {
                if (Player.upgradePoints >= 25)
                    upgrade2Bt.GetComponent<Button>().interactable = true;
                else
                    upgrade2Bt.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// k indexes choices 0..2. The middle button (k 1) starts a draw when nothing is pending;
    /// otherwise any button applies its drawn upgrade.
    /// </summary>
    public void upgradeSelectionBt(int k)
    {
        if (k == 1 && !upgrading)
            ActivateUpgrade();
        else
        {
            int selectedUpgrade = choices[k];
            // Adds increase once per point spent: increase 2 with upgradeRemainer 5 adds 10.
            Controller.upgrades[selectedUpgrade].effect += Controller.upgrades[selectedUpgrade].increase * upgradeRemainer;
            Controller.upgrades[selectedUpgrade].update();
            // Prod and Cost changes also affect the tap building, so it is refreshed.
            if (selectedUpgrade == C.U.Prod)
                TapBuilding.updateTapBuilding();
            else if (selectedUpgrade == C.U.Cost)
                TapBuilding.updateTapBuilding();

            for (int i = 0; i < C.BUILDINGS; i++)
            {
                Controller.buildings[i].updateTxt();
            }
            // Cleared before resetChoiceTxts so that its gating call can re-enable the middle
            // button.
            upgrading = false;
            resetChoiceTxts();
        }
    }

    public void downBt()
    {
        tapMinimized = !tapMinimized;
        // Maximizing the tap target and shrinking both panels are done together through their
        // "maximized" animator flags.
        if (!tapMinimized)
        {
            tapTarget.GetComponent<Animator>().SetBool("maximized", true);
            GameObject.Find("BuildingsPanel").GetComponent<Animator>().SetBool("maximized", false);
            GameObject.Find("UpgradesPanel").GetComponent<Animator>().SetBool("maximized", false);
        }
        else
        {
            tapTarget.GetComponent<Animator>().SetBool("maximized", false);
            GameObject.Find("BuildingsPanel").GetComponent<Animator>().SetBool("maximized", true);
            GameObject.Find("UpgradesPanel").GetComponent<Animator>().SetBool("maximized", true);
        }
    }

    public void TutorialBtClick()
    {
        // Restarts the tutorial from its first step, shows the overlay and saves that progress.
        Tutorial.progress = 0;
        Tutorial.s.halfTransparent.SetActive(true);
        Tutorial.s.ExplainMatter();
        SaveLoad.LocalSave();
    }
}
