/*
 * Connects the game to Google Play Games on Android and drives the related UI: the login and
 * auto-login switch, the leaderboard and achievement buttons, the player's leaderboard rank text,
 * restoring the best score from the leaderboard, and a store-rating prompt. Start reads the
 * auto-login preference and may call MakeLogin. MakeLogin's authentication callback sets isLogin,
 * toggles the buttons and then calls CheckExtTextState. Score reporting, achievement calls and the
 * leaderboard and achievement screens check isLogin first and do nothing before a successful
 * login. Auto-login and rating state live in PlayerPrefs keys, so they survive restarts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Основной класс для работы с гуглом, топами, ачивками и оценкой приложения
/// </summary>
public class AchivAndLeaderControll : MonoBehaviour {

    [Header("Доп. текст на главном экране")]
    [SerializeField] Text extText;
    [Header("Кнопка подключения")]
    [SerializeField] GameObject makeLoginBtn;
    [Header("Топы")]
    [SerializeField] GameObject leaderBtn;
    [Header("Достижения")]
    [SerializeField] GameObject achivBtn;
    [Header("Кнопка автоподключения")]
    [SerializeField] Image autoLoginBtn;
    [SerializeField] Sprite switchOn;
    [SerializeField] Sprite switchOff;

    /// <summary>
    /// True only after the authentication callback reports success, and set back to false when
    /// authentication fails.
    /// </summary>
    bool isLogin;
    /// <summary>
    /// CheckRateMsg prompts once AppRateCount is above this value, so on a fresh install the first
    /// prompt comes on the fourth call.
    /// </summary>
    const int INTERVAL_TO_ASK_REVIEW = 3;
    /// <summary>
    /// Choosing Later stores this value in AppRateCount. Counting up from -5, the count first
    /// reaches 4 after nine more calls, and only then does the prompt return.
    /// </summary>
    const int INTERVAL_FOR_ASK_LATER = -5;
    /// <summary>
    /// The rank text appears only while GamesPlayed is above this value, that is from the sixth
    /// game on.
    /// </summary>
    const int GAMESPLAYED_AFTER_PLAYER_SEE_POSITION = 5;
    int curRateAppAskLater;

    bool _isLoadScoreFromGPGS;

    static Action<bool> OnSendResultUnityAds;
    static Action<bool> OnSendAhcievmentGPGS;
    static Action <bool> OnSendLeaderboardGPGS;

    /// <summary>
    /// Подключение для андроида. Вызов обязательный
    /// </summary>
    void Start()
    {
        // The buttons stay hidden until authentication succeeds.
        leaderBtn.SetActive(false);
        achivBtn.SetActive(false);
        isLogin = false;

        // The default of 1 turns auto-login on when the key has never been written.
        int autoMakeLogin = PlayerPrefs.GetInt("isPlayGamesAutoLogin", 1);
        if (autoMakeLogin == 1 && !isLogin)
        {
            MakeLogin();
        }
        if (autoLoginBtn) autoLoginBtn.sprite = autoMakeLogin != 0 ? switchOn : switchOff;
    }

    public void CheckExtTextState()
    {
        // This runs after each successful login, but it shows nothing until both conditions hold.
        if (GameController.GamesPlayed > GAMESPLAYED_AFTER_PLAYER_SEE_POSITION && isLogin)
        {
            try
            {
                // Requests up to 100 public all-time scores centred on the player. Only
                // PlayerScore.rank is read from the result, and it is formatted into the localised
                // string.
                PlayGamesPlatform.Instance.LoadScores(GPGSIds.leaderboard_top_score, LeaderboardStart.PlayerCentered,
                100, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
                (data) =>
                {
                    if (extText) extText.text = string.Format(UI_TextLoader.LoadLocalisation("gpgs_leaderboard_position"), data.PlayerScore.rank);
                });
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
                MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("text_universal_error"));
                if (extText) extText.text = UI_TextLoader.LoadLocalisation("text_how_to_play");
            }
        }
    }


    /// <summary>
    /// Подгрузка сейв рекорда из гпгс
    /// </summary>
    public void LoadSavedScoreInGPGS()
    {
        // This blocks a second request while one is pending. The flag is cleared when the result
        // callback runs or the request fails.
        if (_isLoadScoreFromGPGS)
        {
            MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("ui_text_wait_for"));
            return;
        }
        try
        {
            // The flag is set before the request starts, so a second tap during the asynchronous
            // load hits the guard above.
            _isLoadScoreFromGPGS = true;
            PlayGamesPlatform.Instance.LoadScores(GPGSIds.leaderboard_top_score, LeaderboardStart.PlayerCentered,
             100, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
            (data) =>
            {
                try
                {
                    // The leaderboard value passes through ScoreController: reset, add the stored
                    // score, record it as best, reset again, then refresh the best-score UI.
                    ScoreController.Reset(false);
                    // Convert.ToInt32 throws a FormatException when formattedValue is not plain
                    // digits. The inner catch then clears the flag and shows the universal error.
                    ScoreController.Add(Convert.ToInt32(data.PlayerScore.formattedValue));
                    ScoreController.SetBest();
                    ScoreController.Reset(true);
                    UIController.UpdateScoreUIByBest();
                    _isLoadScoreFromGPGS = false;
                    MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("text_action_succes"));
                }
                catch (Exception e)
                {
                    Debug.LogError(e.StackTrace);
                    _isLoadScoreFromGPGS = false;
                    MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("text_universal_error"));
                }
            });
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            _isLoadScoreFromGPGS = false;
            MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("text_universal_error"));
        }
    }


    public void LoginBtn()
    {
        if (!isLogin)
        {
            // Asks for confirmation first. The answer arrives later in MakeLoginDialogResult.
            MobileNativeDialog dialog = new MobileNativeDialog(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("ui_gpgs_msg_you_sure_login"), UI_TextLoader.LoadLocalisation("ui_yes"), UI_TextLoader.LoadLocalisation("ui_no"));
            dialog.OnComplete += MakeLoginDialogResult;
        }
        else
        {
            MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("ui_gpgs_already_login"));
        }
    }

    /// <summary>
    /// Подключение вручную
    /// </summary>
    /// <param name="result"></param>
    void MakeLoginDialogResult(MNDialogResult result)
    {
        try
        {
            // Any dialog result other than YES or NO falls through with no action.
            switch (result)
            {
                case MNDialogResult.YES:
                    MakeLogin();
                    break;
                case MNDialogResult.NO:
                    MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("ui_gpgs_msg_if_disline_login"));
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("ui_gpgs_msg_error_on_login"));
        }
    }

    /// <summary>
    /// Подключение
    /// </summary>
    void MakeLogin()
    {
        try
        {
            // When Play Services are unavailable, nothing happens and no message is shown.
            if (IsPlayServicesAvailable())
            {
                PlayGamesPlatform.DebugLogEnabled = true;
                // Activate runs before Social.localUser.Authenticate so that Unity's Social API is
                // routed to Play Games.
                PlayGamesPlatform.Activate();
                Social.localUser.Authenticate((bool authenticated) =>
                {
                    if (authenticated)
                    {
                        if (leaderBtn) leaderBtn.SetActive(true);
                        if (achivBtn) achivBtn.SetActive(true);
                        if (makeLoginBtn) makeLoginBtn.SetActive(false);
                        isLogin = true;
                        // It is called only after isLogin is true, because the rank lookup
                        // requires it.
                        CheckExtTextState();
                    }
                    else
                    {
                        if (leaderBtn) leaderBtn.SetActive(false);
                        if (achivBtn) achivBtn.SetActive(false);
                        // The login button is shown again so the player can retry manually.
                        if (makeLoginBtn) makeLoginBtn.SetActive(true);
                        isLogin = false;
                        MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("ui_gpgs_msg_error_on_login"));
                    }
                });
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            MobileNativeMessage msg = new MobileNativeMessage(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("ui_gpgs_msg_error_on_login"));
        }
    }

    /// <summary>
    /// Автоподключение
    /// </summary>
    public void SetAutoLogin()
    {
        int autoMakeLogin = PlayerPrefs.GetInt("isPlayGamesAutoLogin", 1);
        // Flips the stored flag: 0 becomes 1, and any other value becomes 0.
        PlayerPrefs.SetInt("isPlayGamesAutoLogin", (autoMakeLogin == 0) ? 1 : 0);

        // The sprite and the login below both test the old value. Turning the switch on (old value
        // 0) shows switchOn and logs in if the player is not logged in yet.
        if (autoLoginBtn) autoLoginBtn.sprite = autoMakeLogin == 0 ? switchOn : switchOff;
           

        if (autoMakeLogin == 0 && !isLogin) MakeLogin();
    }

    /// <summary>
    /// Counts CheckRateMsg calls. Every read and write goes straight to PlayerPrefs.
    /// </summary>
    int AppRateCount { set { PlayerPrefs.SetInt("AppRateCount", value); } get { return PlayerPrefs.GetInt("AppRateCount", 0); } }
    bool IsAppReviewed
    {
        set { PlayerPrefs.SetInt("AppReview", value ? 1 : 0); }
        get
        {
            // Any stored value above zero counts as reviewed.
            if (PlayerPrefs.GetInt("AppReview", 0) > 0) return true;
            return false;
        }
    }


    /// <summary>
    /// Проверка оценки
    /// </summary>
    public void CheckRateMsg()
    {

        AppRateCount++;
        // The prompt needs a count above 3, no earlier review and some network connection.
        // Example: after a fresh install, calls one to three store 1 to 3 and skip, and call four
        // stores 4 and shows the dialog. If the dialog closes without Rate or Later, the count
        // stays above 3 and the next call asks again.
        if (AppRateCount > INTERVAL_TO_ASK_REVIEW & !IsAppReviewed && Application.internetReachability != NetworkReachability.NotReachable)
        {
            MobileNativeDialog dialog = new MobileNativeDialog(UI_TextLoader.LoadLocalisation("ui_review"), UI_TextLoader.LoadLocalisation("ui_ask_review"), UI_TextLoader.LoadLocalisation("ui_rate"), UI_TextLoader.LoadLocalisation("ui_later"));
            dialog.OnComplete += OnRatePopUpClose;
        }
    }

    void OnRatePopUpClose(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.YES:
                RateApp();
                break;
            case MNDialogResult.NO:
                AppRateCount = INTERVAL_FOR_ASK_LATER;
                break;
        }
    }

    /// <summary>
    /// Проверка на жив ли сервис гугл у игрока
    /// </summary>
    /// <returns></returns>
    public bool IsPlayServicesAvailable()
    {
        // Queries GoogleApiAvailability through JNI using the current Unity activity. A result of
        // 0 is the Android API's success code, and any other code is treated as unavailable.
        AndroidJavaClass GoogleApiAvailability = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
        AndroidJavaObject googleApiAvailability = GoogleApiAvailability.CallStatic<AndroidJavaObject>("getInstance");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        int resultCode = googleApiAvailability.Call<int>("isGooglePlayServicesAvailable", currentActivity);
        return resultCode == 0;
    }

    /// <summary>
    /// Отправка в топ
    /// </summary>
    public void SetToLeaderboard(string id, int _Data)
    {
        if (isLogin)
        {
            try
            {
                // Reports _Data as the score for the leaderboard id. Success only writes a log
                // line.
                Social.ReportScore(_Data, id, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Added to leaderboard");
                    }
                    else
                    {
                        throw new System.Exception();
                    }
                });
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
                MobileNativeMessage msg = new MobileNativeMessage("Message", e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Продвижение ачивки
    /// </summary>
    public void IncAchievment(string id, int steps)
    {
        if (isLogin)
        {
            try
            {
                // Adds steps to the incremental achievement id.
                PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Achievements increase");
                    }
                    else
                    {
                        throw new System.Exception();
                    }
                });
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Получение ачивки
    /// </summary>
    public void GetAchievment(string id)
    {
        if (isLogin)
        {
            // A progress of 100 unlocks a standard achievement.
            Social.ReportProgress(id, 100f, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Achievements unlocked");
                }
                else
                {
                    throw new System.Exception();
                }
            });
        }
    }

    /// <summary>
    /// Открытие страницы с оценкой
    /// </summary>
    public void RateApp()
    {
        // The app is marked as reviewed before the store opens, so CheckRateMsg never prompts
        // again, even if the player leaves without rating.
        IsAppReviewed = true;
        // The market scheme opens the Play Store page for this app's package identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    /// <summary>
    /// Открытие топов
    /// </summary>
    public void OpenLeader()
    {
        try
        {
            // Nothing happens when the player is not logged in.
            if (isLogin) Social.ShowLeaderboardUI();
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            MobileNativeMessage msg = new MobileNativeMessage("Message", e.StackTrace);
        }
    }

    /// <summary>
    /// Открытие ачивок
    /// </summary>
    public void OpenAchivements()
    {
        try
        {
            if (isLogin) Social.ShowAchievementsUI();
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            MobileNativeMessage msg = new MobileNativeMessage("Message", e.StackTrace);
        }
    }
}
