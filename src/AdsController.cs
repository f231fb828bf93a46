/*
 * Plays a rewarded video ad and reports the outcome through two static delegates that other
 * scripts assign before calling ShowAd, for example TimeRewardManager setting rewardAction. ShowAd
 * shows the waiting UI and schedules a cancel prompt for ADV_TIMEOUT seconds later. It then plays
 * the ad, or reports failure at once if the ad is not ready. AdCallbackhandler hides the waiting
 * UI, cancels the pending prompt and chooses between reward and failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


/// <summary>
/// Скрипт (набор методов) для работы с рекламой.
/// </summary>
public class AdsController : MonoBehaviour
{
    /// <summary>
    /// Seconds before the cancel prompt first appears, and between repeats whenever the player
    /// declines it.
    /// </summary>
    private const float ADV_TIMEOUT = 10.0f; // таймаут для вложенных сообщений после просмотра рекламы
    [SerializeField]
    private string gameID="YOUR_GAME_ID";
    [SerializeField]
    private string videoType= "rewardedVideo";

    public delegate void Reward();
    public delegate void Failed();
    /// <summary>
    /// Static, so one callback is shared by every instance; it is cleared after a finished ad, so
    /// one assignment pays out at most once.
    /// </summary>
    public static Reward rewardAction;
    public static Failed failedAfterAds;

    private void Awake()
    {
        // The second argument true starts Unity Ads in test mode.
        Advertisement.Initialize(gameID, true);
    }

    /// <summary>
    /// Вызывает рекламу с коллбэк обработкой событий отображения рекламы
    /// </summary>
    public void ShowAd()
    {
        if (UIController.showWaitFor != null) UIController.showWaitFor();

        var options = new ShowOptions { resultCallback = AdCallbackhandler };

        // Scheduled before the readiness check so that the not-ready path, which calls the handler
        // straight away, cancels it at once through CancelInvoke.
        Invoke(nameof(ShowAdCancelMsg), ADV_TIMEOUT);
        if (Advertisement.IsReady(videoType))
            Advertisement.Show(videoType, options);
        else
            AdCallbackhandler(ShowResult.Failed);
    }

    private void ShowAdCancelMsg()
    {
        MobileNativeDialog dialog = new MobileNativeDialog(UI_TextLoader.LoadLocalisation("msg_head"), UI_TextLoader.LoadLocalisation("msg_adv_cancel_timeout"), UI_TextLoader.LoadLocalisation("ui_yes"), UI_TextLoader.LoadLocalisation("ui_no"));

        dialog.OnComplete += OnComplite_ShowAdCancelMsg;
    }

    void OnComplite_ShowAdCancelMsg(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.YES:
                //если игрок сказал, он хочет прервать просмотр...
                if (UIController.hideWaitFor != null) UIController.hideWaitFor();
                // Accepting the prompt gives up waiting for the ad and ends the round through
                // GameController.DoGameOver.
                if (GameController.DoGameOver != null) GameController.DoGameOver();

                break;
            case MNDialogResult.NO:
            default:
                // ... иначе - отображаем опять
                Invoke(nameof(ShowAdCancelMsg), ADV_TIMEOUT);
                break;
        }
    }

    /// <summary>
    /// Коллбэк обработчик событий после просмотра рекламы
    /// </summary>
    /// <param name="result">результат представленный, как cancel, finished, failed </param>
    void AdCallbackhandler(ShowResult result)
    {

        if (UIController.hideWaitFor != null) UIController.hideWaitFor();


        CancelInvoke(nameof(ShowAdCancelMsg));

        switch (result)
        {
            case ShowResult.Finished:
                // A finished ad while offline counts as a failure, but only when failedAfterAds is
                // assigned; otherwise the reward still runs.
                if (failedAfterAds != null && Application.internetReachability == NetworkReachability.NotReachable)
                {
                    failedAfterAds();
                }
                else
                if (rewardAction != null)
                {
                    rewardAction();
                }
                rewardAction = null;
                break;
            case ShowResult.Skipped:


                break;
            // An ad that was not ready also arrives here; the failure callback runs and is then
            // cleared.
            case ShowResult.Failed:
                    MobileNativeMessage msg = 
                    new MobileNativeMessage(
                                        UI_TextLoader.LoadLocalisation("shop_text_buy_skin_head"),
                                        UI_TextLoader.LoadLocalisation("text_adv_failed"));

                if(failedAfterAds != null) failedAfterAds();
                failedAfterAds = null;
                break;
        }
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;

    }
}
