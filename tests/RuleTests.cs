/*
 * Tests that check the game's number rules directly: buy-max amounts, upgrade-point goals and the
 * production doubling they bring, collapse rewards and what a collapse keeps, divine-power prices
 * and salvage refunds, the daily streak, the idle warp cap, and saving and loading. Some set
 * Player, Controller or artifact values and call methods such as PrestigeMenu.prestige or
 * SaveLoad.actualLoad themselves, others press buttons through World.Run, and each compares exact
 * amounts.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Constants;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void BuyMaxBuysWhatTheLabelShowsForWhatItCosts()
    {
        World.Start();
        Player.matter = 1000;
        World.Run("IngameMenu.ChangeBuyBt\nIngameMenu.ChangeBuyBt\nIngameMenu.ChangeBuyBt");
        Engine.Run(0.1f);
        double cost = Controller.buildings[0].calcCost();
        // The label reads Buy N, so the count starts after its four leading characters: Buy 37
        // gives 37.
        int count = int.Parse(World.Get<Text>("Buildings/0/Cost/Info").text.Substring(4));
        // Buying max takes that many, spends exactly the price read beforehand, and leaves too
        // little for one more.
        World.Run("click Buildings/0/Cost");
        Assert.Equal(count, Controller.buildings[0].owned);
        Assert.Equal(1000 - cost, Player.matter, 6);
        Assert.True(Player.matter < Controller.buildings[0].getCost(0));
    }

    [Theory]
    [InlineData(0, 0, 10)]
    [InlineData(99, 75, 100)]
    [InlineData(150, 150, 200)]
    public void UpgradePointGoals(int owned, int existing, int next)
    {
        World.Start();
        // Goals surround the owned count: 0 has no goal yet and 10 next, 99 lies between 75 and
        // 100, and 150 is itself a goal with 200 next; a point is due only when owned sits on a
        // nonzero goal, as with 150.
        Assert.Equal(existing, Controller.findExistingGoal(owned));
        Assert.Equal(next, Controller.findNextGoal(owned));
        Assert.Equal(owned == existing && owned > 0, Controller.checkUpgradePoint(owned));
    }

    [Fact]
    public void ReachingAGoalDoublesTheCollidersProduction()
    {
        World.Start();
        var quantumFoam = Controller.buildings[0];
        Player.matter = 1e6;
        quantumFoam.buy(0, 9);
        // Dividing by sqrt(owned) × 0.15 + 1 removes the factor that depends on the count (1.45 at
        // 9, about 1.474 at 10), so what remains doubles when the tenth collider reaches a goal,
        // which also brings the upgrade points to 2.
        double before = quantumFoam.getProd() / (Math.Sqrt(9) * 0.15 + 1);
        quantumFoam.buy(0, 1);
        Assert.Equal(2 * before, quantumFoam.getProd() / (Math.Sqrt(10) * 0.15 + 1), 6);
        Assert.Equal(2, Player.upgradePoints);
    }

    [Theory]
    [InlineData(false, 1, 50, 50)]
    [InlineData(true, 1, 50, 70)]
    public void CollapseAmounts(bool watchAd, int doubleAntimatter, double adder, double antimatter)
    {
        World.Start();
        Player.matterThisRun = 4e8;
        Player.doubleAntimatter = doubleAntimatter;
        // With 4e8 matter this run, doubleAntimatter 1 and the Anti power at 50, a collapse gives
        // 50 antimatter, or 70 when the ad offer is accepted.
        Controller.artifacts[C.A.Anti].effect = adder;
        World.Run("MenuControl.prestigeBtClick");
        Engine.Run(0.3f);
        World.Run("PrestigeMenu.prestigeNowBt\nOfferPanel.acceptOffer\nOfferPanel." + (watchAd ? "acceptOffer" : "denyOffer"));
        Assert.Equal(antimatter, Player.antimatter, 6);
    }

    [Fact]
    public void ACollapseKeepsTheArtifactsStartingGifts()
    {
        World.Start();
        // After the collapse these effects become starting gifts: 100 matter, 3 upgrade points and
        // an away time of 180.
        Controller.artifacts[C.A.Recov].effect = 100;
        Controller.artifacts[C.A.Preserv].effect = 2;
        Controller.artifacts[C.A.Chrono].effect = 3;
        PrestigeMenu.theoGet = 2;
        PrestigeMenu.prestige(false);
        Assert.Equal(100, Player.matter);
        Assert.Equal(3, Player.upgradePoints);
        Assert.Equal(180, IdleReward.away);
    }

    [Fact]
    public void ArtifactPricesAndSalvageRefunds()
    {
        World.Start();
        // GetArtifactPrice(2) is 100 times 8.375 squared, 7014.0625.
        Assert.Equal(100 * 8.375 * 8.375, PrestigeMenu.GetArtifactPrice(2), 6);
        // 100 antimatter is not enough for a purchase, while 101 is.
        Player.antimatter = 100;
        World.Run("MenuControl.prestigeBtClick\nwait 0.3\nPrestigeMenu.buyArtifactBt");
        Assert.Equal(0, PrestigeMenu.ownedArtifacts);
        Player.antimatter = 101;
        World.Run("wait 0.3\nPrestigeMenu.buyArtifactBt");
        var artifact = Controller.artifacts.Single(a => a.unlocked);
        // Salvaging with 150 dark matter and accepting both offers refunds the antimatter in full,
        // back to 101, and takes 100 dark matter.
        Player.darkmatter = 150;
        World.Run($"click Artifacts/{artifact.id}/SellBt\nOfferPanel.acceptOffer\nOfferPanel.acceptOffer");
        Assert.Equal(101, Player.antimatter, 6);
        Assert.Equal(50, Player.darkmatter);
        World.Run("wait 0.3\nPrestigeMenu.buyArtifactBt");
        artifact = Controller.artifacts.Single(a => a.unlocked);
        // With 50 dark matter, short of the 100 asked, the same clicks leave 26 antimatter.
        World.Run($"click Artifacts/{artifact.id}/SellBt\nOfferPanel.acceptOffer\nOfferPanel.acceptOffer");
        Assert.Equal(26, Player.antimatter, 6);
    }

    [Theory]
    [InlineData(3, -23, true, 20, 4)]
    [InlineData(8, -23, true, 40, 9)]
    [InlineData(5, -49, true, 10, 2)]
    [InlineData(5, -10, false, 0, 5)]
    public void DailyRewardStreak(int day, int hoursAgo, bool ready, double reward, int nextDay)
    {
        // Reset comes first and Load last, so the load starts from the streak values set between
        // them.
        World.Reset();
        DailyReward.rewardDay = day;
        DailyReward.dailyRewardTime = DateTime.Now.AddHours(hoursAgo);
        World.Load();
        // Cases: day 3 claimed 23 hours ago pays 20 and moves to day 4, day 8 pays 40, 49 hours
        // ago restarts the streak at 10 and day 2, and 10 hours ago is not ready and changes
        // nothing.
        Assert.Equal(ready, World.Get<Button>("DailyReward/ClaimBt").interactable);
        if (ready)
            World.Run("DailyReward.claimBt");
        Assert.Equal(reward, Player.darkmatter);
        Assert.Equal(nextDay, DailyReward.rewardDay);
    }

    [Theory]
    [InlineData(2, 18000)]
    public void IdleRewardIsCappedByTheMaximumFreezeTime(double concept, double warp)
    {
        World.Start();
        // Twenty hours would give 36000 seconds at the rate of Job12, where two hours gave 3600,
        // but with artifact 11 at 2 the warp is capped at 18000 and away is cleared.
        Controller.artifacts[11].effect = concept;
        IdleReward.away = 20 * 3600;
        World.Run("IdleReward.ToggleBt\nIdleReward.rewardOkBt");
        Assert.Equal(warp, IdleReward.warpTime, 0);
        Assert.Equal(0, IdleReward.away);
    }

    [Fact]
    public void SaveIsEncryptedXmlThatRestoresMatterCollidersAndArtifacts()
    {
        World.Start();
        Player.matter = 77;
        Controller.buildings[3].owned = 12;
        Controller.artifacts[5].unlocked = true;
        Controller.artifacts[5].level = 3;
        // The save is AES-encrypted UTF-8 XML, so decrypting it shows the matter element.
        byte[] save = SaveLoad.PrepareSave();
        Assert.Contains("<matter>77</matter>", Encoding.UTF8.GetString(AES.Decrypt(save)));
        // A fresh World.Start clears the state before the bytes are loaded back.
        World.Start();
        SaveLoad.actualLoad(save);
        Assert.Equal(77, Player.matter);
        Assert.Equal(12, Controller.buildings[3].owned);
        // Level 3 gives the power an effect of 1.5, and the owned count comes back as 1.
        Assert.Equal(1.5, Controller.artifacts[5].effect, 6);
        Assert.Equal(1, PrestigeMenu.ownedArtifacts);
    }

    [Fact]
    public void ALegacySaveFileThatDoesNotLoadIsKeptAndTheStoredSaveLoads()
    {
        World.Start();
        Player.matter = 77;
        // The stored save is written, then the save file is filled with text that can't load;
        // after the restart the stored save's 77 matter is back and the file is left in place.
        SaveLoad.LocalSave();
        File.WriteAllText(SaveLoad.GetSaveFilePath(), "not a save");
        World.Restart();
        Assert.Equal(77, Player.matter);
        Assert.True(File.Exists(SaveLoad.GetSaveFilePath()));
    }

    [Fact]
    public void ASaveThatDoesNotDecryptLeavesTheGameAsItIs()
    {
        World.Start();
        Player.matter = 5;
        // Bytes that fail to decrypt leave matter at 5, and after a short wait a decryption-failed
        // message is on the canvas.
        SaveLoad.actualLoad(Encoding.UTF8.GetBytes("not a save"));
        Assert.Equal(5, Player.matter);
        Assert.Contains("The decryption of your savegame failed", World.Run("wait 0.02\nprint MyCanvas"));
    }
}
