/*
 * Loads the splash scene and runs it: after one second its foreground is wider than 60 with no
 * Controller yet, and by three seconds the main scene has 31 placed buildings, 9 upgrades and 21
 * artifacts, and no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void Job01_StartGoesFromSplashToTheMainScene()
    {
        World.Reset();
        Engine.LoadScene("Splash");
        Engine.Run(1f);
        Assert.True(World.Get<RectTransform>("Foreground").sizeDelta.x > 60f);
        Assert.Null(Engine.Find("Controller"));
        Engine.Run(2f);
        Assert.Null(Engine.Find("Splash"));
        Assert.Equal(31, Controller.buildings.Count(b => b.GO != null));
        Assert.Equal(9, Program.Resolve("Upgrades").transform.childCount);
        Assert.Equal(21, Program.Resolve("Artifacts").transform.childCount);
        Assert.Equal("God of Taps: 1", World.Get<Text>("TapBuilding/Name").text);
        Assert.Empty(Engine.errors);
    }
}
