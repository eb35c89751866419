/*
 * Persists the game as a Save5 snapshot that is XML-serialized, passed through AES.Encrypt,
 * Base64-encoded and stored under the "Save" PlayerPrefs key. FixedUpdate autosaves through
 * LocalSave on a step counter. Loading runs the other way: Load chooses between a file at the save
 * path and the preference, and actualLoad decrypts and deserializes. Save5.loadContent then writes
 * the saved values back into the static state of Player, Controller, IdleReward, TapBuilding,
 * AbilityMenu, DailyReward, Tutorial and IngameMenu before postLoad refreshes the UI.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Xml;
using UnityEngine.UI;

public class SaveLoad : MonoBehaviour
{
    public static string fileName = "/idleuniverse.dat";

    /// <summary>
    /// Counts fixed steps. The first autosave comes after 750 and later ones every 1500, which is
    /// about 15 s and then 30 s at the default 0.02 s fixed timestep.
    /// </summary>
    private int savetimer = 750;

    private void FixedUpdate()
    {
        savetimer--;
        if(savetimer <= 0)
        {
            savetimer = 1500;
            LocalSave();
        }
    }

    public static string GetSaveFilePath()
    {
        // The path is stored in PlayerPrefs on first use, so later calls return the stored string
        // even if persistentDataPath changes.
        string saveFileLocation = PlayerPrefs.GetString("SaveLoc");
        if (string.IsNullOrEmpty(saveFileLocation))
        {
            saveFileLocation = Application.persistentDataPath + fileName;
            PlayerPrefs.SetString("SaveLoc", saveFileLocation);
            PlayerPrefs.Save();
        }
        return saveFileLocation;
    }

    public static byte[] PrepareSave()
    {
        var save = new Save5();
        save.saveContent();
        var serializer = new XmlSerializer(typeof(Save5));
        var stream = new MemoryStream();
        // XmlSerializer writes the public fields of Save5, including the building, upgrade and
        // artifact arrays it references.
        serializer.Serialize(stream, save);


        // The XML bytes go through AES.Encrypt, and LocalSave then Base64-encodes the result for
        // PlayerPrefs.
        return AES.Encrypt(stream.ToArray());
    }

    public static byte[] StringToByteArray(string str)
    {
        // Convert.FromBase64String throws FormatException on invalid text, and in Load this call
        // sits outside actualLoad's handlers.
        return Convert.FromBase64String(str);
    }

    public static string ByteArrayToString(byte[] arr)
    {
        return Convert.ToBase64String(arr);
    }

    public static void LocalSave()
    {
        string save = ByteArrayToString(PrepareSave());
        PlayerPrefs.SetString("Save", save);
        // PlayerPrefs.Save writes the preferences to storage now rather than at application exit.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Three cases. A file at the save path that loads is converted once into PlayerPrefs and
    /// removed; one that doesn't load is kept. Otherwise the "Save" preference is loaded. Otherwise
    /// nothing is loaded and the values already in memory stay.
    /// </summary>
    public static void Load()
    {
        if (File.Exists(GetSaveFilePath()) && actualLoad(File.ReadAllBytes(GetSaveFilePath())))
        {
            // Writes the state just loaded from the file into the "Save" preference, so the next
            // Load takes the PlayerPrefs branch.
            LocalSave();
            File.Delete(Application.persistentDataPath + fileName);
            Mail.mail("Saveconversion", "Had to delete .dat file.");
        }
        else if(PlayerPrefs.HasKey("Save"))
        {
            byte[] data = StringToByteArray(PlayerPrefs.GetString("Save"));
            actualLoad(data);
        }
        else
        {
            print("Didn't find savegame.");
        }
    }

    public static T Deserialize<T>(MemoryStream ms)

    {
        
        var serializer = new XmlSerializer(typeof(T));
        // With XmlResolver set to null, DTDs and external entities in the data are not resolved.
        // Malformed XML throws out to the caller.
        var reader = XmlReader.Create(ms, new XmlReaderSettings { XmlResolver = null });
        return (T)serializer.Deserialize(reader);
    }

    /// <summary>
    /// Only the Save5 layout is tried. If deserialization fails, nothing is applied, the values
    /// already in memory stay and false is returned.
    /// </summary>
    public static bool actualLoad(byte[] data)
    {

        try
        {
            // If decryption throws, the error is reported and the player is warned, but the
            // original bytes still go on to the deserializer.
            data = AES.Decrypt(data);
        }
        catch (Exception e)
        {
            Mail.mail("Decryption", "Decryption impossible: " + e);
            Toast.s.CreateToast("The decryption of your savegame failed. Please contact us for resolving the issue.", 10);
        }

        MemoryStream ms = new MemoryStream(data);
        ms.Seek(0, SeekOrigin.Begin);
        try
        {
            Save5 v5 = Deserialize<Save5>(ms);
            // loadContent runs inside the same try, so an exception while applying values also
            // returns false and keeps whatever fields were already written.
            v5.loadContent();
            return true;
        }
        catch (Exception)
        {
            Mail.mail("Loader", "nothing worked");
        }
        return false;
    }

    public static void WipeSave()
    {
        PlayerPrefs.DeleteKey("Save");
        PlayerPrefs.Save();
        // The preference is removed first, and the app then quits whether or not a file existed.
        if (File.Exists(GetSaveFilePath()))
        {
            File.Delete(Application.persistentDataPath + fileName);
        }
        Application.Quit();
    }

    public static void deleteSave()
    {
        // File.Delete does nothing when the file is absent.
        File.Delete(Application.persistentDataPath + fileName);
    }
}

[System.Serializable]
public class Save5
{
    /// <summary>
    /// saveContent writes this again, so every save carries 5.
    /// </summary>
    public int version = 5;
    public DateTime time;
    public int away;
    public double matter;
    public double antimatter;
    public double darkmatter;
    public double matterAllTime;
    public double matterThisRun;
    public double antimatterAllTime;
    public int upgradePoints;
    /// <summary>
    /// Three slots that stay -1 until the IngameMenu choices are copied in.
    /// </summary>
    public int[] choices = new int[3] { -1, -1, -1 };
    public int tutorialProgress;
    public string playerName;
    public int tapsDoneEver;
    public int highestEverBought;
    public int ultimatumLvl;
    public int ultimatumExp;
    public Building[] buildings;
    public Upgrade[] upgrades;
    public Artifact[] artifacts;
    public int doubleAntimatter;
    public bool removeAds;
    public int highestBought;
    public bool rated;
    public int tapOwned;
    public int tapUpgrades;
    public int autotapping;
    /// <summary>
    /// These three fields map to doubleProdTimer, doubleSpeedTimer and doubleTapTimer in
    /// AbilityMenu, respectively.
    /// </summary>
    public int hardCollisionTimer;
    public int fastCollisionTimer;
    public int betterTapTimer;

    public DateTime dailyRewardTime;
    public int rewardDay;

    public bool upgrading;
    public int upgradeRemainer;
    
    public float warpTime;
    public float warpedTime;

    public void saveContent()
    {
        version = 5;
        // Local time of the save, restored into IdleReward.time on load.
        this.time = DateTime.Now;
        this.away = IdleReward.away;
        this.warpTime = IdleReward.warpTime;
        this.warpedTime = IdleReward.warpedTime;

        this.matter = Player.matter;
        this.antimatter = Player.antimatter;
        this.darkmatter = Player.darkmatter;
        this.matterAllTime = Player.matterAlltime;
        this.matterThisRun = Player.matterThisRun;
        this.antimatterAllTime = Player.antimatterAlltime;
        this.doubleAntimatter = Player.doubleAntimatter;
        this.removeAds = Player.adsRemoved;
        this.upgradePoints = Player.upgradePoints;
        this.playerName = Player.name;
        this.tapsDoneEver = Player.tapsDoneEver;
        this.highestEverBought = Player.highestEverBought;
        this.ultimatumLvl = Player.ultimatumLvl;
        this.ultimatumExp = Player.ultimatumExp;

        // These arrays are assigned by reference, so serialization reflects the Controller objects
        // as they are when PrepareSave serializes right after.
        this.buildings = Controller.buildings;
        this.upgrades = Controller.upgrades;
        this.artifacts = Controller.artifacts;
        this.highestBought = Controller.highestBought;
        this.rated = Controller.rated;

        this.tapOwned = TapBuilding.owned;
        this.tapUpgrades = TapBuilding.tapUpgrades;
        this.autotapping = AbilityMenu.autotapping;
        this.hardCollisionTimer = AbilityMenu.doubleProdTimer;
        this.fastCollisionTimer = AbilityMenu.doubleSpeedTimer;
        this.betterTapTimer = AbilityMenu.doubleTapTimer;

        this.dailyRewardTime = DailyReward.dailyRewardTime;
        this.rewardDay = DailyReward.rewardDay;
        this.tutorialProgress = Tutorial.progress;
        this.choices[0] = IngameMenu.choices[0];
        this.choices[1] = IngameMenu.choices[1];
        this.choices[2] = IngameMenu.choices[2];
        this.upgrading = IngameMenu.upgrading;
        this.upgradeRemainer = IngameMenu.upgradeRemainer;
    }

    public void loadContent()
    {

        IdleReward.time = time;
        IdleReward.away = away;
        IdleReward.warpTime = warpTime;
        IdleReward.warpedTime = warpedTime;

        Player.matter = matter;
        Player.antimatter = antimatter;
        Player.darkmatter = darkmatter;
        Player.matterAlltime = matterAllTime;
        Player.matterThisRun = matterThisRun;
        Player.antimatterAlltime = antimatterAllTime;
        Player.doubleAntimatter = doubleAntimatter;
        Player.adsRemoved = removeAds;
        Player.upgradePoints = upgradePoints;
        Player.name = playerName;
        Player.tapsDoneEver = tapsDoneEver;
        Player.highestEverBought = highestEverBought;
        Player.ultimatumLvl = ultimatumLvl;
        Player.ultimatumExp = ultimatumExp;

        Controller.highestBought = highestBought;
        // Each saved entry is applied to the Controller slot at its own id, so the order in the
        // save doesn't matter, and slots with no saved entry keep their current values. A save
        // without this element leaves the array null, and this loop throws.
        foreach (Building building in buildings)
        {
            Controller.buildings[building.id].load(building);
        }
        foreach (Upgrade upgrade in upgrades)
        {
            Controller.upgrades[upgrade.id].load(upgrade);
        }
        foreach (Artifact artifact in artifacts)
        {
            Controller.artifacts[artifact.id].load(artifact);
        }
        // Runs after every artifact has been loaded, so each updateCost sees the loaded state of
        // all artifacts.
        foreach(Artifact artifact in artifacts)
        {
            Controller.artifacts[artifact.id].updateCost();
        }
        Controller.rated = rated;

        TapBuilding.owned = tapOwned;
        TapBuilding.tapUpgrades = tapUpgrades;
        AbilityMenu.autotapping = autotapping;
        AbilityMenu.doubleProdTimer = hardCollisionTimer;
        AbilityMenu.doubleSpeedTimer = fastCollisionTimer;
        AbilityMenu.doubleTapTimer = betterTapTimer;

        DailyReward.dailyRewardTime = dailyRewardTime;
        DailyReward.rewardDay = rewardDay;
        Tutorial.progress = tutorialProgress;
        IngameMenu.choices[0] = choices[0];
        IngameMenu.choices[1] = choices[1];
        IngameMenu.choices[2] = choices[2];
        IngameMenu.upgrading = upgrading;
        IngameMenu.upgradeRemainer = upgradeRemainer;
        postLoad();
    }

    public void postLoad()
    {
        // The sprite index is highestBought + 1, capped at 30: -1 gives 0, 12 gives 13, and 30
        // stays 30.
        GameObject.Find("TapTarget").GetComponent<Image>().sprite = Controller.s.colliders[System.Math.Min(30, Controller.highestBought + 1)];
        GameObject.Find("UpgradePoints").GetComponent<Text>().text = "Upgrades: " + Player.upgradePoints;
        // Recounted from the unlocked flags rather than saved, so it matches the loaded artifacts.
        PrestigeMenu.ownedArtifacts = 0;
        for (int i = 0; i < Constants.C.ARTIFACTS; i++)
        {
            if(Controller.artifacts[i].unlocked)
            {
                PrestigeMenu.ownedArtifacts++;
            }
        }
        PrestigeMenu.UpdateArtifactInfo();
        if (IngameMenu.upgrading)
        {
            IngameMenu.s.upgrade1Bt.GetComponent<Button>().interactable = true;
            IngameMenu.s.upgrade2Bt.GetComponent<Button>().interactable = true;
            IngameMenu.s.upgrade3Bt.GetComponent<Button>().interactable = true;
            for (int i = 0; i < 3; i++)
            {
                // Labels come from the saved choices, which must be valid upgrade indices here;
                // the default -1 would fail the array lookup.
                GameObject.Find("Option" + (i+1) + "Bt").GetComponentInChildren<Text>().text = Controller.upgrades[choices[i]].buttonTxt;
            }
            

        }
        // Warp values are reapplied only when both times are positive.
        if(IdleReward.warpedTime > 0 && IdleReward.warpTime > 0)
        {
            IdleReward.s.SetWarpValues();
        }
        if(Controller.highestBought == 30)
        {
            GameObject.Find("BlackFade").SetActive(false);
        }
    }


}
