/*
 * Feeds the host a script on standard input and checks that each command naming no button is
 * refused with one line while reading goes on, and that none of them touches the ads flag, dark
 * matter or matter.
 */
using System;
using System.IO;
using Xunit;

public class HostTests
{
    [Fact]
    public void WhatNoButtonCouldCallAnswersOneLineAndTheHostGoesOn()
    {
        World.Reset();
        Console.SetIn(new StringReader("wait 4\nShopMenu.removeAds\nController.ChangeDarkMatter 1000\nShop.ProcessPurchase x\nIngameMenu.upgradeSelectionBt x\nIngameMenu.TapBt"));
        string[] lines = World.Capture(Program.Main).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // The range from ^4 to ^1 takes the three lines just before the last one, so any output of
        // the wait is left out.
        Assert.Equal(new[] { "Unknown command ShopMenu.removeAds", "Unknown command Controller.ChangeDarkMatter", "Unknown command Shop.ProcessPurchase" }, lines[^4..^1]);
        // The TapBt after this command adds no line, so this message stays the last one.
        Assert.StartsWith("Not understood: IngameMenu.upgradeSelectionBt x", lines[^1]);
        Assert.False(Player.adsRemoved);
        Assert.Equal(0, Player.darkmatter);
        Assert.Equal(1, Player.matter);
    }
}
