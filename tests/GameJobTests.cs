using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, run from the start's scene through its command reader.</summary>
public class GameJobTests
{
    [Fact]
    public void LaunchShowsTheMenuFromPlayerPrefs()
    {
        Play play = new Play(() =>
        {
            // AMR feeds the score text and WOLF the shop money. The first-start flag at 0
            // suppresses the language dialog, as the empty dialog list at the end confirms.
            PlayerPrefs.SetInt("AMR", 7);
            PlayerPrefs.SetInt("WOLF", 12);
            PlayerPrefs.SetString(UI_LangChanger.LOC_CODE_PREFS, UI_LangChanger.locCodeRus);
            PlayerPrefs.SetInt("isFirstGameStart", 0);
        });
        Assert.True(play.Active("MainMenu"));
        Assert.Equal("7", play.Text("CurScore"));
        Assert.Equal("12", play.Text("ShopMoney"));
        Assert.Equal("Играть", play.Text("PlayText"));
        Assert.Equal("1.0", play.Text("Version"));
        // The selected control style's button is the one made non-interactable, here touch.
        Assert.False(play.Get<Button>("SelectTouch").interactable);
        Assert.True(play.Get<Button>("SelectTilt").interactable);
        Assert.False(play.Get<Button>("GiftButton").enabled);
        Assert.Equal("30 мин", play.Text("GiftText"));
        Assert.Equal("Skin0", play.Get<SpriteRenderer>("PlayerSprite").sprite.name);
        Assert.Empty(MobileNativeDialog.Open);
    }

    [Fact]
    public void FirstLaunchAsksTheLanguageAndTextsFollowIt()
    {
        Play play = new Play();
        // With empty prefs the launch asks for the language. Yes picks Russian.
        Assert.Equal("Language - Язык", MobileNativeDialog.Open.Single().Title);
        play.Run("answer yes");
        Assert.Equal("Играть", play.Text("PlayText"));
        Assert.False(play.Get<Button>("RusButton").interactable);
        Assert.True(play.Get<Button>("EngButton").interactable);
        // Order matters: the code changes first, texts reload from it, and then the buttons follow
        // the new language.
        play.Run("click Scripts ChangeLangCodeToEng", "click Scripts LoadLocalisation", "click Scripts SetLangButtonIntaractable");
        Assert.Equal("Play", play.Text("PlayText"));
        Assert.True(play.Get<Button>("RusButton").interactable);
        // After relaunch no dialog is printed, because the first answer is remembered.
        Assert.DoesNotContain("dialog:", play.Relaunch().Printed);
    }

    [Fact]
    public void ARunRisesFillsTheFieldAndDrainsEnergy()
    {
        // Six seconds into a run, the player and camera have risen past y 5 and gravity has turned
        // negative. Friends and enemies have spawned, energy has begun to drain, and skin 0's
        // start sound has played.
        Play play = new Play().StartRun().Run("wait 6");
        Assert.True(play.Game.IsPlay);
        Assert.True(play.Scene.Player.transform.position.y > 5);
        Assert.True(Camera.main.transform.position.y > 5);
        Assert.True(play.Scene.Player.GetComponent<Rigidbody2D>().gravityScale < -0.33f);
        Assert.NotEmpty(play.Live("Friend"));
        Assert.NotEmpty(play.Live("Enemy"));
        Assert.True(play.Energy < 100);
        Assert.Contains("sound: Alive0", play.Printed);
    }

    [Fact]
    public void SteeringPushesAndFlipsAndIdleDrainsFaster()
    {
        Play play = new Play().StartRun().Run("axis 1", "wait 1");
        Transform player = play.Scene.Player.transform;
        float right = player.position.x;
        Assert.True(right > 0.5f);
        // Steering left moves the player back from its rightmost x and mirrors the sprite with
        // localScale.x −1.
        play.Run("axis -1", "wait 1");
        Assert.True(player.position.x < right);
        Assert.Equal(-1, player.localScale.x);
        // After 3.5 idle seconds the faster idle drain and its sprite are on. A tenth of a second
        // of steering turns them off.
        play.Run("axis 0", "wait 3.5");
        Assert.True(play.Game.IsEnergyDecreaseInIdle);
        Assert.Equal("EnergyIdle", play.Get<Image>("EnergyFill").sprite.name);
        play.Run("axis 1", "wait 0.1");
        Assert.False(play.Game.IsEnergyDecreaseInIdle);

        // Style 3 is stored and steers by tilt: −0.5 moves the player left with the axis at 0.
        play.Run("click Scripts BtnSelectControlClick 3", "axis 0", "tilt -0.5", "wait 1");
        Assert.True(player.position.x < right);
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerControlStyle"));
        Assert.False(play.Relaunch().Get<Button>("SelectTilt").interactable);
    }

    [Fact]
    public void ContactsCountFriendsCoinsAndDamageOnce()
    {
        Play play = new Play().StartRun().Run("wait 4");
        float full = play.Energy;
        // An enemy costs exactly 50 energy.
        play.Hit("Enemy");
        Assert.Equal(full - 50, play.Energy);
        play.Run("wait 2");
        float hurt = play.Energy;
        GameObject friend = play.SpawnOnPlayer("Friend");
        play.Run("hit Friend");
        // The player touches the same friend a second time directly. Score 1 and +5 energy show
        // that the two contacts counted once.
        EngineHost.Contact(play.Scene.Player, friend);
        Assert.Equal(1, ScoreController.Current);
        Assert.Equal("1", play.Text("CurScore"));
        Assert.Equal(hurt + 5, play.Energy);
        play.Hit("Coin");
        Assert.Equal("1", play.Text("Money"));
        float before = play.Energy;
        play.Hit("Axe");
        // An axe costs 80, floored at 0.
        Assert.Equal(Math.Max(0, before - 80), play.Energy);
    }

    [Fact]
    public void AStarBonusBoostsClearsTheFieldAndFillsTheNextLayerWithFriends()
    {
        Play play = new Play().StartRun().Run("wait 3");
        // The star bonus sets gravity −5, god mode and an empty enemy list at once.
        play.Hit("StarFieldBonus");
        Assert.Equal(-5, play.Scene.Player.GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(play.Scene.Player.GetComponent<PlayerController>().IsGod);
        Assert.Empty(play.Live("Enemy"));
        Transform[] layers = play.Game.field.backgroundScript.Layers;
        // Up to 100 frames are waited until some background layer holds 25 Friend children.
        for (int i = 0; i < 100 && !layers.Any(l => l.Cast<Transform>().Count(t => t.tag == "Friend") == 25); i++)
            EngineHost.Frame();
        Assert.Contains(layers, l => l.Cast<Transform>().Count(t => t.tag == "Friend") == 25);
    }

    [Fact]
    public void DeathByEnergyOpensTheGameOverWindowWithTheAdOffer()
    {
        // Two enemy hits of 50 each plus the drain between them reach 0 energy within 1.4 s of the
        // second hit.
        Play play = new Play().StartRun().Run("wait 2.5").Hit("Enemy").Run("wait 2").Hit("Enemy").Run("wait 1.4");
        Assert.Equal(0, play.Energy);
        // The game-over window opens between 0.0 and 0.2 s after that, with the ad button. After
        // another 0.6 s, time stops.
        Assert.False(play.Active("PauseCanvas"));
        play.Run("wait 0.2");
        Assert.True(play.Active("PauseCanvas"));
        Assert.True(play.Active("SeeAdvButton"));
        play.Run("wait 0.6");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AFinishedAdContinuesTheRunAndAFailedOneEndsIt()
    {
        Play play = new Play().StartRun().Run("wait 2.5").Hit("Enemy").Run("wait 2").Hit("Enemy").Run("wait 3");
        // The resurrection delegate is set before ShowAd, so a finished ad continues the run. The
        // money offer sets a different delegate for the same ShowAd.
        play.Run("click Scripts SetAdvControllerDelegateRessurectionMethod", "click Scripts ShowAd");
        Assert.True(play.Active("WaitText"));
        play.Run("ad finished");
        Assert.False(play.Active("WaitText"));
        Assert.False(play.Active("PauseCanvas"));
        Assert.Equal(1, Time.timeScale);
        // The ad restores full energy and time, and the player rises again.
        Assert.Equal(100, play.Energy);
        float y = play.Scene.Player.transform.position.y;
        play.Run("wait 1");
        Assert.True(play.Scene.Player.transform.position.y > y);

        play.Run("wait 2").Hit("Enemy").Run("wait 2").Hit("Enemy").Run("wait 3");
        play.Run("click Scripts SetAdvControllerDelegateRessurectionMethod", "click Scripts ShowAd", "ad failed");
        // A failed ad shows a message and ends the run at the main menu.
        Assert.Contains("message: Shop | The video could not be shown.", play.Printed);
        Assert.True(play.Active("MainMenu"));
        Assert.False(play.Game.IsPlay);
    }

    [Fact]
    public void GameOverStoresTheBestScoreAndReportsIt()
    {
        Play play = new Play().StartRun().Run("wait 3");
        for (int i = 0; i < 3; i++)
            play.Hit("Friend");
        // The bottom zone ends the run between 0.9 and 1.1 s later.
        play.Run("hit BottomZone", "wait 0.9");
        Assert.True(play.Game.IsPlay);
        play.Run("wait 0.2");
        Assert.False(play.Game.IsPlay);
        Assert.True(play.Active("MainMenu"));
        Assert.Equal(3, ScoreController.Best);
        Assert.Equal("3", play.Text("CurScore"));
        // The best score 3 is saved, shown, sent to the top-score leaderboard, and one played game
        // is counted.
        Assert.Equal(3, PlayGamesPlatform.Instance.Scores[GPGSIds.leaderboard_top_score]);
        Assert.Equal(1, GameController.GamesPlayed);
        Assert.Empty(play.Live("Friend"));

        play.Run("click Scripts StartNewGame");
        // Adding 300 then ending reaches the 100, 200 and 300 point achievements in full, but not
        // 400.
        ScoreController.Add(300);
        play.Run("click Scripts GameOver");
        Assert.Equal(new[] { 100.0, 100, 100 }, new[] { 100, 200, 300 }.Select(n => PlayGamesPlatform.Instance.Progress["ACHIEVEMENT_ID_" + n]));
        Assert.False(PlayGamesPlatform.Instance.Progress.ContainsKey("ACHIEVEMENT_ID_400"));
    }

    [Fact]
    public void ObjectsLeavingTheFieldAreDestroyed()
    {
        Play play = new Play().StartRun().Run("wait 3");
        GameObject friend = play.SpawnOnPlayer("Friend");
        // A destroy zone removes a friend but not the player. A destroyed object converts to
        // false, as in Unity.
        EngineHost.Contact(play.Obj("DestroyZone"), friend);
        EngineHost.Contact(play.Obj("DestroyZone"), play.Scene.Player);
        EngineHost.Frame();
        Assert.False(friend);
        Assert.True(play.Scene.Player);
    }

    [Fact]
    public void PauseCountsDownAndTheBackKeyPausesOrAsksToExit()
    {
        // The pause button stops time, shows the unpause button without the ad button and pauses
        // the music.
        Play play = new Play().StartRun().Run("wait 1", "click Scripts btnClick");
        Assert.Equal(0, Time.timeScale);
        Assert.True(play.Active("UnPauseButton"));
        Assert.False(play.Active("SeeAdvButton"));
        Assert.Contains("sound: Music paused", play.Printed);
        // Unpausing counts down: 2 shortly after, 1 a second later, then play resumes and the text
        // returns to Pause.
        play.Run("click Scripts btnClick", "wait 0.02");
        Assert.Equal("2", play.Text("PauseText"));
        play.Run("wait 1");
        Assert.Equal("1", play.Text("PauseText"));
        play.Run("wait 1");
        Assert.False(play.Get<PauseController>("Scripts").IsPause);
        Assert.False(play.Active("PauseCanvas"));
        Assert.Equal("Pause", play.Text("PauseText"));

        // Escape during a run pauses within 0.6 s. Restart sets time back to 1 and starts a new
        // run.
        play.Run("key escape", "wait 0.6");
        Assert.Equal(0, Time.timeScale);
        play.Run("click Scripts Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.True(play.Game.IsPlay);

        // Escape at the menu, 1.5 s after the run ended, asks to exit. Yes requests quit.
        play.Run("hit BottomZone", "wait 1.5", "key escape");
        Assert.Equal("Exit", MobileNativeDialog.Open.Single().Title);
        play.Run("answer yes");
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void TheCoinsOfferDoublesCoinsAfterAFinishedAd()
    {
        // The language dialog is declined first, then the coins offer opens without a run.
        Play play = new Play().Run("answer no", "click Scripts CheckOfferAdvForMoney");
        Assert.True(play.Active("AdvOffer"));
        Assert.False(play.Game.IsPlay);
        // After the money delegate, a finished ad starts a run with doubled coins. The bonus
        // window closes within 3 s.
        play.Run("click Scripts SetAdvControllerDelegateMoneyMethod", "click Scripts ShowAd", "ad finished");
        Assert.True(play.Game.IsPlay);
        Assert.True(FieldController.isIncreaseMoneyForAdv);
        Assert.True(play.Active("BonusWindow"));
        play.Run("wait 3");
        Assert.False(play.Active("BonusWindow"));
    }

    [Fact]
    public void TheShopSellsSelectsAndKeepsSkins()
    {
        // With 60 coins, skin 2 is refused.
        Play play = new Play(() => PlayerPrefs.SetInt("WOLF", 60)).Run("answer no", "click Skin2 Click");
        Assert.Contains("message: Shop | Not enough coins.", play.Printed);
        play.Run("click Skin1 Click");
        // Skin 1 costs 50 and asks to confirm. Yes leaves 60 − 50 = 10.
        Assert.Equal("Buy this skin for 50 coins?", MobileNativeDialog.Open.Single().Message);
        play.Run("answer yes");
        Assert.Equal(10, MoneyController.GetCurrent());
        Assert.Equal("10", play.Text("ShopMoney"));
        Assert.Equal(1, PlayerSkinManager.GetSelectedSkinID);
        // Selecting a skin switches the sprite, trail material, start sound and the shop labels
        // together.
        Assert.Equal("Skin1", play.Get<SpriteRenderer>("PlayerSprite").sprite.name);
        Assert.Equal("Trail1", play.Get<TrailRenderer>("Trail").material.name);
        Assert.Equal("Alive1", SoundControl.PlayerStart.name);
        Assert.Equal("Selected", play.Text("Skin1Label"));
        Assert.Equal("Select", play.Text("Skin0Label"));
        Assert.Equal("Buy for 150", play.Text("Skin2Label"));

        // After relaunch, an owned skin is selected with no dialog.
        play = play.Relaunch().Run("click Skin0 Click");
        Assert.Equal(0, PlayerSkinManager.GetSelectedSkinID);
        Assert.Equal("Select", play.Text("Skin1Label"));
        Assert.Empty(MobileNativeDialog.Open);
    }

    [Fact]
    public void PlayGamesSignsInReportsAndRestoresTheBestScore()
    {
        // GamesPlayed is set before launch, and the launch shows the signed-in state.
        Play play = new Play(() => GameController.GamesPlayed = 6);
        Assert.True(play.Active("LeaderButton"));
        Assert.False(play.Active("LoginButton"));
        Assert.Equal("Your place in the leaderboard: 0", play.Text("ExtText"));
        play.Run("answer no", "click Scripts LoginBtn", "click Scripts OpenLeader", "click Scripts OpenAchivements");
        // Sign-in while signed in only shows a message. The leaderboard and achievement views
        // print.
        Assert.Contains("message: Message | You are already signed in.", play.Printed);
        Assert.Contains("play games: opens the leaderboards", play.Printed);
        Assert.Contains("play games: opens the achievements", play.Printed);

        play.Run("click Scripts GetAchievment ACHIEVEMENT_ID_2");
        play.Get<AchivAndLeaderControll>("Scripts").SetToLeaderboard(GPGSIds.leaderboard_top_score, 42);
        play.Get<AchivAndLeaderControll>("Scripts").IncAchievment("steps", 3);
        // Unlocking gives 100 progress. Incrementing records the step count, 3.
        Assert.Equal(100, PlayGamesPlatform.Instance.Progress["ACHIEVEMENT_ID_2"]);
        Assert.Equal(3, PlayGamesPlatform.Instance.Progress["steps"]);
        // Loading the saved leaderboard score makes 42 the best score and the shown score, and the
        // place text becomes 1.
        play.Run("click Scripts LoadSavedScoreInGPGS");
        Assert.Equal(42, ScoreController.Best);
        Assert.Equal("42", play.Text("CurScore"));
        play.Run("click Scripts CheckExtTextState");
        Assert.Equal("Your place in the leaderboard: 1", play.Text("ExtText"));

        // Auto-login is switched off and stored as 0. After relaunch the login button shows, and
        // login with yes signs in again.
        play.Run("click Scripts SetAutoLogin");
        Assert.Equal(0, PlayerPrefs.GetInt("isPlayGamesAutoLogin"));
        Assert.Equal("SwitchOff", play.Get<Image>("AutoLoginButton").sprite.name);
        play = play.Relaunch();
        Assert.True(play.Active("LoginButton"));
        play.Run("click Scripts LoginBtn", "answer yes");
        Assert.True(play.Active("LeaderButton"));
    }

    [Fact]
    public void TheRatePromptComesOnTheFourthCallAndRateOpensTheStore()
    {
        Play play = new Play().Run("answer no");
        // The first three checks show nothing, and the fourth asks.
        for (int i = 0; i < 3; i++) play.Run("click Scripts CheckRateMsg");
        Assert.Empty(MobileNativeDialog.Open);
        play.Run("click Scripts CheckRateMsg");
        Assert.Equal("Rate the game", MobileNativeDialog.Open.Single().Title);
        play.Run("answer yes");
        // Yes opens the store page for the app identifier, and later checks stay silent.
        Assert.Contains("open url: market://details?id=" + Application.identifier, play.Printed);
        play.Run("click Scripts CheckRateMsg");
        Assert.Empty(MobileNativeDialog.Open);
    }

    [Fact]
    public void SoundButtonsToggleAndPersist()
    {
        // Music and effects mute persist through relaunch, so a new run prints no sound.
        Play play = new Play().Run("answer no", "click Scripts btnSoundClick", "click Scripts btnSFXClick");
        Assert.Equal("Mute", play.Get<Image>("SoundButton").sprite.name);
        Assert.Equal("Mute", play.Get<Image>("SFXButton").sprite.name);
        Assert.False(play.Active("Music"));
        play = play.Relaunch().Run("click Scripts StartNewGame");
        Assert.DoesNotContain("sound:", play.Printed);
        Assert.Equal("Mute", play.Get<Image>("SoundButton").sprite.name);
        // Turning music back on and pausing prints the music pause.
        play.Run("click Scripts btnSoundClick", "click Scripts btnClick");
        Assert.True(play.Active("Music"));
        Assert.Contains("sound: Music paused", play.Printed);
    }

    [Fact]
    public void UIHelpersShowHideOpenAndSpawn()
    {
        Play play = new Play().Run("answer no", "click Scripts gotoURL https://example.org", "click Scripts openAbout",
            "click Scripts show ShopPanel", "click Scripts DisableButton Skin1Button", "click ShopHint HideHandSeeIt");
        Assert.Contains("open url: https://example.org", play.Printed);
        Assert.Contains("analytics: clickBtn {About: open}", play.Printed);
        Assert.True(play.Active("ShopPanel"));
        Assert.False(play.Get<Button>("Skin1Button").interactable);
        Assert.False(play.Active("ShopHint"));
        // A timed window is still hidden at 0.7 s and shown by 0.8 s.
        play.Run("click Scripts hide ShopPanel", "click Scripts ShowUIWithTimeOut GiftWindow", "wait 0.7");
        Assert.False(play.Active("ShopPanel"));
        Assert.False(play.Active("GiftWindow"));
        play.Run("wait 0.1", "click Popups Spawn");
        Assert.True(play.Active("GiftWindow"));
        // Spawn places the popup copy at PopupZone's position.
        Assert.Equal(play.Obj("PopupZone").transform.position, play.Obj("Popup(Clone)").transform.position);
        // Resetting player data brings the shop hint back after relaunch.
        play.Run("click Scripts ResetPlayerData");
        Assert.True(play.Relaunch().Obj("ShopHint").activeSelf);
    }

    [Fact]
    public void TheWallsAreSetFromTheCamera()
    {
        Play play = new Play();
        Assert.Equal(3.5f, play.Obj("WallTop").transform.position.y - Camera.main.transform.position.y, 3);
        Assert.Equal(new Vector2(7.625f, 1), play.Get<BoxCollider2D>("WallBottom").size);
        // −2.8125 matches half the view width of a size-5 camera on the 1080×1920 screen. The
        // extra −2.5 is half the wall's width of 5.
        Assert.Equal(-2.8125f - 2.5f, play.Obj("WallLeft").transform.position.x, 3);
        Assert.Equal(new Vector2(5, 12), play.Get<BoxCollider2D>("WallRight").size);
    }
}
