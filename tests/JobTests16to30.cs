/*
 * Tests that play jobs 16 to 30 of the game end to end, mostly through World.Run scripts: a line
 * such as IngameMenu.gemBt invokes a handler, lines starting with click, set, key, wait, print or
 * look act on or report named objects, and the returned text is what the script printed.
 * Engine.Run and Engine.Frame advance game time so timers and replies settle before the asserts
 * read UI components and the static Player, Controller and PlayerPrefs state. Each test starts
 * from World.Start or World.Reset because that state is static and shared, and most end by
 * requiring Engine.errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants;
using GooglePlayGames;
using Newtonsoft.Json.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests16to30
{
    /// <summary>
    /// Reads the object's own active flag (activeSelf), so an object whose flag is set still counts
    /// as active when a parent is hidden.
    /// </summary>
    static bool Active(string path) => Program.Resolve(path).activeSelf;

    /// <summary>
    /// Local x of a screen's transform; the tests treat x equal to 0 as the screen being in view.
    /// </summary>
    static float X(string path) => World.Get<Transform>(path).localPosition.x;

    [Fact]
    public void Job16_GemOpensOffersWhoseAcceptRewards()
    {
        World.Start();
        // Fifteen seconds of game time pass first, and by then the Amethyst gem button must be
        // usable.
        Engine.Run(15.1f);
        Assert.True(World.Get<Button>("Amethyst").interactable);
        // Matter this run is set before the gem is tapped; afterwards the gem button turns off and
        // the offer panel opens with the rate-app offer.
        Player.matterThisRun = 200000;
        World.Run("IngameMenu.gemBt");
        Assert.False(World.Get<Button>("Amethyst").interactable);
        Assert.True(World.Get<Animator>("OfferPanel").GetBool("active"));
        Assert.Equal("Rate app", World.Get<Text>("Accept").text);
        // Accepting opens the store page, seen as an OpenURL line in the output, and pays 10 dark
        // matter.
        Assert.Contains("OpenURL market://details?id=com.example.app", World.Run("OfferPanel.acceptOffer"));
        Assert.Equal(10, Player.darkmatter);
        // With the ad cooldown cleared and one frame run, the gem is tapped again; seeding Random
        // with 1 makes the offer pick repeatable, and it is the ad offer, paying another 10 for 20
        // in all.
        PlayAd.adCooldown = 0;
        Engine.Frame();
        UnityEngine.Random.InitState(1);
        World.Run("IngameMenu.gemBt");
        Assert.Equal("Show ad", World.Get<Text>("Accept").text);
        Assert.Contains("Advertisement: showed ad", World.Run("OfferPanel.acceptOffer"));
        Assert.Equal(20, Player.darkmatter);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job17_ScreensMoveOnAndEscapeGoesBack()
    {
        World.Start();
        // Opening the shop brings ShopMenu to x 0 and swaps the bottom buttons' sprites: shop
        // shows clicked, buildings goes back to normal.
        World.Run("MenuControl.shopBtClick");
        Assert.Equal(0f, X("ShopMenu"));
        Assert.Equal("ShopClicked", World.Get<Image>("ShopBt").sprite.name);
        Assert.Equal("Colliders", World.Get<Image>("BuildingsBt").sprite.name);
        World.Run("click PrestigeBtIngame");
        Assert.Equal("PrestigeClicked", World.Get<Image>("PrestigeBtIngame").sprite.name);
        // Clicking the shop button again puts the prestige button back to its normal sprite.
        World.Run("click ShopBt");
        Assert.Equal("Prestige", World.Get<Image>("PrestigeBtIngame").sprite.name);
        // Escape, after a short wait, leaves for the buildings screen with IngameMenu in view.
        World.Run("key Escape\nwait 0.02");
        Assert.Equal(C.MenuStates.Buildings, MenuControl.s.curState);
        Assert.Equal(0f, X("IngameMenu"));
        World.Run("MenuControl.optionsBtClick");
        Assert.Equal(0f, X("HomeMenu"));
        // Back from options and then the down button selects buildings: its clicked sprite shows,
        // BuildingsPanel sits at the origin and the tap target is maximized.
        World.Run("MenuControl.backBtClick\nIngameMenu.downBt");
        Assert.Equal("CollidersClicked", World.Get<Image>("BuildingsBt").sprite.name);
        Assert.Equal(new Vector3(0, 0, 0), World.Get<Transform>("BuildingsPanel").localPosition);
        Assert.True(World.Get<Animator>("TapTarget").GetBool("maximized"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job18_OptionsAreStoredAndShown()
    {
        World.Start();
        // Each toggle is pressed once from its default, so every one of them is flipped.
        World.Run("HomeMenu.MusicBt\nHomeMenu.SoundBt\nHomeMenu.VibrationBt\nHomeMenu.NotificationBt\nHomeMenu.EffectsBt\nHomeMenu.NumbersBt");
        // The default of 1 means a missing key would fail here, so music and sound must really be
        // stored as 0.
        Assert.Equal((0f, 0f), (PlayerPrefs.GetFloat("music", 1), PlayerPrefs.GetFloat("sound", 1)));
        // GetInt without a default gives 0 for a missing key, so the three zeros pass whether
        // those toggles stored 0 or nothing; only vibration proves a write.
        Assert.Equal((1, 0, 0, 0), (PlayerPrefs.GetInt("vibration"), PlayerPrefs.GetInt("push"), PlayerPrefs.GetInt("effects"), PlayerPrefs.GetInt("floattxts")));
        // Half alpha marks the notification button as switched off.
        Assert.Equal(0.5f, World.Get<Image>("NotificationBt").color.a);
        // The slider value 0.3 is both saved and applied to the Music audio source.
        World.Run("set MusicBt 0.3\nHomeMenu.MusicVolumeSlider");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("music"));
        Assert.Equal(0.3f, World.Get<AudioSource>("Music").volume);
        // Switching language gives the German upgrade text, and reading it again after
        // World.Restart shows the choice outlives a restart.
        World.Run("HomeMenu.ChangeLangaugeBt");
        Assert.Equal("Produktion von Kollidern und Taps", World.Get<Text>("Upgrades/0/Txt").text);
        Assert.Empty(Engine.errors);
        World.Restart();
        Assert.Equal("Produktion von Kollidern und Taps", World.Get<Text>("Upgrades/0/Txt").text);
    }

    [Fact]
    public void Job19_AcceptedNameShowsOnTheTapBuilding()
    {
        World.Start();
        World.Run("NamePanel.EditNameBt");
        Assert.True(World.Get<Animator>("NamePanel").GetBool("active"));
        // Accepting prints nothing, closes the panel and shows the name with tap level 1 on the
        // tap building.
        Assert.Equal(string.Empty, World.Run("set NameField Zeus\nNamePanel.AcceptName"));
        Assert.False(World.Get<Animator>("NamePanel").GetBool("active"));
        Assert.Equal("Zeus: 1", World.Get<Text>("TapBuilding/Name").text);
        // A two-letter name is refused: the panel stays open and the label keeps the earlier name.
        World.Run("NamePanel.EditNameBt\nset NameField Al\nNamePanel.AcceptName");
        Assert.True(World.Get<Animator>("NamePanel").GetBool("active"));
        Assert.Equal("Zeus: 1", World.Get<Text>("TapBuilding/Name").text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job20_StatsShowTheTotals()
    {
        World.Start();
        // The set totals feed the stats texts, 1500 shown as 1.5k; the collider sum of 1 and the
        // 200% tap bonus are the values of a freshly started game.
        Player.matterAlltime = 1500;
        Player.tapsDoneEver = 42;
        World.Run("Stats.statsBt");
        Assert.True(World.Get<Animator>("Stats").GetBool("showPanel"));
        Assert.Equal("Sum of collider level: 1", World.Get<Text>("ColliderLvl").text);
        Assert.Equal("Matter collected all time: 1.5k", World.Get<Text>("MatterAlltime").text);
        Assert.Equal("Taps done all time: 42", World.Get<Text>("TapsAlltime").text);
        Assert.Equal("Matter from mighty taps: 200%", World.Get<Text>("TapCritProd").text);
        World.Run("Stats.Close");
        Assert.False(World.Get<Animator>("Stats").GetBool("showPanel"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job21_FeedbackIsMailedOnceAndResetmygameRecoversAds()
    {
        World.Start();
        Engine.Run(2.1f);
        Player.adsRemoved = true;
        // Sending the text resetmygame undoes the ad removal and reports Ads recovered instead of
        // mailing.
        World.Run("Feedback.FeedbackBt\nset InputTxt resetmygame\nFeedback.MailBt");
        Assert.True(World.Get<Animator>("Feedback").GetBool("showPanel"));
        Assert.False(Player.adsRemoved);
        Assert.Equal("Ads recovered", World.Get<Text>("MailBtTxt").text);
        // An ordinary message is mailed, after which the button and the input field turn off so no
        // second mail can be sent.
        World.Run("set InputTxt Great game\nFeedback.MailBt");
        Assert.Equal("Mail sent", World.Get<Text>("MailBtTxt").text);
        Assert.False(World.Get<Button>("MailBt").interactable);
        Assert.False(World.Get<InputField>("InputField").interactable);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job22_TutorialRunsSeventeenStepsSkipsAndRestarts()
    {
        World.Start();
        World.Run("IngameMenu.TutorialBtClick");
        Assert.True(Active("HalfTransparent"));
        Assert.StartsWith("This is matter.", Tutorial.s.text.GetComponent<Text>().text);
        // Tutorial progress values at which the step waits for the invisible button; at every
        // other value the half-transparent overlay is pressed.
        var onInvisBt = new[] { 3, 6, 8, 10, 12, 14, 15, 16 };
        for (int step = 0; step < 17; step++)
        {
            // The button is chosen from the progress before the press, so each pass moves the
            // tutorial one step; once progress reaches 4 the menu has switched to Upgrades.
            World.Run(onInvisBt.Contains(Tutorial.progress) ? "Tutorial.InvisBt" : "Tutorial.HalfTransparentBt");
            if (Tutorial.progress == 4)
                Assert.Equal(C.MenuStates.Upgrades, MenuControl.s.curState);
        }
        // After 17 presses the tutorial is done and its overlay and skip button are hidden.
        Assert.Equal(17, Tutorial.progress);
        Assert.False(Active("HalfTransparent") || Active("SkipBt"));
        // A second run is begun, advanced once and skipped; the tutorial entry button then also
        // hides its separator.
        World.Run("IngameMenu.TutorialBtClick\nTutorial.HalfTransparentBt\nTutorial.SkipBt\nTutorialEntry.BtClick");
        Assert.False(Active("HalfTransparent") || Active("SkipBt"));
        Assert.False(Active("TutorialEntry/Seperator"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job23_OutdatedGameShowsTheUpdateScreen()
    {
        // The environment variable is process-wide, so the finally block clears it and resets
        // Engine.quit whatever the asserts do.
        Environment.SetEnvironmentVariable("GAME_SERVER_MIN_VERSION", "1.5.0");
        try
        {
            // With 1.5.0 as the minimum, four seconds of the splash scene end with the update menu
            // in view.
            World.Reset();
            Engine.LoadScene("Splash");
            Engine.Run(4f);
            Assert.Equal(0f, MenuControl.s.updateMenu.transform.localPosition.x);
            // The download button opens the store page and then quits.
            string output = World.Run("WarningMenu.DownloatBt");
            Assert.Contains("OpenURL market://details?id=com.example.idleuniverse", output);
            Assert.Contains("Quit", output);
            Assert.Empty(Engine.errors);
            // Lowering the minimum to 0.5.0 and loading again leaves the game not outdated.
            Environment.SetEnvironmentVariable("GAME_SERVER_MIN_VERSION", "0.5.0");
            World.Reset();
            Engine.LoadScene("Splash");
            Engine.Run(4f);
            Assert.False(VersionCheck.outdated);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_MIN_VERSION", null);
            Engine.quit = false;
        }
    }

    [Fact]
    public void Job24_OtherAppsShowsThePromoAndOpensItsLink()
    {
        World.Start();
        // After a short wait the promo screen is current and shows a 200 by 400 texture; clicking
        // the image opens the promoted app's store page.
        World.Run("ShopMenu.OtherAppsBt\nwait 0.04");
        Assert.Equal(C.MenuStates.Promo, MenuControl.s.curState);
        Assert.Equal(0f, X("PromoMenu"));
        Assert.Equal((200, 400), (World.Get<Image>("PromoImage").sprite.texture.width, World.Get<Image>("PromoImage").sprite.texture.height));
        Assert.Contains("OpenURL market://details?id=com.example.other", World.Run("click PromoImage"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job25_PlayGamesKeepsAchievementsAndScores()
    {
        World.Start();
        // Before login the achievements button offers a login instead, and two seconds later Play
        // Games reports the player as signed in.
        World.Run("HomeMenu.ShowAchievementsBt");
        Assert.Equal("Login", World.Get<Text>("Accept").text);
        Engine.Run(2f);
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        // With 5 antimatter ever earned the prestige achievement is at 100%, and the statistics
        // button posts Controller.GetScore() to the leaderboard.
        Player.antimatterAlltime = 5;
        string output = World.Run("HomeMenu.ShowAchievementsBt\nHomeMenu.PlayerStatisticsBt");
        Assert.Contains("ACHIEVEMENT_ID_PRESTIGE: 100%", output);
        Assert.Contains("LEADERBOARD_ID: " + Controller.GetScore(), output);
        // After ten more seconds the rank text reads rank 1.
        Engine.Run(10f);
        Assert.Equal("Worldrank: →1", World.Get<Text>("RankInfo").text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job26_ToastClosesAfterItsTimeOrByItsButton()
    {
        World.Start();
        var canvas = Program.Resolve("MyCanvas").transform;
        // Child count before the toast, used to see the toast's object come and go.
        int before = canvas.childCount;
        Toast.s.CreateToast("hi", 1);
        Assert.Contains(": hi", World.Run("print MyCanvas"));
        // A one-second toast is gone after 1.3 seconds.
        Engine.Run(1.3f);
        Assert.Equal(before, canvas.childCount);
        Toast.s.CreateToast("bye", 5);
        // The new toast is the last child, so its index equals the old count: with 5 children
        // before, it is MyCanvas/5. Clicking it closes it early.
        World.Run("click MyCanvas/" + before + "\nwait 0.02");
        Assert.Equal(before, canvas.childCount);
        // A floating text for 1500 matter shows +1.5k inside Container.
        FloatTxt.s.Init(1500, 0, 0, Color.white, 1, 42);
        Assert.Contains(": +1.5k", World.Run("print Container"));
        Assert.Empty(Engine.errors);
    }

    /// <summary>
    /// Each case pairs a value with the text Converter.Convert must give: plain below 1000, then k,
    /// M, B and T, then letter pairs from 1e15.
    /// </summary>
    [Theory]
    [InlineData(999.99, "999.99")]
    [InlineData(1500, "1.5k")]
    [InlineData(2e6, "2M")]
    [InlineData(3e9, "3B")]
    [InlineData(4e12, "4T")]
    [InlineData(1e15, "1aa")]
    [InlineData(2e16, "2ab")]
    public void Job27_NumbersGetSuffixes(double value, string shown)
    {
        World.Start();
        Assert.Equal(shown, Converter.Convert(value));
    }

    [Fact]
    public void Job28_SoundsPlayAtTheirVolumes()
    {
        World.Start();
        // Clicking plays ClickSound at half volume.
        World.Run("click ClickSound");
        Assert.True(World.Get<AudioSource>("ClickSound").isPlaying);
        Assert.Equal(0.5f, World.Get<AudioSource>("ClickSound").volume);
        // The tap sound's pitch is checked as a range from 0.6 to 0.9 rather than one value, and
        // its volume of 0.2 to four decimals.
        World.Run("TapTargetSound.PlaySound");
        var tap = World.Get<AudioSource>("TapTarget");
        Assert.True(tap.isPlaying);
        Assert.InRange(tap.pitch, 0.6f, 0.9f);
        Assert.Equal(0.2f, tap.volume, 4);
        // The second AudioSource on Music is the dark matter sound; it stays silent until
        // PlayDarkMatter, then plays at half volume.
        var darkMatter = Program.Resolve("Music").GetComponents<AudioSource>()[1];
        Assert.False(darkMatter.isPlaying);
        World.Run("Music.PlayDarkMatter");
        Assert.True(darkMatter.isPlaying);
        Assert.Equal(0.5f, darkMatter.volume);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Job29_MeasurePrintsTheSummedTimeAfter101Calls()
    {
        World.Start();
        // The first 100 calls print nothing; the 101st prints the summed time in milliseconds,
        // expected as 100 times Time.time in ms to three decimals.
        Assert.Equal(string.Empty, World.Capture(() => Enumerable.Range(0, 100).ToList().ForEach(i => MeasurePerf.Measure())));
        Assert.Equal(100 * Time.time * 1000d, double.Parse(World.Capture(MeasurePerf.Measure)), 3);
    }

    [Fact]
    public void Job30_FastActionAndThreadSafeStore()
    {
        var calls = new List<string>();
        var action = new FastAction();
        Action a = () => calls.Add("a"), b = () => calls.Add("b");
        // Adding the same delegate twice keeps one entry: the first Call yields a and b, and after
        // one Remove of a the second yields only b.
        action.Add(a);
        action.Add(b);
        action.Add(a);
        action.Call();
        action.Remove(a);
        action.Call();
        Assert.Equal(new[] { "a", "b", "b" }, calls);
        int created = 0;
        // The factory runs once per key: two reads of key 1 and one of key 2 create two values.
        var store = new ThreadSafeStore<int, string>(k => { created++; return "v" + k; });
        Assert.Equal(("v1", "v1", "v2"), (store.Get(1), store.Get(1), store.Get(2)));
        Assert.Equal(2, created);
    }
}
