// The scenes of the game as the player host builds them: the project ships no scene, so each scene is
// one GameObject for each of the game's MonoBehaviours, named as the code finds them, added in an
// order that gives each Awake what it reads. The engine stand-in finds or makes the rest. As the
// scene does, it binds fields whose object has another name and wires buttons to their handlers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    static readonly (Type type, string name)[] Main =
    {
        (typeof(Converter), "Converter"), (typeof(Toast), "Toast"), (typeof(Music), "Music"),
        (typeof(MenuControl), "MenuControl"), (typeof(IngameMenu), "IngameMenu"), (typeof(HomeMenu), "HomeMenu"),
        (typeof(PrestigeMenu), "PrestigeMenu"), (typeof(ShopMenu), "ShopMenu"), (typeof(AbilityMenu), "AbilityMenu"),
        (typeof(OfferPanel), "OfferPanel"), (typeof(NamePanel), "NamePanel"), (typeof(InfoPanel), "InfoPanel"),
        (typeof(UltimatumPanel), "UltimatumPanel"), (typeof(DailyReward), "DailyReward"), (typeof(Stats), "Stats"),
        (typeof(Feedback), "Feedback"), (typeof(WarningMenu), "WarningMenu"), (typeof(Tutorial), "Tutorial"),
        (typeof(TutorialEntry), "TutorialEntry"), (typeof(FloatTxt), "FloatTxt"), (typeof(IdleReward), "Idle"),
        (typeof(PlayAd), "AdSystem"), (typeof(GoogleAds), "GoogleAds"), (typeof(Shop), "Shop"),
        (typeof(Database), "Database"), (typeof(SaveLoad), "SaveLoad"), (typeof(Mail), "Mail"),
        (typeof(MeasurePerf), "MeasurePerf"), (typeof(KeyboardInput), "KeyboardInput"), (typeof(ClickSound), "ClickSound"),
        (typeof(TapTargetSound), "TapTarget"), (typeof(Controller), "Controller"), (typeof(TapBuilding), "TapBuilding"),
    };

    /// <summary>Each button the scene wires, by path, and its handler as a player types it.</summary>
    static readonly (string button, string handler)[] Wiring =
    {
        ("BuildingsBt", "MenuControl.buildingBtClick"), ("UpgradesBt", "MenuControl.upgradeBtClick"),
        ("PrestigeBtIngame", "MenuControl.prestigeBtClick"), ("AbilitiesBt", "MenuControl.abilityBtClick"),
        ("ShopBt", "MenuControl.shopBtClick"), ("OptionsBtIngame", "MenuControl.optionsBtClick"),
        ("BackBtOptions", "MenuControl.backBtClick"), ("DailyReward/ClaimBt", "DailyReward.claimBt"),
        ("Save", "HomeMenu.CloudSaveBt"), ("RestorePurchases", "ShopMenu.CloudRestoreBt"), ("MailBt", "Feedback.MailBt"),
        ("Idle", "IdleReward.ToggleBt"), ("Amethyst", "IngameMenu.gemBt"), ("Option1Bt", "IngameMenu.upgradeSelectionBt 0"),
        ("Option2Bt", "IngameMenu.upgradeSelectionBt 1"), ("Option3Bt", "IngameMenu.upgradeSelectionBt 2"),
        ("PrestigeNowBt", "PrestigeMenu.prestigeNowBt"), ("BuyArtifactBt", "PrestigeMenu.buyArtifactBt"),
        ("DecideBt", "UltimatumPanel.DecideBt"), ("AscendBt", "UltimatumPanel.AscendBt"),
        ("Accept", "OfferPanel.acceptOffer"), ("Deny", "OfferPanel.denyOffer"),
    };

    /// <summary>The wired button of each handler in the loaded scene.</summary>
    public static Dictionary<string, Button> wired = new Dictionary<string, Button>();

    /// <summary>The scene loader: "Splash", or any other name for the main scene.</summary>
    public static void Load(string scene)
    {
        wired.Clear();
        if (scene == "Splash")
        {
            GameObject.Find("Splash").AddComponent<Splash>();
            GameObject.Find("VersionCheck").AddComponent<VersionCheck>();
            return;
        }
        var music = GameObject.Find("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<AudioSource>();
        for (int i = 1; i <= 3; i++)
            Engine.bindings["IngameMenu.upgrade" + i + "Bt"] = "Option" + i + "Bt";
        Engine.bindings["MenuControl.prestigeBt"] = "PrestigeBtIngame";
        foreach (var (type, name) in Main)
            GameObject.Find(name).AddComponent(type);
        foreach (var (path, handler) in Wiring)
        {
            var button = At(path).GetComponent<Button>();
            var words = handler.Split(' ');
            button.onClick.AddListener(() => Program.Invoke(words[0], words.Length > 1 ? words[1] : null));
            wired[handler] = button;
        }
    }

    /// <summary>The object at NAME or NAME/CHILD, made when missing, as the scene holds it before the code first looks it up.</summary>
    public static GameObject At(string path)
    {
        var names = path.Split('/', 2);
        var go = GameObject.Find(names[0]);
        return names.Length > 1 ? go.transform.Find(names[1]).gameObject : go;
    }
}
