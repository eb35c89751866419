/*
 * Sets up and drives the game's core state, keeping buildings, upgrades and artifacts in static
 * arrays that other code reads directly. Awake fills the upgrade and artifact tables, creates a
 * Building per entry, loads the save, instantiates the scene objects, then refreshes menus and
 * notifications, so that order matters. Update ticks every building each frame, while the static
 * helpers change Player's currencies and find upgrade-point goals in Constants.C.upgradePointList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class Controller : MonoBehaviour {
    /// <summary>
    /// Singleton set first in Awake, so code called later in Awake can reach this instance.
    /// </summary>
    public static Controller s;

    public GameObject buildingPrefab;
    public GameObject upgradePrefab;
    public GameObject artifactPrefab;
    public Sprite pointer;
    public Sprite[] colliders = new Sprite[Constants.C.BUILDINGS];
    
    public static Building[] buildings = new Building[Constants.C.BUILDINGS];
    public static Artifact[] artifacts = new Artifact[Constants.C.ARTIFACTS];
    public static Upgrade[] upgrades = new Upgrade[Constants.C.UPGRADES];
    /// <summary>
    /// Stays at -1 until some other code records a purchase.
    /// </summary>
    public static int highestBought = -1;
    public static bool rated = false;
    /// <summary>
    /// Counts FixedUpdate steps since the class loaded; never reset here.
    /// </summary>
    public static int timer = 0;

    public static string email = string.Empty;

    void Awake () {
        s = this;
        // The last argument matches the percentage in the label, for example 15 for "+15% ".
        upgrades [0] = new Upgrade (0, "+15% ", "C.U.ProdBt", "C.U.Prod", 15);
        upgrades [1] = new Upgrade (1, "+10% ", "C.U.SpeedBt", "C.U.Speed", 10);
        upgrades [2] = new Upgrade (2, "-20% ", "C.U.CostBt", "C.U.Cost", 20);
        upgrades [3] = new Upgrade (3, "+1% ", "C.U.TapCritBt", "C.U.TapCrit", 1);
        upgrades [4] = new Upgrade (4, "+20% ", "C.U.TapCritProdBt", "C.U.TapCritProd", 20);
        upgrades [5] = new Upgrade (5, "+1% ", "C.U.ColCritBt", "C.U.ColCrit", 1);
        upgrades [6] = new Upgrade (6, "+20% ", "C.U.ColCritProdBt", "C.U.ColCritProd", 20);
        upgrades [7] = new Upgrade (7, "+.5% ", "C.U.TimeCritBt", "C.U.TimeCrit", .5);
        upgrades [8] = new Upgrade (8, "+10% ", "C.U.TimeCritProdBt", "C.U.TimeCritProd", 10);
        
        artifacts [0] = new Artifact (0, "Heavenly Hand", "Enhances the production of tapping by $%", 10, 1.15);
        artifacts [1] = new Artifact (1, "Gravity Orb", "Enhances the production of collisions by $%", 10, 1.175);
        artifacts [2] = new Artifact (2, "Strange Matter", "Increases the cost denominator by $%", 15, 1.35);
        artifacts [3] = new Artifact (3, "Gesture Of Velocity", "Increases the speed of colliders by $%", 10, 1.525);
        artifacts [4] = new Artifact (4, "Circle Of Eternity", "Increases the efficiency of accumulating frozen time by $%", 1, 1.6);
        artifacts [5] = new Artifact (5, "Gods Deftness", "Increases the chance of buying a collider twice by $%", .5, 3.875);
        artifacts [6] = new Artifact (6, "Realm Of Riches", "Increases the amount of antimatter you get when resetting by $%", 1, 1.575);
        artifacts [7] = new Artifact (7, "Swift Start", "Start with $ matter in a new run", 100, 1.725);
        artifacts [8] = new Artifact (8, "Godly Cleverness", "Increases the chance of getting two upgrade points by $%", 1, 2.475);
        artifacts [9] = new Artifact (9, "Realm Of Knowledge", "Start with $ upgrades in a new run", 1, 1.9);
        artifacts [10] = new Artifact (10, "Celestial Plans", "Makes divine power upgrades $% cheaper", 1, 1.55);
        artifacts [11] = new Artifact (11, "Concept Of Eternity", "Increases your maximum freeze time by $ hours", 1, 5.25);
        artifacts [12] = new Artifact (12, "Laurel Of Luck", "Increases the chance of creating Dark Matter when tapping by $% (1/3600 basechance)", 1, 2.525);
        artifacts [13] = new Artifact (13, "Divine Fist", "Increases the chance of mighty taps by $%", 1, 3.4);
        artifacts [14] = new Artifact (14, "Divine Finger", "Increases the matter from mighty taps by $%", 10, 2.1);
        artifacts [15] = new Artifact (15, "Divine Will", "Increases the chance of mighty collisions by $%", 1, 3.425);
        artifacts [16] = new Artifact (16, "Divine Determination", "Increases the production of mighty collisions by $%", 10, 2.125);
        artifacts [17] = new Artifact (17, "Rapid Decision", "Increases the chance of rapid collisions by $%", .5, 3.525);
        artifacts [18] = new Artifact (18, "Agile Momentum", "Increases the speed of rapid collisions by $%", 5, 2.225);
        artifacts [19] = new Artifact (19, "Divine Gift", "Gives a chance to get matter refunded when creating colliders by $%", .5, 4.875);
        artifacts [20] = new Artifact (20, "Anachronism", "Grants $ minutes of warp time on collapse", 1, 3.875);

        // Runs before the loop below, which reads Constants.C.names for each building.
        Constants.C.addToList ();
        for (int i = 0; i < Constants.C.BUILDINGS; i++) {
            buildings [i] = new Building (i, Constants.C.names [i]);
        }
        // The save is loaded only after every upgrade, artifact and building exists, and before
        // the scene objects and menus are set up from them.
        SaveLoad.Load ();
        initObjects ();
        if (Player.adsRemoved) {
            ShopMenu.removeAds ();
        }
        PrestigeMenu.checkArtifacts ();
        PrestigeMenu.UpdateArtifactInfo ();
        NotificationManager.CancelAll ();
        HomeMenu.connectGPG ();
        IngameMenu.s.SetUpgradeBtInfo ();
        IngameMenu.s.checkUpgradeActivatable ();
        // When the version check reports an old build, play is diverted to the Update menu and the
        // old version is reported by mail.
        if (VersionCheck.outdated) {
            MenuControl.s.ChangeMenu(Constants.C.MenuStates.Update);
            print(VersionCheck.appVer);
            Mail.mail("Update","Game has to be updated from "+VersionCheck.appVer);
        }
        // Sign-in starts last, after all local setup.
        StartCoroutine(GPGLogin());
    }
    
    void Start () {
    }
    
    void Update () {
        foreach (Building b in buildings){
            b.tick ();
        }
    }
    
    void FixedUpdate () {
        timer++;
    }
    
    public static int GetScore(){
        // Total owned across the tap building and every building; Database.Store sends this as the
        // score.
        int result = TapBuilding.owned;
        foreach(Building b in buildings){
            result += b.owned;
        }
        return result;
    }

    IEnumerator GPGLogin()
    {
        // Two seconds pass before sign-in; the callback ignores whether it succeeded.
        yield return new WaitForSeconds(2);
        Social.localUser.Authenticate((bool success) => {
        });
    }

    public void initObjects(){
        for (int i = 0; i < Constants.C.BUILDINGS; i++) {
            // Each GO must be assigned before build(i) is called on that object.
            buildings [i].GO = Instantiate (buildingPrefab);
            buildings [i].build (i);
        }
        // A normalized position of 1 scrolls the buildings list to its top.
        MenuControl.s.buildingsPanel.GetComponentInChildren<ScrollRect> ().verticalNormalizedPosition = 1f;
        for (int i = 0; i < Constants.C.UPGRADES; i++) {
            upgrades [i].GO = Instantiate (upgradePrefab);
            upgrades [i].build (i);
        }
        for (int i = 0; i < Constants.C.ARTIFACTS; i++) {
            artifacts [i].GO = Instantiate (artifactPrefab);
            artifacts [i].build (i);
        }
    }
    
    public static void addMatter (double add) {
        // Every gain adds to the current balance, the all-time total and this run's total alike.
        Player.matter += add;
        Player.matterAlltime += add;
        Player.matterThisRun += add;
    }
    
    public static void ChangeAntimatter (double add) {
        Player.antimatter += add;
        Player.antimatterAlltime += add;
        // After the balances change, prestige upgrades are rechecked for affordability.
        PrestigeMenu.s.CheckUpgradable ();
    }

    public static void ChangeDarkMatter(double amount){
        Player.darkmatter += amount;
        Toast.s.CreateToast ("+"+amount+" dark matter",5);
        Music.s.PlayDarkMatter ();
    }
    
    public static bool checkUpgradePoint(int owned){
        // True only when owned equals an entry exactly, not when it passes one.
        if (Constants.C.upgradePointList.Contains (owned))
            return true;
        return false;
    }
    
    /// <summary>
    /// Returns the first list entry greater than owned. The list must be ascending and hold an
    /// entry above owned. With a list starting 10, 25, 50 and owned 25, goal takes 10, 25 and then
    /// 50, so the result is 50.
    /// </summary>
    public static int findNextGoal(int owned){
        int goal = 0;
        int i = 0;
        while (goal <= owned) {
            goal = Constants.C.upgradePointList [i];
            i++;
        }
        return goal;
    }
    
    /// <summary>
    /// Returns the largest list entry not above owned, or 0 if owned is below the first entry. With
    /// 10, 25, 50 and owned 25, the loop stops with i at 3 and returns entry 1, which is 25; with
    /// owned 5, i is 1 and the result is 0.
    /// </summary>
    public static int findExistingGoal(int owned){
        int goal = 0;
        int i = 0;
        while (goal <= owned) {
            goal = Constants.C.upgradePointList [i];
            i++;
        }
        if (i == 1)
            return 0;
        return Constants.C.upgradePointList [i - 2];
    }
}
