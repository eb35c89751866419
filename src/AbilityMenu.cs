/*
 * Runs the abilities screen, where dark matter buys timed doubling boosts, an instant batch of
 * matter and stacking auto-tap levels. Button handlers spend Player.darkmatter and add to three
 * static tick counters. FixedUpdate counts the counters down, and the static get*Boost methods
 * return 2 while a counter is positive. Update refreshes labels and button states only while the
 * Abilities menu is the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using I2.Loc;
using System;

public class AbilityMenu : MonoBehaviour {
	public GameObject harderCollision;
	public GameObject autoTap;
	public GameObject fasterCollision;
	public GameObject betterTap;
    public GameObject matter;
    public GameObject darkmatterLb;
    /// <summary>
    /// Counted in FixedUpdate ticks. doubleSpeedTimer goes on to -1 after expiring, so its expiry
    /// handling runs once.
    /// </summary>
    public static int doubleSpeedTimer = 0, doubleProdTimer = 0, doubleTapTimer = 0;
    /// <summary>
    /// ABILITYDURATION is in ticks: getTime shows 30000 ticks as 600 s, that is "10m 0s".
    /// </summary>
    private const int ABILITYCOST = 10, AUTOTAPCOST = 200, ABILITYDURATION = 30000;
    /// <summary>
    /// The next auto-tap level costs (autotapping + 1) * AUTOTAPCOST, so level 0 costs 200 and
    /// level 2 costs 600.
    /// </summary>
    public static int autotapping;

    // Use this for initialization
    void Awake () {
	}

	void Start () {
        autoTap.GetComponentInChildren<LocalizationParamsManager>().SetParameterValue("dm",Converter.Convert((autotapping+1)* AUTOTAPCOST),true);
        // Restarts the auto-tap coroutine on load only when at least one level was bought before.
        if (autotapping > 0) {
			StartCoroutine (IngameMenu.s.AutoTap ());
		}
	}

	// Update is called once per frame
	void Update () {
		if (MenuControl.s.curState != Constants.C.MenuStates.Abilities) {
			return;
		}
        darkmatterLb.GetComponent<Text>().text = Converter.Convert(Player.darkmatter);
        autoTap.GetComponent<Button>().interactable = Player.darkmatter >= (autotapping + 1) * AUTOTAPCOST ? true : false;
		matter.GetComponentInChildren<LocalizationParamsManager> ().SetParameterValue ("MATTER", Converter.Convert((IngameMenu.totalPerSec * 60) + TapBuilding.getProd()*300),true);
        harderCollision.transform.Find("Time").GetComponent<Text>().text = getTime(doubleProdTimer);
        fasterCollision.transform.Find("Time").GetComponent<Text>().text = getTime(doubleSpeedTimer);
        betterTap.transform.Find("Time").GetComponent<Text>().text = getTime(doubleTapTimer);
        UpdateButtons ();
	}
    void FixedUpdate() {
        if (doubleSpeedTimer > 0) {
            doubleSpeedTimer -= 1;
        } else if (doubleSpeedTimer == 0) {
            foreach (Building b in Controller.buildings) {
                b.recalcTime();
                b.updateTxt();
            }
            doubleSpeedTimer -= 1;
        }
        if (doubleProdTimer > 0) {
            doubleProdTimer -= 1;
        } 
        if (doubleTapTimer > 0) {
            doubleTapTimer -= 1;
        }
    }

    /// <summary>
    /// Converts ticks to text at 50 ticks per second. For example, 186250 ticks is 3725 s, which
    /// gives "1h 2m 5s". Zero days, hours or minutes are left out, but seconds always show.
    /// </summary>
    string getTime(int ticks) {
        int seconds = ticks / 50;
        int days = seconds / (24 * 60 * 60);
        int hours = (seconds - days * 24 * 60 * 60) / (60 * 60);
        int min = (seconds - days * 24 * 60 * 60 - hours * 60 * 60) / 60;
        int s = seconds - days * 24 * 60 * 60 - hours * 60 * 60 - 60 * min;
        string retVal = string.Empty;
        if (days > 0) {
            retVal += days + "d ";
        }
        if (hours > 0) {
            retVal += hours + "h ";
        }
        if (min > 0) {
            retVal += min + "m ";
        }
        retVal += s + "s";
        return retVal;
    }
	void UpdateButtons (){

        // Every fixed-cost ability button shares the same rule: it is enabled once darkmatter
        // reaches ABILITYCOST.
        matter.GetComponent<Button>().interactable = Player.darkmatter >= ABILITYCOST ? true : false;
		harderCollision.GetComponent<Button> ().interactable = Player.darkmatter >= ABILITYCOST ? true : false;
		fasterCollision.GetComponent<Button>().interactable = Player.darkmatter >= ABILITYCOST ? true : false;
		betterTap.GetComponent<Button> ().interactable = Player.darkmatter >= ABILITYCOST ? true : false;
	}

	public void matterBt(){
		if (Player.darkmatter >= ABILITYCOST) {
			Player.darkmatter -= ABILITYCOST;
            // Grants the same amount that Update shows on the matter button: a minute of total
            // production plus 300 taps.
            Controller.addMatter((IngameMenu.totalPerSec*60) + TapBuilding.getProd()*300);
		}
	}

    public void hardCollisionsBtClick()
    {
        if (Player.darkmatter >= ABILITYCOST)
        {
            Player.darkmatter -= ABILITYCOST;
            // Adds to the remaining time, so buying again while the boost is active extends it.
            doubleProdTimer += ABILITYDURATION;
        }
        for (int i = 0; i < Constants.C.BUILDINGS; i++) {
            Controller.buildings[i].updateTxt();
        }
		TapBuilding.updateTapBuilding ();
    }

	public void autoTapBt(){
		if (Player.darkmatter >= (autotapping + 1) * AUTOTAPCOST) {
			Player.darkmatter -= (autotapping + 1) * AUTOTAPCOST;
            autotapping++;
            autoTap.GetComponentInChildren<LocalizationParamsManager>().SetParameterValue("dm", Converter.Convert((autotapping + 1) * AUTOTAPCOST), true);
            // The coroutine is started only on the first purchase. Later purchases only raise
            // autotapping.
            if (autotapping == 1)
            {
				StartCoroutine (IngameMenu.s.AutoTap ());
			}
		}
	}

    public void fasterCollisionsBtClick()
    {
        if (Player.darkmatter >= ABILITYCOST)
        {
            Player.darkmatter -= ABILITYCOST;
            doubleSpeedTimer += ABILITYDURATION;
        }
        for (int i = 0; i < Constants.C.BUILDINGS; i++) {
            Controller.buildings[i].updateTxt();
        }
    }

    public void betterTapsBtClick()
    {
        if (Player.darkmatter >= ABILITYCOST) {
            Player.darkmatter -= ABILITYCOST;
            doubleTapTimer += ABILITYDURATION;
        }
		TapBuilding.updateTapBuilding ();
		if (PlayGamesPlatform.Instance.IsAuthenticated ()) {
			// Reports the achievement as fully complete on every click while signed in. A failed
			// report is sent by mail.
			Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER", 100.0, (bool success) => {
				if (success == false){
					Mail.mail ("Achievement", "TapBoost failed");
				}});
		}
    }

    /// <summary>
    /// Multipliers read elsewhere: each getter returns 2 while its timer is positive and 1
    /// otherwise.
    /// </summary>
    public static double getProdBoost()
    {
        if (doubleProdTimer > 0)
        {
            return 2;
        }
        return 1;
    }

    public static double getSpeedBoost()
    {
        if (doubleSpeedTimer > 0)
        {
            return 2;
        }
        return 1;
    }

    public static double getTapBoost()
    {
        if (doubleTapTimer > 0)
        {
            return 2;
        }
        return 1;
    }

}
