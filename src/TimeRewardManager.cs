/*
 * Grants a random coin reward once per timeIntervalInMinute and stores the last claim in
 * PlayerPrefs as a formatted time string. CheckTime first compares the local clock with the stored
 * time. When a reward looks due, it confirms this with TimeWorker.GetTimeFromGoogle and enables
 * the button only if the device is online and both clocks agree. The check runs at start and then
 * periodically from FixedUpdate. Claiming keeps the amount so that a finished rewarded ad can add
 * it again through AdsController.rewardAction.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Менеджет для начислении денег за заравствие
/// Зашита от "ручных часов"
/// </summary>
public class TimeRewardManager : MonoBehaviour
{
    [SerializeField]
    private GameObject timeRewardWindow=null;

    [SerializeField]
    private Text rewardedCoinsCount=null;
    [SerializeField]
    private TimeRewardButton timeBtn=null;

    const string LAST_REWARD_TIME = "qFJ3ri#";
    const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
    const int _timeToCheck = 500;
    int _curTime = 0;

    [SerializeField]
    int minMoneyReward = 5, maxMoneyReward = 50;
    int lastAddedMoney;

    [SerializeField, Range(1, 120)]
    int timeIntervalInMinute = 30;

    private void Start()
    {
        if (!timeBtn)
        {
            Debug.LogWarning("[TimeRewardManager] TimeRewardButton script not set.");
            return;
        }

        CheckTime();
    }

    private void FixedUpdate()
    {
        // The counter must pass 500 before it resets, so CheckTime runs on every 502nd call; at
        // the default 0.02 s fixed timestep that is about 10 seconds.
        if (_curTime > _timeToCheck)
        {
            CheckTime();
            _curTime = 0;
        }
        else _curTime++;
    }

    private void CheckTime()
    {
        DateTime lastDateTime = GetLastSavedTime();

        if (IsTimeToReward(timeIntervalInMinute, DateTime.Now, lastDateTime))
        {
            // A reward due by the local clock is confirmed against TimeWorker's time; offline, or
            // with disagreeing clocks, the gift shows but the button stays disabled.
            if (Application.internetReachability != NetworkReachability.NotReachable &&
                IsTimeToReward(timeIntervalInMinute, TimeWorker.GetTimeFromGoogle(), lastDateTime))
            {
                timeBtn.SetGiftState(true);
                timeBtn.SetTextState(false);
                timeBtn.SetButtonEnabled(true);
            }
            else
            {
                timeBtn.SetGiftState(true);
                timeBtn.SetTextState(false);
                timeBtn.SetButtonEnabled(false);
                Debug.LogWarning("[TimeRewardManager] Time not sync!");
            }
        }
        else
        {
            timeBtn.SetGiftState(false);
            timeBtn.SetTextState(true);
            // With a 30-minute interval and 12 minutes elapsed, the label reads 18 followed by the
            // localized word.
            timeBtn.SetText(string.Format("{0} {1}", (timeIntervalInMinute - MinutesToReward(DateTime.Now, lastDateTime)), UI_TextLoader.LoadLocalisation("text_minute")));
            timeBtn.SetButtonEnabled(false);
        }
    }


    public void RewardButton_Click()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Unity's integer Random.Range excludes the maximum, so the defaults give 5 to 49
            // coins.
            int moneyCount = UnityEngine.Random.Range(minMoneyReward, maxMoneyReward);
            lastAddedMoney = moneyCount;
            MoneyController.Add(moneyCount);

            UIController.IsMoneyUINeedToUpdate();
            rewardedCoinsCount.text = string.Format("{0}", moneyCount);

            SaveCurrentTime();
            CheckTime();
        }
        else
        {
            if (timeRewardWindow)
            {
                timeRewardWindow.SetActive(false);
            }
            string msgText = UI_TextLoader.LoadLocalisation("text_time_not_sync");
            MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), msgText);

            Debug.LogWarning("[TimeRewardManager] Can't add coins, no internet.");

            CheckTime();
        }
    }

    public void GetIncreaseRewardButton_Click()
    {
        // Only arms the callback; AdsController calls it when an ad finishes while online.
        AdsController.rewardAction = IncreaseMoneyAfterAdv;
    }

    void IncreaseMoneyAfterAdv()
    {
        MoneyController.Add(lastAddedMoney);

        UIController.IsMoneyUINeedToUpdate();

        SaveCurrentTime();

        CheckTime();

        MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("reward_inc_for_adv"));


    }


    #region utils

    int MinutesToReward(DateTime now, DateTime lst)
    {
        return (int)(now - lst).TotalMinutes;
    }

    bool IsTimeToReward(float timeOut, DateTime now, DateTime lst)
    {
        TimeSpan compTime = now - lst;

        // A change of year, month or day number also counts as due: last claim at 23:50, now 00:10
        // the next day, returns true after 20 minutes.
        if (now.Year > lst.Year || now.Month > lst.Month || now.Day > lst.Day || compTime.TotalMinutes >= timeOut)
            return true;

        return false;
    }

    void SaveCurrentTime()
    {
        PlayerPrefs.SetString(LAST_REWARD_TIME, TimeWorker.GetTimeFromGoogle().ToString(TIME_FORMAT));
    }

    DateTime GetLastSavedTime()
    {
        string lastRewardTime = PlayerPrefs.GetString(LAST_REWARD_TIME);

        // On first run nothing is stored, so the current time is saved and the countdown starts
        // from now.
        if (lastRewardTime.Trim().Length == 0)
        {
            SaveCurrentTime();
            lastRewardTime = PlayerPrefs.GetString(LAST_REWARD_TIME);
        }

        // Uses the same format as SaveCurrentTime, with the invariant culture.
        return DateTime.ParseExact(lastRewardTime, TIME_FORMAT, CultureInfo.InvariantCulture);
    }

    #endregion

}
