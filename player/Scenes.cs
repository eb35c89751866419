// The scenes of the game as the player host builds them: the project ships no scene, so each scene is
// one GameObject for each of the game's MonoBehaviours, named as the code finds them, added in an
// order that gives each Awake what it reads. The engine stand-in finds or makes the rest.
using System;
using UnityEngine;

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

    /// <summary>The scene loader: "Splash", or any other name for the main scene.</summary>
    public static void Load(string scene)
    {
        if (scene == "Splash")
        {
            GameObject.Find("Splash").AddComponent<Splash>();
            GameObject.Find("VersionCheck").AddComponent<VersionCheck>();
            return;
        }
        var music = GameObject.Find("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<AudioSource>();
        foreach (var (type, name) in Main)
            GameObject.Find(name).AddComponent(type);
    }
}
