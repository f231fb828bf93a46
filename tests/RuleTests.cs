/*
 * Scenario tests drive the game through Play. Each test builds a fresh scene on its own
 * PlayerPrefs file, puts saved values or statics in place in a beforeLaunch action where a rule
 * depends on launch state, then runs commands and checks texts, active objects, money and the
 * printed log. Online paths use a TimeServer. Offline paths rely on the failing default server URL
 * or the "online no" command. Most tests open with "answer no" to dismiss the dialog of the first
 * start.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// PlayerPrefs key under which the game keeps the last gift claim; the tests write it directly
    /// to give that claim a chosen age.
    /// </summary>
    private const string LAST_REWARD_TIME = "qFJ3ri#";

    /// <summary>
    /// Returns a beforeLaunch action, so the saved time and server are in place before Scene.Build
    /// runs Start and reads them. The time is written as local time to the second. With no server
    /// given, the default URL stays and the clock falls back to the device.
    /// </summary>
    private static Action SavedGiftTime(DateTime time, string server = null)
    {
        return () =>
        {
            PlayerPrefs.SetString(LAST_REWARD_TIME, time.ToString("yyyy-MM-dd HH:mm:ss"));
            if (server != null) TimeWorker.timeServerUrl = server;
        };
    }

    [Fact]
    public void TheTimeGiftGrantsCoinsAndTheSameAgainForAnAd()
    {
        // The server answers with the current UTC time, so the online clock agrees with the device
        // clock.
        using (TimeServer server = new TimeServer(DateTime.UtcNow))
        {
            // 31 minutes back is past the 30-minute wait shown after a claim, so the gift is ready
            // at launch.
            Play play = new Play(SavedGiftTime(DateTime.Now.AddMinutes(-31), server.Url)).Run("answer no");
            Assert.True(play.Get<Button>("GiftButton").enabled);
            Assert.True(play.Active("GiftImage"));
            play.Run("click Scripts show GiftWindow", "click Scripts RewardButton_Click");
            // Starting from zero coins, the whole balance is the reward, which must also show in
            // both texts.
            int coins = MoneyController.GetCurrent();
            Assert.InRange(coins, 5, 49);
            Assert.Equal(coins.ToString(), play.Text("RewardedCoins"));
            Assert.Equal(coins.ToString(), play.Text("ShopMoney"));
            Assert.False(play.Get<Button>("GiftButton").enabled);
            Assert.Equal("30 min", play.Text("GiftText"));
            // Finishing the ad after the doubling offer adds the same amount again, so 17 coins
            // would become 34.
            play.Run("click Scripts GetIncreaseRewardButton_Click", "click Scripts ShowAd", "ad finished");
            Assert.Equal(2 * coins, MoneyController.GetCurrent());
            Assert.Contains("message: Message | Thank you! The gift is doubled.", play.Printed);
        }
    }

    [Fact]
    public void TheGiftWaitsItsIntervalAndNeedsTheNetwork()
    {
        // 12.9 of 30 minutes gone leaves 17.1, which shows rounded up as 18 min; no server is
        // given, so this countdown works from the device clock.
        Play play = new Play(SavedGiftTime(DateTime.Now.AddMinutes(-12.9))).Run("answer no");
        Assert.Equal("18 min", play.Text("GiftText"));
        Assert.False(play.Get<Button>("GiftButton").enabled);

        // 40 minutes is past the wait, so only the network blocks the claim: offline, the reward
        // pays nothing, closes the window and keeps the button off.
        play = new Play(SavedGiftTime(DateTime.Now.AddMinutes(-40))).Run("answer no", "online no", "click Scripts show GiftWindow", "click Scripts RewardButton_Click");
        Assert.Equal(0, MoneyController.GetCurrent());
        Assert.False(play.Active("GiftWindow"));
        Assert.Contains("message: Message | No connection: the gift needs the internet.", play.Printed);
        Assert.False(play.Get<Button>("GiftButton").enabled);
    }

    [Fact]
    public void TheOnlineClockIsTheTimeServersDateAndTheDevicesWhenOffline()
    {
        // The server's UTC time comes back converted to local time, so the comparison holds in any
        // time zone.
        DateTime serverTime = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        using (TimeServer server = new TimeServer(serverTime))
        {
            TimeWorker.timeServerUrl = server.Url;
            Assert.Equal(serverTime.ToLocalTime(), TimeWorker.GetTimeFromGoogle());
        }
        // With this failing address, the call falls back to the device clock and must land within
        // the last five seconds.
        TimeWorker.timeServerUrl = "http://127.0.0.1:1/";
        Assert.InRange(TimeWorker.GetTimeFromGoogle(), DateTime.Now.AddSeconds(-5), DateTime.Now);
    }

    [Fact]
    public void EnergyDrainGrowsEachTickAndDoublesWhenIdle()
    {
        // axis 1 keeps the player moving; 2.02 seconds lets the first tick land before the check.
        Play play = new Play().StartRun().Run("axis 1", "wait 2.02");
        Assert.Equal(99, play.Energy);
        play.Run("wait 2");
        Assert.Equal(97, play.Energy);
        // From 99 the drops are 2, then 3 on the first tick after the axis goes to 0, then 8,
        // which is twice the next step of 4.
        play.Run("axis 0", "wait 2");
        Assert.Equal(94, play.Energy);
        play.Run("wait 2");
        Assert.Equal(86, play.Energy);
    }

    [Fact]
    public void DamageIsFollowedByAShortInvulnerability()
    {
        // The first enemy hit sets the player's gravity scale to -0.33.
        Play play = new Play().StartRun().Run("axis 1", "wait 1").Hit("Enemy");
        Assert.Equal(-0.33f, play.Scene.Player.GetComponent<Rigidbody2D>().gravityScale);
        // A second hit at once leaves energy at 50. After 1.6 s a further hit takes it to 0 and
        // locks the controls.
        play.Hit("Enemy");
        Assert.Equal(50, play.Energy);
        play.Run("wait 1.6").Hit("Enemy");
        Assert.Equal(0, play.Energy);
        Assert.True(play.Scene.Player.GetComponent<PlayerController>().IsControlLock);
        // With the run over, touching a Friend scores nothing.
        play.Hit("Friend");
        Assert.Equal(0, ScoreController.Current);
    }

    [Fact]
    public void TheCoinsOfferComesOnTheFirstStartThenAfterThreeMoreAndOnlyOnline()
    {
        Play play = new Play().Run("answer no");
        bool[] offered = new bool[6];
        for (int start = 0; start < 6; start++)
        {
            // Hiding the offer first makes Active reflect only this check; GameOver then ends the
            // cycle as a played game would.
            play.Run("click Scripts HideUI AdvOffer", "click Scripts CheckOfferAdvForMoney");
            offered[start] = play.Active("AdvOffer");
            play.Run("click Scripts GameOver");
        }
        // Offers on starts 0 and 4 give a spacing of four.
        Assert.Equal(new[] { true, false, false, false, true, false }, offered);
        // Offline, two more games bring the third check to start 8, where the spacing would offer
        // again, yet the offer stays hidden.
        play.Run("online no", "click Scripts HideUI AdvOffer", "click Scripts CheckOfferAdvForMoney", "click Scripts GameOver",
            "click Scripts CheckOfferAdvForMoney", "click Scripts GameOver", "click Scripts CheckOfferAdvForMoney");
        Assert.False(play.Active("AdvOffer"));
    }

    [Fact]
    public void AnAdThatStallsAsksToCancelAndASkippedOneKeepsItsReward()
    {
        // The money delegate is set before the ad; 10.1 s without an ad result opens the stall
        // prompt.
        Play play = new Play().Run("answer no", "click Scripts CheckOfferAdvForMoney", "click Scripts SetAdvControllerDelegateMoneyMethod", "click Scripts ShowAd", "wait 10.1");
        Assert.Equal("The video is taking long. Stop waiting?", MobileNativeDialog.Open.Single().Message);
        // Declining restarts the wait: 9.9 s later there is still no prompt, 0.2 s more brings it
        // back, and yes cancels to the main menu.
        play.Run("answer no", "wait 9.9");
        Assert.Empty(MobileNativeDialog.Open);
        play.Run("wait 0.2", "answer yes");
        Assert.False(play.Active("WaitText"));
        Assert.True(play.Active("MainMenu"));

        // A skipped ad starts no run, but the delegate remains, so a later finished ad still sets
        // the coin bonus and starts the run.
        play.Run("ad skipped");
        Assert.False(play.Game.IsPlay);
        play.Run("click Scripts ShowAd", "ad finished");
        Assert.True(FieldController.isIncreaseMoneyForAdv);
        Assert.True(play.Game.IsPlay);
    }

    [Fact]
    public void AFailedCoinsOfferAdStartsAPlainRun()
    {
        // A failed ad still starts the run, without the bonus flag, and clears failedAfterAds.
        Play play = new Play().Run("answer no", "click Scripts CheckOfferAdvForMoney", "click Scripts SetAdvControllerDelegateMoneyMethod", "click Scripts ShowAd", "ad failed");
        Assert.True(play.Game.IsPlay);
        Assert.False(FieldController.isIncreaseMoneyForAdv);
        Assert.Null(AdsController.failedAfterAds);
    }

    [Fact]
    public void AfterLaterTheRatePromptComesBackOnTheNinthCall()
    {
        Play play = new Play().Run("answer no");
        // Four checks, then the later answer; eight more checks open nothing, and the ninth brings
        // the prompt back.
        for (int i = 0; i < 4; i++) play.Run("click Scripts CheckRateMsg");
        play.Run("answer no");
        for (int i = 0; i < 8; i++) play.Run("click Scripts CheckRateMsg");
        Assert.Empty(MobileNativeDialog.Open);
        play.Run("click Scripts CheckRateMsg");
        Assert.Single(MobileNativeDialog.Open);
        // Offline, the check opens nothing.
        play.Run("answer no", "online no", "click Scripts CheckRateMsg");
        Assert.Empty(MobileNativeDialog.Open);
    }

    [Fact]
    public void SignInDeclinedShowsWhyAndTheRankNeedsMoreThanFiveGames()
    {
        // Auto sign-in is off and five games are already played when Start runs.
        Play play = new Play(() => { PlayerPrefs.SetInt("isPlayGamesAutoLogin", 0); GameController.GamesPlayed = 5; }).Run("answer no");
        play.Run("click Scripts LoginBtn", "answer no");
        Assert.Contains("message: Message | Without signing in, the leaderboard and achievements are off.", play.Printed);
        // Five games are not enough for the rank, so the extra text still shows the steering hint.
        play.Run("click Scripts SetAutoLogin", "click Scripts CheckExtTextState");
        Assert.True(play.Active("LeaderButton"));
        Assert.Equal("Steer left and right, collect friends and coins, dodge the red ones.", play.Text("ExtText"));
    }

    [Fact]
    public void TextLoaderLeavesTextsWhenItsArraysDiffer()
    {
        Play play = new Play().Run("answer no");
        // A one-name XML_DataName array no longer matches the loader's other arrays, so loading
        // logs the error and leaves PlayText unchanged, while a single key still loads the Russian
        // text.
        Scene.Set(play.Get<UI_TextLoader>("Scripts"), "XML_DataName", new[] { "ui_play" });
        play.Run("click Scripts ChangeLangCodeToRus", "click Scripts LoadLocalisation");
        Assert.Contains("error: Error! Can't load from XML to Text, array not correct set-up.", play.Printed);
        Assert.Equal("Play", play.Text("PlayText"));
        Assert.Equal("Пауза", UI_TextLoader.LoadLocalisation("text_pause"));
    }

    [Fact]
    public void TheBackgroundScrollsDownAndUpAroundTheCamera()
    {
        Play play = new Play().Run("answer no");
        Parallax2DBackground background = play.Game.field.backgroundScript;
        GameObject changed = null;
        background.IsLayerChanged += (sender, layer) => changed = layer;
        Transform camera = Camera.main.transform;
        // The camera script is turned off so the positions set here stay put between frames.
        camera.GetComponent<CameraScript>().enabled = false;
        camera.position = new Vector3(0, -5, -10);
        // At -5, one layer is moved below the camera to -20.
        EngineHost.Frame();
        Assert.Equal(-20, changed.transform.position.y);
        camera.position = new Vector3(0, 15, -10);
        // At 15, one layer moves up to 20 in this frame and another to 30 in the next, leaving
        // layers 10 apart from 0 to 30.
        EngineHost.Frame();
        Assert.Equal(20, changed.transform.position.y);
        EngineHost.Frame();
        Assert.Equal(30, changed.transform.position.y);
        Assert.Equal(new[] { 0f, 10f, 20f, 30f }, background.Layers.Select(l => l.position.y).OrderBy(y => y));

        // With scrolling off and parallax at 0.5, the camera's move from 15 to 19 shifts the
        // background by 4 × 0.5 = 2.
        background.scrolling = false;
        background.parallax = true;
        background.parallaxSpeed = 0.5f;
        camera.position = new Vector3(0, 19, -10);
        EngineHost.Frame();
        Assert.Equal(new Vector3(0, 2, 0), background.transform.position);
    }

    [Fact]
    public void DestroyedScriptsLeaveNoStaticHandlers()
    {
        Play play = new Play().Run("answer no");
        // Destroying the object that holds the game scripts must clear their static delegates,
        // which are checked after a frame processes the destroy.
        UnityEngine.Object.Destroy(play.Scene.Scripts);
        EngineHost.Frame();
        Assert.Null(ShopManager.BuyOrSelectSkin_Click);
        Assert.Null(UIController.showWaitFor);
        Assert.Null(GameController.DoGameOver);
    }

    [Fact]
    public void AxesComeWithAWarningOnceTheScoreAllowsThem()
    {
        Play play = new Play().StartRun();
        // An axe chance of 1 leaves the score as the only gate: no axes appear in 8 s, and after
        // 26 points they appear within 4 s with the warning and its sound.
        Scene.Set(play.Game.field, "careAxeChance", 1f);
        play.Run("wait 8");
        Assert.Empty(play.Live("Axe"));
        ScoreController.Add(26);
        play.Run("wait 4");
        Assert.NotEmpty(play.Live("Axe"));
        Assert.NotEmpty(play.Obj("WarningField").GetComponentsInChildren<UIWarningSetup>());
        Assert.Contains("sound: Warning", play.Printed);
    }
}
