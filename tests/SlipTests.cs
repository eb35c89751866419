/*
 * Runs a fresh world for each test and checks one behaviour: collision speed under an artifact,
 * where the save path is read from, the music settings, the timing report, a paid ability, and a
 * collider's production label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Faults mended in src/, each shown by what it did wrong.</summary>
public class SlipTests
{
    [Fact]
    public void RapidCollisionsAreSpedUpByAgileMomentum()
    {
        World.Start();
        var quantumFoam = Controller.buildings[0];
        quantumFoam.isRapid = true;
        // With isRapid set and artifact 18 at 100, recalcTime must bring cd down to a third of
        // origCD.
        Controller.artifacts[18].effect = 100;
        quantumFoam.recalcTime();
        Assert.Equal(quantumFoam.origCD / 3, quantumFoam.cd, 6);
    }

    [Fact]
    public void TheSaveFilePathIsReadWhereItIsStored()
    {
        World.Start();
        // The path is read from the "SaveLoc" preference.
        PlayerPrefs.SetString("SaveLoc", "/elsewhere/save.dat");
        Assert.Equal("/elsewhere/save.dat", SaveLoad.GetSaveFilePath());
    }

    [Fact]
    public void TheMusicButtonKnowsTheSliderTurnedMusicOff()
    {
        World.Start();
        // After the slider and then the button, both the live volume and the stored "music"
        // preference must read 0.5.
        World.Run("set MusicBt 0\nHomeMenu.MusicVolumeSlider\nHomeMenu.MusicBt");
        Assert.Equal(0.5f, Music.s.musicVolume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("music"));
    }

    [Fact]
    public void MeasureStartsASecondSeriesAfterItsReport()
    {
        World.Start();
        // The first 101 calls print the first report, which is captured and thrown away, so the
        // second series starts after it.
        World.Capture(() => Enumerable.Range(0, 101).ToList().ForEach(i => MeasurePerf.Measure()));
        Engine.Run(1f);
        string report = World.Capture(() => Enumerable.Range(0, 101).ToList().ForEach(i => MeasurePerf.Measure()));
        // The second report must parse as 100 times Time.time in milliseconds, to within 1.
        Assert.Equal(100 * Time.time * 1000d, double.Parse(report), 1);
    }

    [Fact]
    public void FasterCollisionsPayOnceACycleOfHalfTheTime()
    {
        JobTests2to15.StartWithOneCollider();
        Player.darkmatter = 100;
        World.Run("AbilityMenu.fasterCollisionsBtClick\nwait 2");
        Assert.Equal("Time: 1s", World.Get<Text>("Buildings/0/Time").text);
        double before = Player.matter;
        Engine.Run(4f);
        // Over 4 seconds, one payment of 1.15 for each 1-second cycle adds 4 × 1.15 = 4.6 to
        // matter.
        Assert.Equal(4 * 1.15, Player.matter - before, 6);
    }

    [Fact]
    public void AColliderShowsWhatOneOfItProduces()
    {
        JobTests2to15.StartWithOneCollider();
        Assert.Equal("Production: 1.15", World.Get<Text>("Buildings/0/Prod").text);
    }
}
