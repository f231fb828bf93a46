/*
 * Drives the player body and reacts to what it touches. Gravity scale starts at minSpeed and, once
 * acceleration is allowed, grows each physics step toward maxSpeed. Touchpad or tilt input adds
 * sideways impulses, turns the sprite through localScale and counts idle time for GameController's
 * energy drain. DestroyOrCollectObject sorts touched objects by tag. Enemies and axes cost energy;
 * friends add score and energy; coins add money; bonus fields start a PlayerAccelerator boost with
 * a longer invulnerability. Start must run first, because plBody, plAnimator and the static tag
 * are filled there. SetUpFieldBonus links to the accelerator by subscribing PlayerCanAccelerate to
 * its IsCancelled event.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    
    /// <summary>
    /// Названия существующих типов управления
    /// </summary>
    public enum typeOfControl
    {
        SWIPE,
        BUTTONS,
        TOUCHPAD,
        TILT
    }

    /// <summary>
    /// While locked, FixedUpdate reads no input and DestroyOrCollectObject neither applies effects
    /// nor destroys touched objects.
    /// </summary>
    public void LockControl()
    {
        isControlLock = true;
    }

    public void UnlockControl()
    {
        isControlLock = false;
    }

    public bool IsGod
    {
        get { return isGod; }
    }
    #region Player_Settings
    [Header("Оптимизировать управление?")]
    [SerializeField]
    private bool isNeedModForDifferentResolution;

    [Header("> Настройки ускорения игрока")]
    private const string ADD_FORCE_METHOD_NAME = "AddForce";

    //Можно ли ускоряться игроку? Необходима мера, чтобы другие объекты непривлекали внимания игрока, когда действует должный эффект
    private bool isCanAccelerate;
    #endregion

    #region God_Settings
    //проверка, находится ли игрок сейчас в состоянии бессмертия?
    private bool isGod;
    #endregion

    #region Player_Basic_Settings
    [Header("> Основные настройки")]
    [Header("Множитель сил для управления TILT")]
    [SerializeField]
    private float tiltForceMultyplier = 10.0f;
    [Header("Сила перелета вбок")]
    [SerializeField]
    private float sideForce = 100.0f;
    #endregion

    [SerializeField]
    private ParticleSystem psOnDamage;

    #region Related_Classes
    [Header("> Связанные классы")]
    [Header("Игровой контроллер")]
    [SerializeField]
    private GameController gController;

    [SerializeField]
    private PlayerAccelerator plAccelerator;
    #endregion

    #region Components
    private Rigidbody2D plBody;
    private Animator plAnimator;
    private SwipeControll sControll;
    #endregion

    private bool isControlLock;
    private bool m_FacingRight;
    /// <summary>
    /// Static, so it is shared by every instance; it holds null until some instance's Start has
    /// run.
    /// </summary>
    private static string m_PLAYER_TAG;
    /// <summary>
    /// Seconds of fixed timestep spent without input past the dead zone; compared with
    /// GameController's idle threshold.
    /// </summary>
    private float playerIdleTime;

    #region Player_Settings
    /// <summary>
    /// Gravity values are negative. FixedUpdate compares their magnitudes.
    /// </summary>
    [Header("Начальная сила гравитации")]
    [SerializeField]
    private float minSpeed = -0.33f;
    [Header("Максмальная сила гравитации")]
    [SerializeField]
    private float maxSpeed = -1f;
    [Header("Шаг ускорения гравитации")]
    [SerializeField]
    private float stepAccelerate = 0.15f;
    [Header("Сила замедления игрока после урона")]
    [SerializeField]
    private float slowDownFlyForce = 1f;
    #endregion

    #region Energy_Settings
    [Header("> Настройки урона по энергии и получению")]
    [SerializeField]
    private float damageByBlock = 50f;
    [SerializeField]
    private float addInEnergy = 5f;
    [SerializeField]
    private float godTimeAfterDamage = 1.5f;
    #endregion

    #region Destroy__Object_Settings
    [Header("> Настройки уничтожения обьектов")]
    public static string animDestrVar = "isDestroyed";
    #endregion

    #region Type_Control_Settings
    [Header("> Тип управления")]
    public typeOfControl curControlType = typeOfControl.TOUCHPAD;
    #endregion

    //можно ли onFlip
    public static bool isAllowedFlip = true;

    [SerializeField]
    private float timeToDestroy = 1.5f;

    #region Before_And_After_Damage
    [Header("Толчек после получения урона")]
    [SerializeField]
    private float slowDawnPower = -100f;
    [Header("Толчек после получения урона сбоку")]
    [SerializeField]
    private float sideDamagePower = -200f;
    #endregion

    public Animator PlAnimator
    {
        get { return plAnimator; }
    }

    public bool IsControlLock {
        get{ return isControlLock; }
    }

    public static string PLAYER_TAG
    {
        get { return m_PLAYER_TAG; }
    }

    // Use this for initialization
    void Start () {

        // Stores this object's tag in the static so other code can read it through PLAYER_TAG.
        m_PLAYER_TAG = transform.gameObject.tag;

        plBody = GetComponent<Rigidbody2D>();
        plAnimator = GetComponentInChildren<Animator>();
        sControll = GetComponent<SwipeControll>();

        // Needs plBody, so it has to come after the component lookups above.
        PlayerStart();
        gController.ui.SetTextMoneyInGame(MoneyController.GetCurrent().ToString());
        gController.ui.SetTextMoneyInShop(MoneyController.GetCurrent().ToString());

        if (psOnDamage && psOnDamage.gameObject.activeSelf)
            psOnDamage.gameObject.SetActive(false);

        // Only screens narrower than 1080 change sideForce, and the change grows with the width
        // missing: at 720 wide, t = 1 + 360 / 1080 ≈ 1.33, so the default 100 becomes about 133.
        // Wider screens return early with sideForce unchanged, and the return skips nothing
        // because it is the last step of Start.
        if (isNeedModForDifferentResolution)
        {
            if (Screen.currentResolution.width != 1080)
            {
                if (1080 < Screen.currentResolution.width)
                {
                    return;
                }
                else
                {
                    float t = 1f + (1080f - Screen.currentResolution.width) / 1080f;
                    sideForce *= t;
                }
            }
        }
    }



    /// <summary>
    /// Запускает игрока
    /// </summary>
    public void PlayerStart()
    {
        if (plBody)
            plBody.gravityScale = minSpeed;
    }

    /// <summary>
    /// Останавливает игрока
    /// </summary>
    public void PlayerStop()
    {
        if (plBody)
            plBody.gravityScale = 0f;
        // With gravity at zero and the ramp off, the body stays still until PlayerStart sets
        // gravity again.
        isCanAccelerate = false;
    }

    /// <summary>
    /// Можно ли ускоряться игроку 
    /// </summary>
    public void PlayerCanAccelerate()
    {
        isCanAccelerate = true;
    }

    /// <summary>
    /// Adds slowPower to gravity. If the result would not be stronger than minSpeed, gravity is set
    /// to minSpeed instead. Example: -0.8 + 1 = 0.2, which is above -0.33, so -0.33; -1.5 + 1 =
    /// -0.5 is kept.
    /// </summary>
    public void DoSlow (float slowPower)
    {
        if (plBody && plBody.gravityScale + slowPower < minSpeed)
            plBody.gravityScale += slowPower;
        else if (plBody) plBody.gravityScale = minSpeed;
    }

    public void SetPlayerVisible(bool isVisible)
    {
        // Visibility is handled only through the animator's "isVisible" flag; nothing happens
        // without an Animator.
        if (plAnimator)
            plAnimator.SetBool("isVisible", isVisible);
    }

	private void FixedUpdate ()
    {
        //если можно ускоряться
        if(isCanAccelerate)
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so gravity grows by 0.15
            // per second with defaults. Going from -0.33 to -1 takes about 4.5 s, and since the
            // check comes before the subtraction it may pass -1 by one step.
            if (plBody && Mathf.Abs(plBody.gravityScale) < Mathf.Abs(maxSpeed))
                plBody.gravityScale -= stepAccelerate * Time.deltaTime;
        }

        //если играем и нет паузы
        if (gController.IsPlay && !gController.pause.IsPause && !isControlLock)
        {
            switch (curControlType)
            {
                // SWIPE and BUTTONS have no movement code here, so those modes give no sideways
                // force.
                case typeOfControl.SWIPE:
                    break;
                case typeOfControl.BUTTONS:
                    break;
                case typeOfControl.TOUCHPAD:
                    float hor = CnControls.CnInputManager.GetAxis("Horizontal");
                    // Dead zone: axis values within ±0.15 count as idle, not as input.
                    float indent = 0.15f;
                    if (Mathf.Abs(hor) > indent)
                    {
                        // Any input after idling brings back normal energy drain; the
                        // playerIdleTime > 0 test also clears a partly counted idle period.
                        if (gController.IsEnergyDecreaseInIdle || playerIdleTime > 0)
                        {
                            playerIdleTime = 0;
                            gController.ChangeEnergyDecreaseToNormal();
                        }
                        // The impulse is scaled by the step length, so the push per second stays
                        // about the same if the fixed timestep changes.
                        plBody.AddForce(new Vector2(hor * sideForce * Time.deltaTime, 0), ForceMode2D.Impulse);
                        Flip(hor);
                    }
                    else 
                    {
                        // Counts idle time only while idle drain is off. When it reaches
                        // TimeToDecreaseIfIdle, idle drain is switched on once and the counter
                        // resets to 0, and it stays there until input returns.
                        if (!gController.IsEnergyDecreaseInIdle)
                        {
                            if (playerIdleTime >= gController.TimeToDecreaseIfIdle)
                            {
                                gController.ChangeEnergyDecreaseToIdle();
                                playerIdleTime = 0;
                            }
                            else
                            {
                                playerIdleTime += Time.fixedDeltaTime;
                            }
                        }
                    }
                    break;
                case typeOfControl.TILT:
                    float acX = Input.acceleration.x;
                    float acIndent = 0.1f;

                    // Tilt uses a smaller dead zone (0.1) than Flip's 0.15 here, so a slight tilt
                    // moves the player without turning it.
                    if (acX > acIndent || acX < -acIndent)
                    {
                        if (gController.IsEnergyDecreaseInIdle || playerIdleTime > 0)
                        {
                            playerIdleTime = 0;
                            gController.ChangeEnergyDecreaseToNormal();
                        }
                        // Tilt values are small, so tiltForceMultyplier scales them up on top of
                        // sideForce.
                        plBody.AddForce(new Vector2(acX * sideForce * tiltForceMultyplier * Time.deltaTime, 0), ForceMode2D.Impulse);
                        Flip(acX, 0.15f);
                    }
                    else
                    {
                        if (!gController.IsEnergyDecreaseInIdle)
                        {
                            if (playerIdleTime >= gController.TimeToDecreaseIfIdle)
                            {
                                gController.ChangeEnergyDecreaseToIdle();
                                playerIdleTime = 0;
                            }
                            else
                            {
                                playerIdleTime += Time.fixedDeltaTime;
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Поворачивает фигуру объекта
    /// </summary>
    /// <param name="h">направление. значения укладываются в (-1, 0) и (0, 1). Т.е. 0 -EXCEPT-</param>
    private void Flip(float h) {

        if (!isAllowedFlip)
        {
            Vector3 tScale = transform.localScale;

            tScale.x = 1;

            transform.localScale = tScale;
        }
        else if (Mathf.Abs(h) > 0.5f)
        {
            Vector3 tScale = transform.localScale;

            tScale.x = (h < 0 ) ? -1 : 1;

            transform.localScale = tScale;
        }
    }

    /// <summary>
    /// Поворачивает фигуру объекта
    /// </summary>
    /// <param name="h">направление. значения укладываются в (-1, 0) и (0, 1). Т.е. 0 -EXCEPT-</param>
    /// <param name="indent">Отступ, граница</param>
    private void Flip(float h, float indent)
    {

        if (!isAllowedFlip)
        {
            Vector3 tScale = transform.localScale;

            tScale.x = 1;

            transform.localScale = tScale;
        }
        else if (Mathf.Abs(h) > indent)
        {
            Vector3 tScale = transform.localScale;

            tScale.x = (h < 0) ? -1 : 1;

            transform.localScale = tScale;
        }
    }



    public void DestroyOrCollectObject (GameObject obj)
    {
        // Objects with the inactive tag are skipped completely and are not destroyed.
        if (obj.tag == FieldController.INACTIVE_OBJ_TAG) return;
        // An untagged object, or any object while controls are locked, gets no effect and is not
        // destroyed.
        if (obj.tag.Length > 0 && !isControlLock)
        {
            // The tag checks are separate ifs, not else-ifs, so each matching branch runs; the
            // field objects' tags are read anew on every call.
            if (obj.tag == gController.field.EnemyObj.tag)
            {
                if (!isGod)
                    GetDamage(damageByBlock);
            }
            // The "Axe" tag deals a fixed 80 energy instead of damageByBlock.
            if (obj.tag == "Axe")
            {
                if (!isGod)
                    GetDamage(80);
            }
            if (obj.tag == gController.field.FriendObj.tag)
            {
                ScoreController.Add();

                gController.ui.SetTextCurScoreInGame(ScoreController.Current.ToString());
                gController.ui.SetTextCurScoreInGameOverScreen(ScoreController.Current.ToString());

                gController.ui.SetTextBestScoreInGame(ScoreController.Best.ToString());
                gController.ui.SetTextBestScoreInGameOverScreen(ScoreController.Best.ToString());

                gController.EnergyDoIncrease(addInEnergy);
            }
            if (obj.tag == gController.field.MoneyObj.tag)
            {
                MoneyController.Add(1);

                gController.ui.SetTextMoneyInGame(MoneyController.GetCurrent().ToString());
                gController.ui.SetTextMoneyInShop(MoneyController.GetCurrent().ToString());
            }

            // A coin bonus field fills the field with money objects; a star bonus field fills it
            // with friend objects.
            if (obj.tag == gController.field.BonusFieldOfCoin.tag || obj.tag == gController.field.BonusFieldOfStars.tag)
            {
                SetUpFieldBonus((obj.tag == gController.field.BonusFieldOfCoin.tag) ? gController.field.MoneyObj : gController.field.FriendObj);
            }

            // Every object that got this far plays its destroy animation, if it has an Animator,
            // and is removed after timeToDestroy seconds, even when no tag matched.
            Animator animr = obj.GetComponent<Animator>();
            if (animr)
                animr.SetBool(animDestrVar, true);

            Destroy(obj, timeToDestroy);
        }
    }

    private void SetUpFieldBonus(GameObject objToMakeField)
    {
        // Removing before adding keeps exactly one subscription, however many bonuses are
        // collected.
        plAccelerator.IsCancelled -= new PlayerAccelerator.AccelerateCancelledEventHandler(PlayerCanAccelerate);
        plAccelerator.IsCancelled += new PlayerAccelerator.AccelerateCancelledEventHandler(PlayerCanAccelerate);

        if (plAccelerator)
        {
            // Cancelling first is needed because DoAccelerate ignores calls during an active
            // boost; this way each bonus restarts the boost with a fresh timer. The cancel also
            // raises IsCancelled, which runs PlayerCanAccelerate.
            plAccelerator.CancelAccelerate();
            plAccelerator.DoAccelerate(plBody);
        }

        // Invulnerability lasts twice the post-damage time: 3 s with defaults.
        DoGod(godTimeAfterDamage * 2);

        gController.field.ClearFields(true, 0.5f);
        gController.field.SetStateFieldOfObject(true, objToMakeField);

        // Gives the same energy as collecting one friend object.
        gController.EnergyDoIncrease(addInEnergy);
    }

    private void GetDamage (float dmg)
    {
        bool result = true;

        // If the damage effect is already showing, it is turned off and on again so it replays.
        if (psOnDamage && !psOnDamage.gameObject.activeSelf)
            psOnDamage.gameObject.SetActive(true);
        else if (psOnDamage)
        {
            psOnDamage.gameObject.SetActive(false);
            psOnDamage.gameObject.SetActive(true);
        }

        // Reports through result whether the player survived; false is handled as death below.
        gController.EnergyDoDecrease(dmg, out result);

        //Смерть
        if (!result)
        {
            gController.sound.TryPlaySoundAtPlayer(SoundControl.PlayerDie);
            PlayerEffectManager.EffectSetActive(false);
        }
        else
        {
            // A surviving hit pushes the body, weakens gravity through DoSlow, resets the field's
            // enemy chance and starts the default invulnerability period.
            plBody.AddForce(new Vector2 (0, slowDawnPower), ForceMode2D.Impulse);
            DoSlow (slowDownFlyForce);
            gController.field.ResetEnemyBlockChance();
            DoGod();
        }
    }

    /// <summary>
    /// CancelInvoke restarts the timer, so the latest DoGod call sets the end time, even when it is
    /// shorter than one already pending.
    /// </summary>
    public void DoGod()
    {
        isGod = true;
        // Sets both animator flags; NoGod later clears only "isDamaged".
        plAnimator.SetBool("isAlive", true);
        plAnimator.SetBool("isDamaged", true);
        CancelInvoke("NoGod");
        Invoke("NoGod", godTimeAfterDamage);
    }

    public void DoGod(float time)
    {
        isGod = true;
        plAnimator.SetBool("isAlive", true);
        plAnimator.SetBool("isDamaged", true);
        CancelInvoke("NoGod");
        Invoke("NoGod", time);
    }

    public void NoGod ()
    {
        // Does nothing when not invulnerable, so a stray NoGod call cannot reset the animator or
        // effect.
        if(isGod)
        {
            isGod = false;
            plAnimator.SetBool("isDamaged", false);
            if (psOnDamage && psOnDamage.gameObject.activeSelf)
                psOnDamage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the player, stops the gravity ramp and returns gravity to minSpeed; isGod and any
    /// pending NoGod are left as they are.
    /// </summary>
    public void Reset ()
    {
        plAnimator.SetBool("isDamaged", false);
        plAnimator.SetBool("isAlive", true);
        SetPlayerVisible(false);
        isCanAccelerate = false;

        PlayerStart();

        gController.ui.SetTextMoneyInGame(MoneyController.GetCurrent().ToString());
        gController.ui.SetTextMoneyInShop(MoneyController.GetCurrent().ToString());

        if (psOnDamage && psOnDamage.gameObject.activeSelf)
            psOnDamage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Конвертирует HEX код в Unity8 цвет
    /// </summary>
    public static Color HexToColor(string hex)
    {
        // Replace strips "0x" and "#" anywhere in the string, not only at the start.
        hex = hex.Replace("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace("#", "");//in case the string is formatted #FFFFFF
        byte a = 255;//assume fully visible unless specified in hex
        // At least six hex digits must remain: shorter input makes Substring throw, and non-hex
        // characters make byte.Parse throw. Example: "#FF8000" gives r = 255, g = 128, b = 0, a =
        // 255.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        // Color32 converts implicitly to Color, which maps 0–255 onto 0–1.
        return new Color32(r, g, b, a);
    }
}
