/*
 * Handles the home menu's settings and social buttons. Awake fills the static achievement id table
 * and restores three on/off preferences from PlayerPrefs, and it exposes effects and floating
 * numbers as static flags that other scripts read. Each toggle later flips the same int key
 * between 1 and 0, recolours its button white or disabled, and saves at once. Play Games buttons
 * open their UI only when the player is authenticated and otherwise open the sign-in offer panel.
 * The audio buttons forward to Music, and the cloud buttons use Database and OfferPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class HomeMenu : MonoBehaviour {
    public Button notificationBt;
    public Button effectsBt;
    public Button floattxtBt;
    /// <summary>
    /// Sized by the building count and indexed by position; Awake writes 31 fixed ids into it.
    /// </summary>
    public static string[] achievements = new string[Constants.C.BUILDINGS];

    public static bool effectsOn = true;
    public static bool numbersOn = true;

    public void Awake()
    {
        achievements[0] = "ACHIEVEMENT_ID_0";
        achievements[1] = "ACHIEVEMENT_ID_1";
        achievements[2] = "ACHIEVEMENT_ID_2";
        achievements[3] = "ACHIEVEMENT_ID_3";
        achievements[4] = "ACHIEVEMENT_ID_4";
        achievements[5] = "ACHIEVEMENT_ID_5";
        achievements[6] = "ACHIEVEMENT_ID_6";
        achievements[7] = "ACHIEVEMENT_ID_7";
        achievements[8] = "ACHIEVEMENT_ID_8";
        achievements[9] = "ACHIEVEMENT_ID_9";
        achievements[10] = "ACHIEVEMENT_ID_10";
        achievements[11] = "ACHIEVEMENT_ID_11";
        achievements[12] = "ACHIEVEMENT_ID_12";
        achievements[13] = "ACHIEVEMENT_ID_13";
        achievements[14] = "ACHIEVEMENT_ID_14";
        achievements[15] = "ACHIEVEMENT_ID_15";
        achievements[16] = "ACHIEVEMENT_ID_16";
        achievements[17] = "ACHIEVEMENT_ID_17";
        achievements[18] = "ACHIEVEMENT_ID_18";
        achievements[19] = "ACHIEVEMENT_ID_19";
        achievements[20] = "ACHIEVEMENT_ID_20";
        achievements[21] = "ACHIEVEMENT_ID_21";
        achievements[22] = "ACHIEVEMENT_ID_22";
        achievements[23] = "ACHIEVEMENT_ID_23";
        achievements[24] = "ACHIEVEMENT_ID_24";
        achievements[25] = "ACHIEVEMENT_ID_25";
        achievements[26] = "ACHIEVEMENT_ID_26";
        achievements[27] = "ACHIEVEMENT_ID_27";
        achievements[28] = "ACHIEVEMENT_ID_28";
        achievements[29] = "ACHIEVEMENT_ID_29";
        achievements[30] = "ACHIEVEMENT_ID_30";

        // A missing key defaults to 1, so a fresh install starts with notifications, effects and
        // numbers all on.
        if (!PlayerPrefs.HasKey("push")) {
            PlayerPrefs.SetInt("push", 1);
            PlayerPrefs.Save();
        }
        // Here only the button colour reflects the push setting; IdleReward reads the key again
        // when the app pauses to decide whether to schedule a reminder.
        if (PlayerPrefs.GetInt("push") == 1) {
            notificationBt.image.color = Color.white;
        } else {
            notificationBt.image.color = Constants.C.myDisabledButton;
        }

        if (!PlayerPrefs.HasKey("effects")) {
            PlayerPrefs.SetInt("effects", 1);
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.GetInt("effects") == 1) {
            effectsOn = true;
            effectsBt.image.color = Color.white;
        } else {
            effectsOn = false;
            effectsBt.image.color = Constants.C.myDisabledButton;
        }

        if (!PlayerPrefs.HasKey("floattxts")) {
            PlayerPrefs.SetInt("floattxts", 1);
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.GetInt("floattxts") == 1) {
            numbersOn = true;
            floattxtBt.image.color = Color.white;
        } else {
            numbersOn = false;
            floattxtBt.image.color = Constants.C.myDisabledButton;
        }
    }

    /// <summary>
    /// Builds a default client configuration and activates Play Games as the backend for the Social
    /// calls used below.
    /// </summary>
    public static void connectGPG() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Reports full progress for two one-off achievements whenever their condition holds; a failed
    /// report is only mailed, not retried.
    /// </summary>
    private void updateAchievements() {

        // Prestige
        if (Player.antimatterAlltime > 0) {
            Social.ReportProgress("ACHIEVEMENT_ID_PRESTIGE", 100, (bool success) => {
                if (!success) {
                    Mail.mail("Achievement", "Sending Prestige failed");
                }
            });
        }

        // Let play and play
        if (AbilityMenu.autotapping > 0) {
            Social.ReportProgress("ACHIEVEMENT_ID_LET_PLAY", 100, (bool success) => {
                if (!success) {
                    Mail.mail("Achievement", "Sending Play and let play failed");
                }
            });
        }
    }

    public void ShowAchievementsBt() {
        if (PlayGamesPlatform.Instance.IsAuthenticated()) {
            // Achievements are brought up to date just before the list opens.
            updateAchievements();
            Social.ShowAchievementsUI();
        } else {
            OfferPanel.s.openPanel(Constants.C.Offer.GPG);
        }
    }
    public void PlayerStatisticsBt() {
        if (PlayGamesPlatform.Instance.IsAuthenticated()) {
            // The current score is submitted before the leaderboard opens; the UI call does not
            // wait for the result callback.
            Social.ReportScore(Controller.GetScore(), "LEADERBOARD_ID", (bool success) => {
                if (!success) {
                    Mail.mail("New Leaderboard", "Sending new Leaderboardscore failed");
                }
            });
            Social.ShowLeaderboardUI();
        } else {
            OfferPanel.s.openPanel(Constants.C.Offer.GPG);
        }
    }
    public void QuitBt() {
        // Saves before quitting so that progress made since the last save is kept.
        SaveLoad.LocalSave();
        Application.Quit();
    }
    public void WipeSaveBt() {
        OfferPanel.s.openPanel(Constants.C.Offer.Delete);
    }
    public void VibrationBt() {
        Music.s.toggleVibration();
    }
    public void MusicVolumeSlider() {
        Music.s.changeMusicVolume();
    }
    public void SoundVolumeSlider() {
        Music.s.changeSoundVolume();
    }
    public void MusicBt() {
        Music.s.toggleMusic();
    }
    public void SoundBt() {
        Music.s.toggleSound();
    }
    public void NotificationBt() {
        if (PlayerPrefs.GetInt("push") == 1) {
            PlayerPrefs.SetInt("push", 0);
            notificationBt.image.color = Constants.C.myDisabledButton;
        } else {
            PlayerPrefs.SetInt("push", 1);
            notificationBt.image.color = Color.white;
        }
        PlayerPrefs.Save();
    }
    public void CloudSaveBt() {
        // Database.Store is a coroutine, so it has to run through StartCoroutine on this
        // behaviour.
        StartCoroutine(Database.s.Store());
    }
    public void CloudLoadBt() {
        OfferPanel.s.openPanel(Constants.C.Offer.LoadConf);
    }
    public void EffectsBt() {
        // Turning effects off stops both the background and the time-warp particles. Turning them
        // on restarts only the background, because IdleReward starts the time-warp particles
        // itself when a warp begins and effects are on.
        if (PlayerPrefs.GetInt("effects") == 1) {
            PlayerPrefs.SetInt("effects", 0);
            effectsOn = false;
            effectsBt.image.color = Constants.C.myDisabledButton;
            IngameMenu.s.backgroundParticles.Stop();
            IdleReward.s.timewarp.Stop();
        } else {
            PlayerPrefs.SetInt("effects", 1);
            effectsOn = true;
            effectsBt.image.color = Color.white;
            IngameMenu.s.backgroundParticles.Play();
        }
        PlayerPrefs.Save();
    }
    public void NumbersBt() {
        if (PlayerPrefs.GetInt("floattxts") == 1) {
            PlayerPrefs.SetInt("floattxts", 0);
            numbersOn = false;
            floattxtBt.image.color = Constants.C.myDisabledButton;
        } else {
            PlayerPrefs.SetInt("floattxts", 1);
            numbersOn = true;
            floattxtBt.image.color = Color.white;
        }
        PlayerPrefs.Save();
    }
    public void ChangeLangaugeBt() {
        // Toggles between English and German; any other current language switches to English.
        if (I2.Loc.LocalizationManager.CurrentLanguage == "English") {
            I2.Loc.LocalizationManager.CurrentLanguage = "German";
        } else {
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
        }
        // The upgrade labels are rebuilt after the switch so they use the new language; each call
        // passes a fixed amount prefix and two localisation terms.
        Controller.upgrades[0].ChangeLanguage("+15% ", "C.U.ProdBt", "C.U.Prod");
        Controller.upgrades[1].ChangeLanguage("+10% ", "C.U.SpeedBt", "C.U.Speed");
        Controller.upgrades[2].ChangeLanguage("-20% ", "C.U.CostBt", "C.U.Cost");
        Controller.upgrades[3].ChangeLanguage("+1% ", "C.U.TapCritBt", "C.U.TapCrit");
        Controller.upgrades[4].ChangeLanguage("+20% ", "C.U.TapCritProdBt", "C.U.TapCritProd");
        Controller.upgrades[5].ChangeLanguage("+1% ", "C.U.ColCritBt", "C.U.ColCrit");
        Controller.upgrades[6].ChangeLanguage("+20% ", "C.U.ColCritProdBt", "C.U.ColCritProd");
        Controller.upgrades[7].ChangeLanguage("+.5% ", "C.U.TimeCritBt", "C.U.TimeCrit");
        Controller.upgrades[8].ChangeLanguage("+10% ", "C.U.TimeCritProdBt", "C.U.TimeCritProd");
    }
}
