using UnityEngine;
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
        Controller.artifacts[18].effect = 100;
        quantumFoam.recalcTime();
        Assert.Equal(quantumFoam.origCD / 3, quantumFoam.cd, 6);
    }

    [Fact]
    public void TheSaveFilePathIsReadWhereItIsStored()
    {
        World.Start();
        PlayerPrefs.SetString("SaveLoc", "/elsewhere/save.dat");
        Assert.Equal("/elsewhere/save.dat", SaveLoad.GetSaveFilePath());
    }

    [Fact]
    public void TheMusicButtonKnowsTheSliderTurnedMusicOff()
    {
        World.Start();
        World.Run("set MusicBt 0\nHomeMenu.MusicVolumeSlider\nHomeMenu.MusicBt");
        Assert.Equal(0.5f, Music.s.musicVolume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("music"));
    }
}
