/*
 * Measures how long the game was out of focus and turns that time into a temporary production
 * multiplier shown as a time warp. A static timestamp is refreshed every fixed step while the game
 * is focused. When focus returns, the gap is added to the away total and the reward button
 * appears. Confirming the reward converts the capped away time into warp seconds, and FixedUpdate
 * then plays the multiplier out as a ramp-up, plateau and ramp-down that GetBoost exposes to the
 * rest of the game.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Assets.SimpleAndroidNotifications;

public class IdleReward : MonoBehaviour {
    public static IdleReward s;
    public GameObject idleRewardPanel;
    public Animator animator;
    public Text text;
    public LocalizationParamsManager param;
    public ParticleSystem timewarp;
    /// <summary>
    /// Together, focused and evaluated gate the timestamp updates, so the time stays frozen at the
    /// last focused moment until the away gap has been counted.
    /// </summary>
    public static bool focused = true;
    public static System.DateTime time;
    public static int away;
    public static bool evaluated;
    public static float mult = 1f;
    public GameObject speedBuff;

    public static float warpTime = 0;
    public static float length = 0;
    public static float height = 0;
    public static float warpedTime = 0;

    private void Awake() {
        s = this;
    }

    private void Start() {
        HandleFocusStart();
    }

    void FixedUpdate()
    {
        if(focused && evaluated) {
            time = System.DateTime.Now;
        }
        // Each fixed step counts as 0.02 seconds of warp. The multiplier rises over the first
        // quarter, holds through the middle half and falls over the last quarter, a trapezoid
        // whose extra area equals warpTime.
        if (warpTime > 0) {
            warpedTime += 0.02f;
            if (warpedTime < length * 0.25f) {
                mult = 1 + height * (4 * warpedTime / length);
                setInfo();
                timewarp.startSpeed = 80 * warpedTime / length;
            } else if (warpedTime < length * 0.75f) {
                mult = 1 + height;
                setInfo();
            } else if (warpedTime < length) {
                mult = 1 + height * (4 * (length-warpedTime) / length);
                // Clamps the tail so the multiplier never drops below 1, and ends the ramp early.
                if (mult <= 1f) {
                    mult = 1f;
                    warpedTime = length;
                }
                setInfo();
                timewarp.startSpeed = 80 * (1-warpedTime / length);
            } else {
                mult = 1f;
                speedBuff.GetComponent<Text>().text = "Time warp x1.00: 100.00% done";
                // The finished text stays up for two extra seconds before the warp is cleared and
                // saved.
                if (warpedTime > length + 2) {
                    speedBuff.SetActive(false);
                    warpTime = 0;
                    warpedTime = 0;
                    timewarp.Stop();
                    SaveLoad.LocalSave();
                }
            }
        }
    }

    private void setInfo() {
        speedBuff.GetComponent<Text>().text = "Time warp x" + (mult).ToString("##.00") + ": " + (warpedTime / length * 100f).ToString("##.00") + "% done";
    }

    public void ToggleBt()
    {
        if (animator.GetBool("active")) {
            animator.SetBool("active", false);
        } else {
            animator.SetBool("active", true);
            idleReward();
        }
    }
    public void SetWarpValues() {
        // Chosen so that the boosted area, 0.75 * length * height, equals warpTime. For warpTime
        // 3600, length is 60 and height is 80, so mult ramps up to 81 over 15 s, holds for 30 s
        // and ramps back down over 15 s.
        length = Mathf.Sqrt(warpTime);
        height = warpTime / (3f * (length / 4f));
        speedBuff.SetActive(true);
        if (HomeMenu.effectsOn) {
            timewarp.Play();
        }
    }
    public void rewardOkBt()
    {
        animator.SetBool("active", false);
        float idleEffectivity = (float)(Constants.C.IDLEEFFECTIVITY + Controller.artifacts[Constants.C.A.Idle].effect / 100);
        // Away time is capped at 8 hours plus the eternity artifact's effect in hours, giving
        // 28800 seconds with no bonus; this matches the duration shown in idleReward and the
        // notification delay.
        away = System.Math.Min(away, (8 + (int)(Controller.artifacts[Constants.C.A.Eternity].effect)) * 60*60);
        warpTime = away * idleEffectivity;
        SetWarpValues();
        warpedTime = 0;
        // Clearing away keeps the same seconds from being claimed twice.
        away = 0;
        GetComponent<Button>().interactable = false;
        GetComponent<CanvasGroup>().alpha = 0;
    }
    public static float GetBoost() {
        return mult;
    }
    public void idleReward()
    {
        // Splits the seconds into days, hours, minutes and seconds, so 90061 gives 1, 1, 1 and 1.
        int days = away / (24 * 60 * 60);
        int hours = (away - 24*60*60 * days) / (60 * 60);
        int mins = (away - 24 * 60 * 60 * days - 60 * 60 * hours) / 60;
        int secs = away - 24 * 60 * 60 * days - 60 * 60 * hours - 60 * mins;

        param.SetParameterValue("d", "" + days, true);
        param.SetParameterValue("h", "" + hours, true);
        param.SetParameterValue("m", "" + mins, true);
        param.SetParameterValue("s", "" + secs, true);

        idleRewardPanel.transform.Find("Slider").GetComponent<Slider>().value = (float)(Constants.C.IDLEEFFECTIVITY + Controller.artifacts[Constants.C.A.Idle].effect / 100);
        idleRewardPanel.transform.Find("Slider").GetComponentInChildren<Text>().text = 50d + (float)Controller.artifacts[Constants.C.A.Idle].effect + "%";
        idleRewardPanel.transform.Find("Duration").GetComponent<Text>().text = 8 + Controller.artifacts[Constants.C.A.Eternity].effect + " hours";
    }

    private void OnApplicationFocus(bool hasFocus) {
        focused = hasFocus;
        if (!hasFocus) {
            // Losing focus clears evaluated so that the next focus gain counts the gap. Accounting
            // that is skipped while an ad plays also leaves evaluated false, so a later focus
            // event retries it.
            evaluated = false;
        }
        if (!evaluated) {
            HandleFocusStart();
        }
    }

    public void HandleFocusStart() {
        if (focused && !PlayAd.adWatching) {
            evaluated = true;
            away += (int)(System.DateTime.Now - time).TotalSeconds;
            if (away >= 1) {
                // The button appears only when no warp is running, since mult is above 1 only
                // during a warp.
                if (mult == 1) {
                    GetComponent<Button>().interactable = true;
                    GetComponent<CanvasGroup>().alpha = 1;
                }
            } else if (away <= 0) {
                away = 0;
                GetComponent<Button>().interactable = false;
                GetComponent<CanvasGroup>().alpha = 0;
            }
            SaveLoad.LocalSave();
        }
    }

    /// <summary>
    /// Unity calls this on both pause and resume, so the single reminder is cancelled and
    /// rescheduled each time for the end of the away cap.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        NotificationManager.CancelAll();
        if (PlayerPrefs.GetInt("push") == 1) {
            double days = 8 + Controller.artifacts[Constants.C.A.Eternity].effect;
            NotificationManager.SendWithAppIcon(System.TimeSpan.FromHours(days),
                       "Idle Universe",
                       "You can't freeze time any longer!",
                       Color.blue,
                       Assets.SimpleAndroidNotifications.NotificationIcon.Return);
        }
        SaveLoad.LocalSave();
    }
}
