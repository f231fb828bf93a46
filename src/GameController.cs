/*
 * Runs the life of one game session: Start loads money and score, fills the menu texts, restores
 * the saved control style and subscribes GameOver to the static DoGameOver delegate. StartNewGame
 * hooks the field refill to layer changes and schedules EnergyDoDecrease to repeat every
 * timeToDecrease seconds. When energy reaches its minimum, GameOverByEnergy freezes the field,
 * stops the drain and asks the pause controller for the game-over window. GameOver then detaches
 * the field, clears it and records the score. curCountToNextOffer decides whether a restart first
 * offers a video ad. The ad delegates route a reward or a failure either into a money-boosted
 * start or into resuming the session.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Основной класс, отвечающий за основные вещи игры, такие как: связка основных частей игры
/// </summary>
public class GameController : MonoBehaviour
{
    [Header("Игрок")]
    public GameObject player;

    [Header("> Настройки энергии")]
    [SerializeField]
	private Slider energy;
    [SerializeField]
    private Image energyColorObj;
    [SerializeField]
    private Sprite normalEnergyColor;
    [SerializeField]
    private Sprite idleEnergyColor;
    
    // Текущий decrease
    private float curEnergyDecrease;
    /// <summary>
    /// Set to true by ChangeEnergyDecreaseToIdle and to false by ChangeEnergyDecreaseToNormal, and
    /// read from outside through IsEnergyDecreaseInIdle.
    /// </summary>
    private bool isEnergyDecreaseInIdle;

    // Кол-во перезапусков, после нужно показать объяву с предложением посмотреть видео и получить кол-во денег
    [Header("> Настройка окна с множителем монет")]
    [SerializeField]
    private int countToNextOffer = 3;
    /// <summary>
    /// The ad offer appears only when this equals countToNextOffer. With both at 3, the first check
    /// can show it at once. After an offer it drops to 0, and three more checks or restarts count
    /// it back up to 3.
    /// </summary>
    private int curCountToNextOffer = 3;

    // Температура мира (сложность игры)-скорость обновления энергии и её отнимания
    [SerializeField]
    private float energyDecreaseMinVal = 1f;
    /// <summary>
    /// Added to curEnergyDecrease after every drain tick until maxDecreaseVal is reached. With min
    /// 1, step 1 and max 25, the ticks drain 1, 2, 3 and so on, then stay at 25.
    /// </summary>
    [SerializeField]
    private float energyDecreaseStep = 1f;
    [SerializeField]
    private float maxDecreaseVal = 25f;
    /// <summary>
    /// Used as both the first delay and the repeat interval of InvokeRepeating for
    /// EnergyDoDecrease.
    /// </summary>
    [SerializeField]
    private float timeToDecrease = 2f;
    [SerializeField]
    private float timeToDecreaseIfIdle = 3f;
    /// <summary>
    /// Replaces the normal multiplier while idle drain is active, so a tick of 3 drains 6 when this
    /// is 2.
    /// </summary>
    [SerializeField]
    private float decreaseMultyplyerIfIdle = 2f;
    [SerializeField]
    private float normalEnergyDecreaseMultyplyer = 1;
    // Текущая скорость отнимания энергии
    private float curEnergyDecreaseMultyplyer = 1;

    [Header("> Общее")]
    [Header("Контроллер UI")]
    public UIController ui;

    [Header("Контроллер паузы")]
    public PauseController pause;

    [Header("Контроллер связки с игровыми сервисами Google")]
    public AchivAndLeaderControll GPGSClass;

    [Header("Контроллер звука")]
    public SoundControl sound;

    [Header("Контроллер обьектов игрового поля")]
    public FieldController field;

    [Header("Контроллер игрока")]
    public PlayerController playerControl;

    public Slider Energy
    {
        get { return energy; }
    }

    // Состояние игры
    private bool isPlay;
    public bool IsPlay
    {
        get { return isPlay; }
    }

    public float TimeToDecreaseIfIdle
    {
        get { return timeToDecreaseIfIdle; }
    }

    public bool IsEnergyDecreaseInIdle
    {
        get { return isEnergyDecreaseInIdle; }
    }

    // Вспомогательные
    public static bool isCanShowCheckRateMsg;


    /// <summary>
    /// PlayerPrefs key under which the played-games counter is stored.
    /// </summary>
    const string GAMES_PLAYED = "GAMES_PLAYED";

    // Кол-во игр сыгранных в любом их состоянии
    public static int GamesPlayed
    {
        // Read from PlayerPrefs on every access and 0 when nothing is saved, so the count survives
        // app restarts.
        get { return PlayerPrefs.GetInt(GAMES_PLAYED, 0); }
        set { PlayerPrefs.SetInt(GAMES_PLAYED, value); }
    }

    // Делегат для метода GameOver
    public delegate void GameOverDelegate();
    /// <summary>
    /// Static, so any code can end the game without a reference to this component. Start adds
    /// GameOver and OnDestroy removes it.
    /// </summary>
    public static GameOverDelegate DoGameOver;

    /// <summary>
    /// Начальная инициализация
    /// </summary>
    void Start()
    {
        // Money and score are initialised before the UI texts below read their values.
        MoneyController.Init();
        ScoreController.Init();
        ScoreController.Reset(true);
        if (ui)
        {
            if (ui.MoneyInGame)
                ui.HideUI(ui.MoneyInGamePanel);

            // On the menu the current-score text shows the best score, as GameOver also does after
            // a session.
            ui.SetTextCurScoreInGame(ScoreController.Best.ToString());
            ui.SetTextBestScoreInGame(ScoreController.Best.ToString());

            ui.SetTextMoneyInGame(MoneyController.GetCurrent().ToString());
            ui.SetTextMoneyInShop(MoneyController.GetCurrent().ToString());
        }

        ui.HideUI(ui.MainMenu);
        ui.ShowUI(ui.MainMenu);

        LoadPlayerControlStyle();

        // Gives the skin manager the first SpriteRenderer and TrailRenderer found under the
        // player, so that LoadSkin can restyle them.
        PlayerSkinManager.PlayerSprite = player.GetComponentInChildren<SpriteRenderer>();
        PlayerSkinManager.PlayerTrailRenderer = player.GetComponentInChildren<TrailRenderer>();

        DoGameOver += GameOver;
    }

    void OnDestroy()
    {
        DoGameOver -= GameOver;
    }

    /// <summary>
    /// Установит энергию игрока на максимум
    /// </summary>
    public void SetEnergyValToStart()
    {
        // Текущее кол-во энергии игрока
        if (energy) energy.value = energy.maxValue;
    }

    /// <summary>
    /// Метод выбора типа управления 
    /// </summary>
    public void BtnSelectControlClick(int typID)
    {
        // Only the TILT value selects tilt. Any other id falls back to TOUCHPAD.
        if (typID == (int)PlayerController.typeOfControl.TILT)
        {
			playerControl.curControlType = PlayerController.typeOfControl.TILT;
            PlayerPrefs.SetInt("PlayerControlStyle", (int)PlayerController.typeOfControl.TILT);
        }
        else
        {
            playerControl.curControlType = PlayerController.typeOfControl.TOUCHPAD;
            PlayerPrefs.SetInt("PlayerControlStyle", (int)PlayerController.typeOfControl.TOUCHPAD);
        }
        // Re-reads the value just saved so the two selector toggles in the UI match the active
        // style.
        LoadPlayerControlStyle();
    }

    /// <summary>
    /// Определит в какой из стилей управления игроком загружать
    /// </summary>
    void LoadPlayerControlStyle()
    {
        // TOUCHPAD is the default when no style has been saved yet.
        int savedStyle = PlayerPrefs.GetInt("PlayerControlStyle", (int)PlayerController.typeOfControl.TOUCHPAD);
        if (savedStyle == (int)PlayerController.typeOfControl.TILT)
        {
            // The touch and tilt selectors always receive opposite states.
            ui.SetStateForSelectTouch(true);
            ui.SetStateForSelectTilt(false);
            playerControl.curControlType = PlayerController.typeOfControl.TILT;
            PlayerPrefs.SetInt("PlayerControlStyle", (int)PlayerController.typeOfControl.TILT);
        }
        else
        {
            ui.SetStateForSelectTouch(false);
            ui.SetStateForSelectTilt(true);
            playerControl.curControlType = PlayerController.typeOfControl.TOUCHPAD;
            PlayerPrefs.SetInt("PlayerControlStyle", (int)PlayerController.typeOfControl.TOUCHPAD);
        }
    }

    /// <summary>
    /// Отнятие энергии
    /// </summary>
    void EnergyDoDecrease()
    {
        // No drain happens while the player is in god mode or once energy already sits at the
        // minimum.
        if (!playerControl.IsGod && energy.value > energy.minValue)
        {
            // The tick cost is the ramping amount times the current multiplier. For example, 4
            // energy minus 3 × 2 falls below 0, and the Slider clamps the value to its minimum.
            energy.value -= curEnergyDecrease * curEnergyDecreaseMultyplyer;
            if (curEnergyDecrease < maxDecreaseVal)
                curEnergyDecrease += energyDecreaseStep;

            // Exact equality works because the Slider clamps any overdraw to minValue, so game
            // over fires on the tick that empties it.
            if (energy.value == energy.minValue)
            {
                GameOverByEnergy();
            }
        }
    }

    /// <summary>
    /// Отнятие энергии на определенную величину
    /// </summary>
    public void EnergyDoDecrease(float val, out bool isStayAlive)
    {
        // Stays true when no drain happens (god mode or energy already empty). It becomes false
        // only when this call empties the bar.
        isStayAlive = true;
        if (!playerControl.IsGod && energy.value > energy.minValue)
        {
            energy.value -= val;
            if (energy.value == energy.minValue)
            {
                GameOverByEnergy();
                isStayAlive = false;
            }
            else
                isStayAlive = true;
        }
    }

    /// <summary>
    /// Проигрыш по энергии
    /// </summary>
    void GameOverByEnergy()
    {
        // Unlike GameOver, this keeps the field objects and only deactivates them. The game-over
        // window appears after 1.5 seconds through the pause controller.
        sound.TryPlaySoundAtPlayer(SoundControl.PlayerDie);
        PlayerEffectManager.EffectSetActive(false);
        field.MakeFieldSleep();

        playerControl.NoGod();
        playerControl.PlAnimator.SetBool("isAlive", false);

        // Stops the repeating drain so this method cannot run again for the same session.
        CancelInvoke("EnergyDoDecrease");
        playerControl.PlayerStop();
        playerControl.LockControl();
        pause.DoGameOverWindowsInvoke(1.5f);
        pause.hidePauseButton();
    }

    /// <summary>
    /// Проверяет необходимость вывода предложения с просмотром видеорекламы
    /// </summary>
    public void CheckOfferAdvForMoney()
    {
        // The offer needs the counter at its limit and some network reachability. Otherwise a new
        // game starts straight away.
        if ((curCountToNextOffer - countToNextOffer) == 0 && Application.internetReachability != NetworkReachability.NotReachable)
        {
            ui.ShowUIWithAnim(ui.AdvForMoneyOffer);
            curCountToNextOffer = 0;
        }
        else
        {
            StartNewGame();
            // The counter climbs toward countToNextOffer and is clamped back if it ever exceeds
            // it. Offline at the limit, it stays put and the game still starts.
            if (curCountToNextOffer < countToNextOffer)
                curCountToNextOffer++;
            else if (curCountToNextOffer > countToNextOffer)
                curCountToNextOffer = countToNextOffer;
        }
    }

    /// <summary>
    /// Старт игры: инициализация, подготовка всех обьектов игры
    /// </summary>
    public void StartNewGame()
    {
        PlayerSkinManager.LoadSkin(); // Обновить скин игрока

        PlayerEffectManager.EffectSetActive(true); // Должна включится всегда

        sound.TryPlaySoundAtPlayer(SoundControl.PlayerStart);

        ui.HideUI(ui.MainMenu);
        pause.showPauseButton();

        isPlay = true;

        playerControl.UnlockControl();
        playerControl.PlayerStart();
        playerControl.PlayerCanAccelerate();

        // From here each layer change refills the field. GameOver detaches the handler again.
        field.AttachFieldMoveEvent();

        ScoreController.Reset(false);
        if (ui)
        {
            if (Energy.gameObject)
                ui.ShowUI(Energy.gameObject);

            if (ui.MoneyInGame)
                ui.ShowUI(ui.MoneyInGamePanel);

            ui.SetTextCurScoreInGame(ScoreController.Current.ToString());
            ui.SetTextMoneyInGame(MoneyController.GetCurrent().ToString());

            ui.SetTextCurScoreInGameOverScreen(ScoreController.Current.ToString());
            ui.SetTextBestScoreInGameOverScreen(ScoreController.Best.ToString());
        }

        // Restarts the drain ramp from its minimum for the new session.
        curEnergyDecrease = energyDecreaseMinVal * normalEnergyDecreaseMultyplyer;
        InvokeRepeating("EnergyDoDecrease", timeToDecrease, timeToDecrease);

        SetEnergyValToStart();
        ChangeEnergyDecreaseToNormal();

        playerControl.SetPlayerVisible(true);

        // Re-centres the player horizontally and keeps its height and depth.
        player.transform.position = new Vector3(0, player.transform.position.y, player.transform.position.z);

        if (pause.IsButtonContinueForAdvClicked)
            pause.IsButtonContinueForAdvClicked = false;

        // Lets GameOver show the rating prompt. Restart clears this first, so a restart never
        // triggers it.
        isCanShowCheckRateMsg = true;
    }

    /// <summary>
    /// Новая игра
    /// </summary>
    public void Restart()
    {
        pause.UnPauseNoText(); // Не включит анимацию перехода, но включит музыку и выключит паузу
        // Cleared before GameOver below, so this restart does not bring up the rating message.
        isCanShowCheckRateMsg = false;
        pause.IsButtonContinueForAdvClicked = true;
        pause.CheckAndSetStateForSeeAdvAndResumeBtn();
        pause.IsButtonContinueForAdvClicked = true;

        // Runs the full end-of-session path (score, achievements, games counter) before the new
        // game begins.
        GameOver();
        // Reactivates objects frozen by GameOverByEnergy. Restart can follow an energy death,
        // where the field was only put to sleep.
        field.MakeFieldUnsleep();

        field.ClearFields();

        playerControl.Reset();

        // Cancels any drain still scheduled so StartNewGame leaves exactly one repeating drain
        // running.
        CancelInvoke("EnergyDoDecrease");
        SetEnergyValToStart();
        ChangeEnergyDecreaseToNormal();
        StartNewGame();

        // Equivalent to the counter being below countToNextOffer. Restarts advance it just as
        // CheckOfferAdvForMoney does.
        if ((curCountToNextOffer - countToNextOffer) != 0 && (curCountToNextOffer - countToNextOffer) < 0)
            curCountToNextOffer++;
    }
    
    /// <summary>
    /// Получить деньги за просмотренную видеорекламу
    /// </summary>
    public void IncreaseMoneyForAdvAndPlay()
    {
        // Static flag that FieldController reads while filling the field to spawn the double money
        // object. GameOver turns it off at the end of the session.
        FieldController.isIncreaseMoneyForAdv = true;

        StartNewGame();

        ui.ShowSuccesBonusActivateWindow();
    }

    /// <summary>
    /// Увеличить кол-во энергии
    /// </summary>
    public void EnergyDoIncrease(float val)
    {
        // Energy is added only below the maximum and while controls are unlocked, and the Slider
        // clamps any overflow.
        if (energy.value < energy.maxValue)
            if (playerControl.IsControlLock == false)
                energy.value += val;
    }

    /// <summary>
    /// Применение оставшихся данных после просмотра рекламы ради жизни, перезапуск игры
    /// </summary>
    public void SetScriptsAfterResume()
    {
        // Resumes the session that GameOverByEnergy froze, instead of starting a new one, so score
        // and field objects remain.
        field.MakeFieldUnsleep();

        PlayerEffectManager.EffectSetActive(true);

        playerControl.UnlockControl();
        playerControl.PlayerStart();
        playerControl.PlayerCanAccelerate();

        // EnergyDoDecrease does no drain while playerControl.IsGod is set. GameOver and
        // GameOverByEnergy call NoGod.
        playerControl.DoGod();

        // Restarts the drain cancelled at the energy death. curEnergyDecrease is not reset, so the
        // ramp continues from where it stopped.
        InvokeRepeating("EnergyDoDecrease", timeToDecrease, timeToDecrease);
        SetEnergyValToStart();
        ChangeEnergyDecreaseToNormal();

        ui.HideUI(pause.m_SeeAdvAndPlayAgain);
        pause.IsButtonContinueForAdvClicked = true;
        pause.UnPauseAfterResume();
    }

    /// <summary>
    /// Завершение игры
    /// </summary>
    public void GameOver()
    {
        ui.ShowUI(ui.MainMenu);
        PlayerEffectManager.EffectSetActive(false);

        if (ui && ui.MoneyInGame)
            ui.HideUI(ui.MoneyInGamePanel);

        if (ui && Energy.gameObject)
            ui.HideUI(Energy.gameObject);

        playerControl.NoGod();
        playerControl.PlAnimator.SetBool("isAlive", false);
        playerControl.Reset();

        // Resets the ramp here as well, so the next session starts from the minimum drain.
        curEnergyDecrease = energyDecreaseMinVal * normalEnergyDecreaseMultyplyer;
        CancelInvoke("EnergyDoDecrease");
        
        pause.hidePauseButton();

        pause.IsButtonContinueForAdvClicked = true;
        pause.CheckAndSetStateForSeeAdvAndResumeBtn();
        pause.IsButtonContinueForAdvClicked = true;

        isPlay = false;

        // Field refills stop with the session. StartNewGame attaches the handler again.
        field.DettachFieldMoveEvent();

        field.ClearFields();

        // Achievements are checked only on a new best. Each threshold reached fires its own call,
        // so a score of 350 unlocks 100, 200 and 300.
        if (ScoreController.isNewBestScore()) // Если новый рекорд
        {
            ScoreController.SetBest(); // Установить лучший счёт

            if (ScoreController.Current >= 100)
                GPGSClass.GetAchievment("ACHIEVEMENT_ID_100");
            if (ScoreController.Current >= 200)
                GPGSClass.GetAchievment("ACHIEVEMENT_ID_200");
            if (ScoreController.Current >= 300)
                GPGSClass.GetAchievment("ACHIEVEMENT_ID_300");
            if (ScoreController.Current >= 400)
                GPGSClass.GetAchievment("ACHIEVEMENT_ID_400");
            if (ScoreController.Current >= 500)
                GPGSClass.GetAchievment("ACHIEVEMENT_ID_500");

            // Leaderboard errors are logged rather than rethrown, so the rest of GameOver still
            // runs.
            try
            {
                GPGSClass.SetToLeaderboard(GPGSIds.leaderboard_top_score, ScoreController.Current);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }
        ScoreController.Reset(true);

        if (ui)
        {
            ui.SetTextCurScoreInGame(ScoreController.Best.ToString());
        }

        // Checked before the increment below, so this fires when exactly one game had been counted
        // before this one ended.
        if (GamesPlayed == 1) // Если игрок первый раз играл
        {
            GPGSClass.GetAchievment("ACHIEVEMENT_ID_2");
        }

        GamesPlayed++; // Добавить сыгранную игру

        if (isCanShowCheckRateMsg)
        {
            GPGSClass.CheckRateMsg();
        }

        GPGSClass.CheckExtTextState(); // При случае, показать новый текст условий пользования

        if (FieldController.isIncreaseMoneyForAdv) FieldController.isIncreaseMoneyForAdv = false;
    }

    /// <summary>
    /// Делегат в case если будет просмотренна реклама после предложения фармить деньги
    /// </summary>
    public void SetAdvControllerDelegateMoneyMethod()
    {
        // Money offer: a reward starts a game with boosted money, while a failed ad still starts a
        // normal game.
        AdsController.rewardAction = IncreaseMoneyForAdvAndPlay;
        AdsController.failedAfterAds = StartNewGame;
    }
    /// <summary>
    /// Делегат в case если будет просмотренна реклама после продолжения игры
    /// </summary>
    public void SetAdvControllerDelegateRessurectionMethod()
    {
        // Resurrection offer: a reward resumes the frozen session, while a failed ad ends it
        // through GameOver.
        AdsController.rewardAction = SetScriptsAfterResume;
        AdsController.failedAfterAds = GameOver;
    }

    public void ResetPlayerData()
    {
        // Deletes every PlayerPrefs key, including the games-played counter and the saved control
        // style.
        PlayerPrefs.DeleteAll ();
    }

    /// <summary>
    /// Сбросит значения до стандартных и применит состояние в игре повышенной энергоотдачи
    /// </summary>
    public void ChangeEnergyDecreaseToIdle()
    {
        // Doubles (by decreaseMultyplyerIfIdle) the drain of every following tick and swaps the
        // bar sprite. StartNewGame, Restart and resume switch back to normal.
        curEnergyDecreaseMultyplyer = decreaseMultyplyerIfIdle;
        if (energyColorObj)
        {
            energyColorObj.sprite = idleEnergyColor;
        }
        isEnergyDecreaseInIdle = true;
    }

    /// <summary>
    /// Сбросит значения до стандартных, и применит состояние игры в норме
    /// </summary>
    public void ChangeEnergyDecreaseToNormal()
    {
        curEnergyDecreaseMultyplyer = normalEnergyDecreaseMultyplyer;
        if(energyColorObj)
        {
            energyColorObj.sprite = normalEnergyColor;
        }
        isEnergyDecreaseInIdle = false;
    }
}
