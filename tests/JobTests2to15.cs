/*
 * Tests that play jobs 2 to 15 of the game through scripted input and simulated time, then check
 * matter, colliders, upgrades, collapse, divine powers, abilities, rewards, saving and the store
 * against UI text and static player state. Scripts run by World.Run call handlers by name or click
 * objects by path, and Engine.Run advances game seconds so production cycles, timers and scene
 * loads get their turn. StartWithOneCollider is the shared setup for tests that need income,
 * leaving one Quantum Foam and no matter.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class JobTests2to15
{
    /// <summary>A new game with one Quantum Foam bought, as a player's first purchase.</summary>
    internal static void StartWithOneCollider()
    {
        World.Start();
        Player.matter = 10;
        // A tenth of a second runs before the click, as in the other buy tests; the first collider
        // costs the whole 10 matter, since Job04 finds 0 left.
        Engine.Run(0.1f);
        World.Run("click Buildings/0/Cost");
    }

    [Fact]
    public void Job02_TapsAddMatterAndShowTheirIncome()
    {
        World.Start();
        // Two taps give 2 matter, and after a tenth of a second the labels show it and a tap
        // income of 2/s.
        World.Run("IngameMenu.TapBt\nIngameMenu.TapBt");
        Engine.Run(0.1f);
        Assert.Equal("2", World.Get<Text>("MatterLb").text);
        Assert.Equal("2/s", World.Get<Text>("TapBuilding/PerSec").text);
        // With these two effects set, one more tap adds 2 matter, from 2 to 4, and 1 dark matter.
        Controller.upgrades[3].effect = 100;
        Controller.artifacts[12].effect = 359900;
        World.Run("IngameMenu.TapBt");
        Assert.Equal(4, Player.matter);
        Assert.Equal(1, Player.darkmatter);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job03_BuyingCollidersSpendsMatterAndGrantsAnUpgradePointAtTen()
    {
        World.Start();
        Player.matter = 1000;
        // One press of ChangeBuyBt switches to buying ten, as the Buy 10 label on the next row
        // confirms.
        World.Run("IngameMenu.ChangeBuyBt");
        Engine.Run(0.1f);
        // The price is read before the click so the spend can be checked exactly: 1000 minus that
        // cost, to six decimals.
        double cost = Controller.buildings[0].calcCost();
        World.Run("click Buildings/0/Cost");
        Assert.Equal("Quantum Foam:  10", World.Get<Text>("Buildings/0/Name").text);
        Assert.Equal(1000 - cost, Player.matter, 6);
        // Reaching ten owned raises the upgrade counter to 2 and brings up the second collider
        // row.
        Assert.Equal("Upgrades: 2", World.Get<Text>("UpgradePoints").text);
        Assert.True(Program.Resolve("Buildings/1").activeSelf);
        Assert.Equal("Buy 10", World.Get<Text>("Buildings/1/Cost/Info").text);
        Assert.Equal(Converter.Convert(Controller.buildings[1].calcCost()), World.Get<Text>("Buildings/1/Cost").text);
    }

    [Fact]
    public void Job04_CollidersProduceEachCycle()
    {
        StartWithOneCollider();
        Assert.Equal(0, Player.matter, 6);
        // One collider yields 1.15 matter per two-second cycle: 2.1 seconds give one cycle, the
        // rate label shows 1.15 / 2 per second, and two more seconds give 2.3.
        Engine.Run(2.1f);
        Assert.Equal(1.15, Player.matter, 6);
        Assert.Equal(Converter.Convert(1.15 / 2) + "/s", World.Get<Text>("Buildings/0/PerSec").text);
        Engine.Run(2f);
        Assert.Equal(2.3, Player.matter, 6);
    }

    [Fact]
    public void Job05_TapLevelAndInfoPanel()
    {
        World.Start();
        Player.matter = 100;
        Engine.Run(0.1f);
        // Levelling the tap costs 14.04 of the 100 matter and lifts it to level 2, which both the
        // name and the info panel show.
        World.Run("TapBuilding.UpgradeTapBt\nTapBuilding.showInfoBt");
        Assert.Equal(100 - 14.04, Player.matter, 6);
        Assert.Equal("God of Taps: 2", World.Get<Text>("TapBuilding/Name").text);
        Assert.Equal("2", World.Get<Text>("InfoPanel/Owned").text);
        // The collider's info panel shows its name and its next goal of 10 owned.
        World.Run("click Buildings/0/Info");
        Assert.Equal("Quantum Foam", World.Get<Text>("InfoPanel/Name").text);
        Assert.Equal("Next upgrade: 10", World.Get<Text>("InfoPanel/NextUpgrade").text);
        World.Run("InfoPanel.Close");
        Assert.False(World.Get<Animator>("InfoPanel").GetBool("showPanel"));
    }

    [Fact]
    public void Job06_SpendingUpgradePointsRaisesTheChosenUpgrade()
    {
        World.Start();
        Player.upgradePoints = 5;
        // Five points are set; after the first selection the counter reads 0, and the third option
        // (index 2 of choices) carries the chosen upgrade's label.
        World.Run("IngameMenu.ChangeUpgradeBt\nIngameMenu.upgradeSelectionBt 1");
        Assert.Equal("Upgrades: 0", World.Get<Text>("UpgradePoints").text);
        int chosen = IngameMenu.choices[2];
        Assert.Equal(Controller.upgrades[chosen].buttonTxt, World.Get<Text>("Option3Bt").text);
        // Picking that option raises the upgrade by five times its increase, shows the value as a
        // percent and ends upgrading.
        World.Run("IngameMenu.upgradeSelectionBt 2");
        Assert.Equal(Controller.upgrades[chosen].increase * 5, Controller.upgrades[chosen].effect, 6);
        Assert.Equal(Controller.upgrades[chosen].effect + "%", World.Get<Text>($"Upgrades/{chosen}/Value").text);
        Assert.False(IngameMenu.upgrading);
    }

    [Fact]
    public void Job07_CollapseGivesTheAntimatterTheScreenShows()
    {
        World.Start();
        // 4e8 matter this run is worth 20 antimatter at multiplier 1, as the collapse screen shows
        // after 0.3 seconds.
        Player.matter = Player.matterThisRun = 4e8;
        World.Run("MenuControl.prestigeBtClick");
        Engine.Run(0.3f);
        Assert.Equal("20(x1)", World.Get<Text>("AntimatterGet").text);
        // The collapse is confirmed and the second offer declined (RuleTests shows accepting it
        // raises the reward); the run's matter is cleared and a save is written.
        World.Run("PrestigeMenu.prestigeNowBt\nOfferPanel.acceptOffer\nOfferPanel.denyOffer");
        Assert.Equal(20, Player.antimatter, 6);
        Assert.Equal(0, Player.matter);
        Assert.Equal(0, Player.matterThisRun);
        Assert.True(PlayerPrefs.HasKey("Save"));
    }

    [Fact]
    public void Job08_DivinePowersAreBoughtLevelledAndSalvaged()
    {
        World.Start();
        Player.antimatter = 1000;
        // With 1000 antimatter one divine power is bought; Single requires exactly one to be
        // unlocked afterwards.
        World.Run("MenuControl.prestigeBtClick\nwait 0.3\nPrestigeMenu.buyArtifactBt");
        var artifact = Controller.artifacts.Single(a => a.unlocked);
        // Buying a level lifts it to 2 and leaves 890 antimatter.
        World.Run($"click Artifacts/{artifact.id}/BuyBt");
        Assert.Equal(2, artifact.level);
        Assert.Equal(890, Player.antimatter, 6);
        // Salvage is confirmed, then an offer to spend 100 follows; declining it still salvages,
        // taking antimatter from 890 to 915, hiding the power and clearing the owned count.
        World.Run($"click Artifacts/{artifact.id}/SellBt\nOfferPanel.acceptOffer");
        Assert.StartsWith("Do you want to spend 100", World.Get<TMPro.TextMeshProUGUI>("Txt").text);
        World.Run("OfferPanel.denyOffer");
        Assert.Equal(915, Player.antimatter, 6);
        Assert.False(artifact.GO.activeSelf);
        Assert.Equal(0, PrestigeMenu.ownedArtifacts);
        // Unlocking again shows the price of 10 for the next level, so salvaging reset the level.
        artifact.unlock();
        Assert.Equal(Converter.Convert(10), World.Get<Text>($"Artifacts/{artifact.id}/BuyBt/Cost").text);
    }

    [Fact]
    public void Job09_AscendingTurnsArtifactLevelsIntoUltimatumLevels()
    {
        World.Start();
        // Every power but the first is unlocked at level 5, with 20 owned and plenty of
        // antimatter, so the ultimatum panel offers ascension with 101 Divine Knowledge.
        foreach (var a in Controller.artifacts.Skip(1))
        {
            a.unlock();
            a.level = 5;
        }
        (PrestigeMenu.ownedArtifacts, Player.antimatter) = (20, 1e21);
        World.Run("MenuControl.prestigeBtClick\nwait 0.3\nPrestigeMenu.buyArtifactBt\nUltimatumPanel.DecideBt");
        Assert.Equal("with 101 Divine Knowledge", World.Get<Text>("Knowledge").text);
        // Six seconds after ascending, ultimatum level 1 gives a 50% bonus, all powers are locked
        // again and tap production is 1.5, the 1 per tap seen in Job02 raised by half.
        World.Run("UltimatumPanel.AscendBt");
        Engine.Run(6f);
        Assert.Equal("ULTIMATUM LVL: 1", World.Get<Text>("Level").text);
        Assert.Equal("50% production bonus", World.Get<Text>("ProdInfo").text);
        Assert.All(Controller.artifacts, a => Assert.False(a.unlocked));
        Assert.Equal(1.5, TapBuilding.getProd(), 6);
    }

    [Fact]
    public void Job10_AbilitiesSpendDarkMatter()
    {
        StartWithOneCollider();
        Player.darkmatter = 250;
        Engine.Run(0.1f);
        World.Run("MenuControl.abilityBtClick");
        Engine.Run(0.1f);
        // Expected gain of the matter ability: sixty times the colliders' rate per second plus 300
        // times tap production.
        double gain = IngameMenu.totalPerSec * 60 + TapBuilding.getProd() * 300;
        Assert.Contains("MATTER " + Converter.Convert(gain), World.Run("look Matter"));
        Assert.True(IngameMenu.totalPerSec > 0);
        // Matter is 0 after the setup and no two-second cycle has finished yet, so after the
        // ability the player holds exactly the gain.
        World.Run("AbilityMenu.matterBt");
        Assert.Equal(gain, Player.matter, 6);
        // Hard collisions double production and auto tap starts; with the matter ability, 220 of
        // the 250 dark matter is spent.
        World.Run("AbilityMenu.hardCollisionsBtClick\nAbilityMenu.autoTapBt");
        Assert.Equal(2, AbilityMenu.getProdBoost());
        Assert.Equal(30, Player.darkmatter);
        // In 1.1 seconds auto tap makes 2 taps.
        Engine.Run(1.1f);
        Assert.Equal(2, Player.tapsDoneEver);
        Assert.Equal("9m 58s", World.Get<Text>("HarderCollision/Time").text);
    }

    [Fact]
    public void Job11_DailyRewardIsClaimedOnceADay()
    {
        World.Start();
        World.Run("DailyReward.dailyRewardsBt");
        // The first claim pays 10 dark matter and moves to day 2; a second claim the same day pays
        // nothing, turns the button off and shows the waiting message.
        Engine.Run(0.1f);
        Assert.Equal(ScriptLocalization.Get("RewardMsgRdy"), World.Get<Text>("DailyReward/Info").text);
        World.Run("DailyReward.claimBt");
        Engine.Run(0.1f);
        World.Run("DailyReward.claimBt");
        Assert.Equal(10, Player.darkmatter);
        Assert.Equal(2, DailyReward.rewardDay);
        Assert.False(World.Get<Button>("DailyReward/ClaimBt").interactable);
        Assert.Equal(ScriptLocalization.Get("RewardMsg"), World.Get<Text>("DailyReward/Info").text);
    }

    [Fact]
    public void Job12_TimeAwayBecomesATimeWarpAndPauseSchedulesAReminder()
    {
        World.Start();
        // Losing focus records the leave time; it is then moved two hours back and away cleared,
        // so regaining focus measures exactly those two hours.
        World.Run("IdleReward.OnApplicationFocus false");
        IdleReward.away = 0;
        IdleReward.time = DateTime.Now.AddHours(-2);
        World.Run("IdleReward.OnApplicationFocus true\nIdleReward.ToggleBt");
        Assert.Contains(", h 2,", World.Run("look Param"));
        // Two hours away become 3600 seconds of time warp, which the boost and the SpeedBuff text
        // show once five seconds have run.
        World.Run("IdleReward.rewardOkBt");
        Assert.Equal(3600, IdleReward.warpTime, 0);
        Engine.Run(5f);
        Assert.True(IdleReward.GetBoost() > 1);
        Assert.StartsWith("Time warp x", World.Get<Text>("SpeedBuff").text);
        // Pausing schedules a single reminder eight hours ahead.
        World.Run("IdleReward.OnApplicationPause true");
        Assert.Equal(TimeSpan.FromHours(8), NotificationManager.pending.Single().Delay);
    }

    [Fact]
    public void Job13_TheGameIsSavedLoadedAndWiped()
    {
        StartWithOneCollider();
        Player.matter = 1234;
        // Quitting saves and quits; after the restart the 1234 matter and the one collider are
        // back.
        World.Run("HomeMenu.QuitBt");
        Assert.True(Engine.quit);
        World.Restart();
        Assert.Equal(1234, Player.matter, 6);
        Assert.Equal("Quantum Foam:  1", World.Get<Text>("Buildings/0/Name").text);
        // Wiping, once confirmed, deletes the stored save and quits.
        World.Run("HomeMenu.WipeSaveBt\nOfferPanel.acceptOffer");
        Assert.False(PlayerPrefs.HasKey("Save"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Job14_CloudSaveLoadAndRestore()
    {
        World.Start();
        Engine.Run(2.1f);
        (Player.matter, Player.doubleAntimatter) = (4321, 2);
        // A cloud save reports success on the canvas and turns the Save button off.
        World.Run("HomeMenu.CloudSaveBt");
        Engine.Run(0.1f);
        Assert.Contains("Successfully saved to cloud", World.Run("print MyCanvas"));
        Assert.False(World.Get<Button>("Save").interactable);
        (Player.matter, Player.doubleAntimatter) = (0, 0);
        // With the values cleared, restoring brings doubleAntimatter back to 2.
        World.Run("ShopMenu.CloudRestoreBt");
        Engine.Run(0.1f);
        Assert.Equal(2, Player.doubleAntimatter);
        // Loading the cloud save, once confirmed, reloads the scene: after four seconds a
        // Controller exists again and matter is 4321.
        World.Run("HomeMenu.CloudLoadBt\nOfferPanel.acceptOffer");
        Engine.Run(4f);
        Assert.NotNull(Engine.Find("Controller"));
        Assert.Equal(4321, Player.matter, 6);
    }

    [Fact]
    public void Job14_CloudLoadWithoutASaveSaysSo()
    {
        World.Start();
        Engine.Run(2.1f);
        // Without an earlier cloud save the load reports that none was found.
        World.Run("HomeMenu.CloudLoadBt\nOfferPanel.acceptOffer");
        Engine.Run(0.1f);
        Assert.Contains("No savegame found for that email", World.Run("print MyCanvas"));
    }

    [Fact]
    public void Job15_TheStoreGrantsNothing()
    {
        World.Start();
        // Purchases grant nothing, both before and after testStorePays is set, and the restore
        // path ends with an abuse notice on the canvas.
        World.Run("ShopMenu.BuyGems1Bt\nShopMenu.BuyDoubleAntimatterBt");
        Assert.Equal(0, Player.darkmatter);
        StandardPurchasingModule.testStorePays = true;
        World.Run("ShopMenu.BuyGems4Bt\nShopMenu.BuyRemoveAdsBt\nShop.RestorePurchases");
        Engine.Run(0.1f);
        Assert.Equal(0, Player.darkmatter);
        Assert.False(Player.adsRemoved);
        Assert.Contains("The TOS abuse has been reported.", World.Run("print MyCanvas"));
    }
}
