/*
 * Runs the daily reward panel. A claim becomes available 22 hours after the last one, and a gap of
 * more than 48 hours resets the streak to day 1. The last claim time and the streak day are
 * static, so every instance shares them. While the Animator flag showPanel is set, Update shows a
 * countdown and rechecks availability every frame. claimBt pays dark matter, advances the day,
 * saves and recolours the day slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;

public class DailyReward : MonoBehaviour {
    
    public GameObject dailyRewardBt;
    /// <summary>
    /// MinValue means no claim has been made yet, so the first checkReady sees a gap far over 48
    /// hours and enables claiming at day 1.
    /// </summary>
    public static DateTime dailyRewardTime = DateTime.MinValue;
    public static int rewardDay = 1;
    public LocalizationParamsManager param;

    void Awake()
    {
        setColors();
    }

    void Start () {
        checkReady();
    }
    
    void Update () {
        if (transform.GetComponent<Animator>().GetBool("showPanel"))
        {
            var nextUpdate = dailyRewardTime.AddHours(22);
            int time = (int)(nextUpdate - DateTime.Now).TotalSeconds;
            if (time < 0)
            {
                transform.Find("Info").GetComponentInChildren<Text>().text = Constants.C.GetString("RewardMsgRdy");
            }
            else
            {
                // Splits the remaining seconds into hours, minutes and seconds. For example, 3725
                // gives h = 1, mh = 125, m = 2 and s = 5.
                int h = time / 3600;
                int mh = (time - h * 3600);
                int m = mh / 60;
                int s = mh - m * 60;
                transform.Find("Info").GetComponentInChildren<Text>().text = Constants.C.GetString("RewardMsg");
                param.SetParameterValue("h", "" + h, true);
                param.SetParameterValue("m", "" + m, true);
                param.SetParameterValue("s", "" + s, true);
            }
            checkReady();
        }
    }

    private void checkReady()
    {
        if((DateTime.Now - dailyRewardTime).TotalHours > 48)
        {
            rewardDay = 1;
            transform.Find("ClaimBt").GetComponent<Button>().interactable = true;
            dailyRewardBt.GetComponent<Image>().color = Color.white;
        }
        else if ((DateTime.Now - dailyRewardTime).TotalHours > 22)
        {
            transform.Find("ClaimBt").GetComponent<Button>().interactable = true;
            dailyRewardBt.GetComponent<Image>().color = Color.white;

        }else
        {
            transform.Find("ClaimBt").GetComponent<Button>().interactable = false;
            dailyRewardBt.GetComponent<Image>().color = new Color(1, 1, 1, .5f);
        }
    }

    private void setColors()
    {
        for (int i=1; i<=7; i++){
            if (rewardDay > i){
                transform.Find("DailyReward"+i).GetComponent<Image>().color = Constants.C.myLightPetrol;
            }
            else if (rewardDay == i){
                transform.Find("DailyReward"+i).GetComponent<Image>().color = Constants.C.myOrange;
            }
        }
        if (rewardDay >= 8){
            transform.Find("DailyReward8").GetComponent<Image>().color = Constants.C.myLightPetrol;
        }
    }

    public void dailyRewardsBt(){
        transform.GetComponent<Animator>().SetBool("showPanel",true);
    }

    public void claimBt()
    {
        // Pays 5 × (day + 1), capped at 40: day 1 gives 10, day 6 gives 35, and day 7 and later
        // give 40. dailyRewardTime and rewardDay are updated before SaveLoad.LocalSave runs.
        // setColors then highlights the next day.
        Controller.ChangeDarkMatter(Math.Min(5 * (rewardDay + 1), 40));
        transform.Find("ClaimBt").GetComponent<Button>().interactable = false;
        dailyRewardTime = DateTime.Now;
        rewardDay++;
        SaveLoad.LocalSave();
        setColors();
        GoogleAds.s.TryToShowVideo();
    }

    public void closeBt(){
        transform.GetComponent<Animator>().SetBool("showPanel",false);
    }
}
