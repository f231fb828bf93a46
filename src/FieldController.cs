using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Версия 1.0.1
/// Класс заполнения игрового поля обьектами
/// </summary>
public class FieldController : MonoBehaviour
{
    // Значения рамера игрового поля
    private Vector2 fieldSize;

    // Курсор, указывающий на позицию спавна по X
    private float spawnCursorX;

    // Расстояние, между которыми спавняться колонки по X
    private float stepX = 1;

    // Расстояние, между которыми спавняться строки по Y
    private float stepY = 2;

    // Тег обьектов, которые перестали участвовать в игре
    private static string m_INACTIVE_OBJ_TAG = "Inactive";

    [Header("Нужны ли направляющие линии?")]
    [SerializeField]
    bool isNeedSticks;

    // Текущее кол-во зеленых обьектов на поле
    private int friendObjCount;

    // Текущая вероятность спавна красных обьектов вплотную друг к другу
    private float curBlockChance;

    // Слои
    public Parallax2DBackground backgroundScript;

    public Vector2 FieldSize
    {
        get { return fieldSize; }
    }

    public static string INACTIVE_OBJ_TAG
    {
        get { return m_INACTIVE_OBJ_TAG; }
    }

    [Header("> Обьекты для спавна")]
    [Header("Бонус поле монет")]
    [SerializeField]
    GameObject bonusFieldOfCoin;

    [Header("Бонус поле звезд")]
    [SerializeField]
    GameObject bonusFieldOfStars;

    [Header("Предупреждение об обьектах")]
    [SerializeField]
    GameObject warningOfCareObj;

    [Header("Топор который летит в игрока с вращением")]
    [SerializeField]
    GameObject rotatebleCareAxe;

    [Header("Монетка")]
    [SerializeField]
    GameObject moneyObj;

    [Header("Монетка двойная")]
    [SerializeField]
    GameObject moneyDoubleObj;

    [Header("Обьект дающий очки")]
    [SerializeField]
    GameObject friendObj;

    [Header("Обьект отнимающий очки")]
    [SerializeField]
    GameObject enemyObj;

    [Header("Вращающийся обьект отнимающий очки")]
    [SerializeField]
    GameObject doubleEnemyObj;

    public GameObject stickVertical;
    public GameObject stickHorizontal;

    // Обьекты, которые идут отдельно, как спец. бонус
    public GameObject BonusFieldOfCoin
    {
        get { return bonusFieldOfCoin; }
    }

    public GameObject BonusFieldOfStars
    {
        get { return bonusFieldOfStars; }
    }

    public GameObject RotatebleCareAxe
    {
        get { return rotatebleCareAxe; }
    }

    public GameObject MoneyObj
    {
        get { return moneyObj; }
    }

    public GameObject FriendObj
    {
        get { return friendObj; }
    }

    public GameObject EnemyObj
    {
        get { return enemyObj; }
    }

    // Схемы построения обьектов, нужны для того чтобы время от времени строить детерминированные схемы
    private bool isNeedFieldOfObjects;

    // Обьект, который нужно строить постоянно
    private GameObject objToField;

    // Увеличен ли доход монет после просмотра рекламы
    public static bool isIncreaseMoneyForAdv;
    
    [Header("> Настройки спавна обьектов")]
    [SerializeField]
    [Range(0f, 1f)]
    float moneyInStarLineChanceBusted = 0.15f;

    [SerializeField]
    [Range(0f, 1f)]
    float moneyInStarLineChanceNormal = 0.05f;

    [SerializeField]
    int everyGreenIncreaseRed = 25;

    [SerializeField]
    [Range(0f, 1f)]
    private float minBlockChance = 0.2f;

    [SerializeField]
    [Range(0f, 1f)]
    private float maxBlockChance = 0.8f;

    [SerializeField]
    int blockConstraintCount = 3;

    [SerializeField]
    int blockStepY = 3;

    [SerializeField]
    [Range(0f, 1f)]
    float doubleChance = 0.6f;

    [SerializeField]
    [Range(0f, 3f)]
    int _maxDoubleInLine = 2;

    [SerializeField]
    [Range(0f, 1000f)]
    int _spawnDoubleAfter = 25;

    [SerializeField]
    int scoreToAllowSpawnAxe = 25;

    private Dictionary<string, string> savedObjTagsInactive = new Dictionary<string, string>();
    private Vector2 constraints = new Vector2();

    [Header("> Настройка спавна бонусов")]
    [SerializeField]
    [Range(0f, 1f)]
    private float fieldOfStarsBonusChance = 0.15f;

    [SerializeField]
    [Range(0f, 1f)]
    private float fieldOfMoneyBonusChance = 0.1f;

    [SerializeField]
    [Range(0f, 1f)]
    private float careAxeChance = 0.15f;

    [SerializeField]
    int maxBonusCountInField = 1;

    [SerializeField]
    private float stepBlockChance = 0.05f;

    /// <summary>
    /// Сохраняет размеры и x-границы игрового поля для спавна обьектов,
    /// при необходимости спавнит направляющие линии на слоях
    /// </summary>
    void Start()
    {
        fieldSize.y = Camera.main.orthographicSize * 2;
        fieldSize.x = FieldSize.y * Camera.main.aspect;

        spawnCursorX = 0;
        constraints.x = fieldSize.x * 0.5f;
        constraints.y = fieldSize.y * 0.5f;

        ResetEnemyBlockChance();
        Debug.LogWarning("fieldSize: " + fieldSize.x + "|" + fieldSize.y);
        Debug.LogWarning("constraints: " + constraints.x + "|" + constraints.y);

        int i = 0;
        int z = 0;
        if (isNeedSticks && stickVertical && stickHorizontal)
        {
            foreach (Transform piece in backgroundScript.Layers)
            {
                for (float x = -constraints.x + stepX; x < constraints.x; x += stepX)
                {
                    Spawn(stickVertical, x, piece.position.y, piece);
                    z++;
                }
                for (float y = piece.position.y - constraints.y; y < piece.position.y + constraints.y; y += stepY)
                {
                    Spawn(stickHorizontal, 0, y, piece);
                    i++;
                }
                Debug.LogWarning(z + " / " + i);
            }
        }
    }

    /// <summary>
    /// Добалить к обработчику слоя метод FillField
    /// </summary>
    public void AttachFieldMoveEvent()
    {
        backgroundScript.IsLayerChanged += FillField;
    }

    /// <summary>
    /// Удалить из обработчика слоя метод FillField
    /// </summary>
    public void DettachFieldMoveEvent()
    {
        backgroundScript.IsLayerChanged -= FillField;
    }

    /// <summary>
    /// Установить состояние заполнения поля обьектами
    /// </summary>
    /// <param name="state"> Состояние заполнения поля обьектами </param>
    public void SetStateFieldOfObject(bool state, GameObject obj)
    {
        isNeedFieldOfObjects = state;
        objToField = obj;
    }

    /// <summary>
    /// Заполнение игрового поля обьектами
    /// </summary>
    public void FillField(object sender, GameObject e)
    {
        ClearField(e);

        // Построить поле должным обьектом, для игрового уровня
        if (isNeedFieldOfObjects)
        {
            MakeFieldOfObjects(objToField, e);
            SetStateFieldOfObject(false, null);
        }
        // Заполнить поле рандомом, для обычных вариаций игрового поля
        else
        {
            int blockStepYCurrent = 0;
            bool isCurYWithoutBlock = false;
            int curSpawnedBonusOrMoney = 0;
            int doubleInCurrentLineCount = 0;

            // Спавн топора, летящего в игрока
            if (Random.Range(0, 1f) <= careAxeChance && ScoreController.Current > scoreToAllowSpawnAxe)
            {
                float respawnX = Random.Range(-constraints.x, constraints.x);
                UIWarningSetup.canvas = UIController.GameUI;
                UIWarningSetup.objPos = new Vector3(respawnX, e.transform.position.y);

                if (warningOfCareObj)
                    Spawn(warningOfCareObj, 0, 0, UIController.WarningUIField.transform);

                if (rotatebleCareAxe)
                    Spawn(rotatebleCareAxe, respawnX, e.transform.position.y, e.transform);
            }

            // Строк в колонке
            for (float y = e.transform.position.y - constraints.y; y < e.transform.position.y + constraints.y; y += stepY)
            {
                // Сдвигающая переменная, нужна чтобы игрок не слишком далеко убегал
                spawnCursorX += GetPlusMinusOneOrZero();

                if (spawnCursorX < -constraints.x) spawnCursorX++;
                if (spawnCursorX > constraints.x) spawnCursorX--;

                if(isIncreaseMoneyForAdv)
                    Spawn(Random.Range(0, 1f) <= moneyInStarLineChanceBusted ? moneyDoubleObj : friendObj, spawnCursorX, y, e.transform);
                else
                    Spawn(Random.Range(0, 1f) <= moneyInStarLineChanceNormal ? moneyObj : friendObj, spawnCursorX, y, e.transform);

                friendObjCount++;

                #region Спавн красных обьектов впереди игрока
                if (blockStepYCurrent == blockStepY)
                {
                    blockStepYCurrent = 0;
                    isCurYWithoutBlock = false;
                }

                if (isCurYWithoutBlock)
                {
                    blockStepYCurrent++;
                }
                else
                {
                    int blockConstraintCountCurrent = 0;
                    float c = 0.5f;

                    // Колонок, в которых появятся красного цвета обьекты
                    for (float x = -constraints.x + stepX; x < constraints.x; x += stepX)
                    {
                        if (blockConstraintCountCurrent < blockConstraintCount)
                            if (Random.Range(0f, 1) <= curBlockChance)
                            {
                                blockConstraintCountCurrent++;
                                if (x - c != spawnCursorX && spawnCursorX != x)
                                {
                                    if (x - (c * 2) < spawnCursorX || x - (c * 2) > spawnCursorX)
                                        if (Random.Range(0f, 1f) <= doubleChance && doubleInCurrentLineCount < _maxDoubleInLine
                                            && ScoreController.Current > _spawnDoubleAfter)
                                        {
                                            Spawn(doubleEnemyObj, x - c, y, e.transform);
                                            doubleInCurrentLineCount++;
                                            SpawnBonusOrMoney(new Vector2(x - c, y), e.transform, ref curSpawnedBonusOrMoney);
                                        }
                                        else
                                            Spawn(enemyObj, x - c, y, e.transform);
                                    else
                                        if (doubleInCurrentLineCount < _maxDoubleInLine
                                        && ScoreController.Current > _spawnDoubleAfter)
                                        {
                                            Spawn(doubleEnemyObj, x - c, y, e.transform);
                                            doubleInCurrentLineCount++;
                                        }
                                    }
                                else
                                {
                                    if (doubleInCurrentLineCount < _maxDoubleInLine
                                        && ScoreController.Current > _spawnDoubleAfter)
                                    {
                                        Spawn(doubleEnemyObj, x - c, y, e.transform);
                                        doubleInCurrentLineCount++;
                                    }
                                }

                            isCurYWithoutBlock = true;
                        }
                    }
                }
                #endregion

                // Если достаточное кол-во обработанно обьектов по формуле then currChance += stepBlockChance, friendObjCount = 0 
                if(friendObjCount % everyGreenIncreaseRed == 0)
                {
                    if (curBlockChance < maxBlockChance)
                        curBlockChance += stepBlockChance;

                    friendObjCount = 0;
                }

                doubleInCurrentLineCount = 0;
            }
        }
    }

    /// <summary>
    /// Сбросит вероятность спавна испульсов до базового уровня: minBlockChance
    /// </summary>
    public void ResetEnemyBlockChance()
    {
        curBlockChance = minBlockChance;
    }

    /// <summary>
    /// Спавнит один из бонусов монеты или звезды
    /// </summary>
    /// <param name="v"> Положение спавна </param>
    /// <param name="t"> Родитель спавна </param>
    void SpawnBonusOrMoney(Vector2 v, Transform t, ref int curSpawnedBonusOrMoney)
    {
        if (curSpawnedBonusOrMoney < maxBonusCountInField)
        {
            if (Random.Range(0, 1f) <= fieldOfStarsBonusChance)
            {
                Spawn(bonusFieldOfStars, v.x, v.y, t);
                curSpawnedBonusOrMoney++;
            }
            else
            if (Random.Range(0, 1f) <= fieldOfMoneyBonusChance)
            {
                Spawn(bonusFieldOfCoin, v.x, v.y, t);
                curSpawnedBonusOrMoney++;
            }
        }
        else
            Spawn(isIncreaseMoneyForAdv ? moneyDoubleObj : moneyObj, v.x, v.y, t);
    }

    /// <summary>
    /// Построение поля обьектов
    /// Проблема записи - Если обьекты большие то они будут перекрывать друг-друга
    /// </summary>
    /// <param name="obj"> Обьект, которым будем заполнять поле </param>
    public void MakeFieldOfObjects(GameObject obj, GameObject e)
    {
        if (obj)
        {
            // Строк в колонке
            for (float y = e.transform.position.y - constraints.y; y < e.transform.position.y + constraints.y; y += stepY)
            {
                for (float x = -constraints.x + stepX; x < constraints.x; x += stepX)
                    Spawn(obj, x, y, e.transform);
            }
        }
    }

    // Очистить поле, если гг проиграл забега или умер
    public void ClearFields()
    {
        foreach (Transform piece in backgroundScript.Layers)
        {
            for (int i = 0; i < piece.childCount; i++)
            {
                GameObject obj = piece.GetChild(i).gameObject;
                if (obj.tag != "Line")
                {
                    obj.tag = m_INACTIVE_OBJ_TAG;
                    Destroy(piece.GetChild(i).gameObject);
                }
            }
        }
    }

    // Очистить поле, если гг проиграл забега или умер, с таймаутом удаления
    public void ClearFields(float destroyTimeout)
    {
        foreach (Transform piece in backgroundScript.Layers)
        {
            for (int i = 0; i < piece.childCount; i++)
            {
                GameObject obj = piece.GetChild(i).gameObject;
                if (obj.tag != "Line")
                {
                    obj.tag = m_INACTIVE_OBJ_TAG;
                    Destroy(piece.GetChild(i).gameObject, destroyTimeout);
                }
            }
        }
    }

    // Очистить поле, если гг проиграл забега или умер, с таймаутом удаления
    public void ClearFields(bool isNeedDestrAnim, float destroyTimeout)
    {
        foreach (Transform piece in backgroundScript.Layers)
        {
            for (int i = 0; i < piece.childCount; i++)
            {
                GameObject obj = piece.GetChild(i).gameObject;

                if (isNeedDestrAnim)
                {
                    Animator anim = obj.GetComponent<Animator>();
                    if (anim)
                        anim.SetBool(PlayerController.animDestrVar, true);
                }

                if (obj.tag != "Line")
                {
                    obj.tag = m_INACTIVE_OBJ_TAG;
                    Destroy(piece.GetChild(i).gameObject, destroyTimeout);
                }
            }
        }
    }

    // Очистить поле, если гг проиграл забега или умер
    public void ClearField(GameObject f)
    {
        for (int i = 0; i < f.transform.childCount; i++)
        {
            GameObject obj = f.transform.GetChild(i).gameObject;
            if (obj.tag != "Line")
            {
                obj.tag = m_INACTIVE_OBJ_TAG;
                Destroy(obj);
            }
        }
    }

    // Очистить поле, если гг проиграл забега или умер
    public void ClearField(GameObject f, float timeout)
    {
        for (int i = 0; i < f.transform.childCount; i++)
        {
            GameObject obj = f.transform.GetChild(i).gameObject;
            if (obj.tag != "Line")
            {
                obj.tag = m_INACTIVE_OBJ_TAG;
                Destroy(obj, timeout);
            }
        }
    }

    // "Заморозить" поле, будут отключены все дочернии обьекты игрового поля
    public void MakeFieldSleep()
    {
        foreach (Transform piece in backgroundScript.Layers)
            for (int i = 0; i < piece.childCount; i++)
            {
                GameObject obj = piece.GetChild(i).gameObject;
                obj.SetActive(false);
            }
    }

    // "Разморозить" поле, будут включены все дочернии обьекты игрового поля
    public void MakeFieldUnsleep()
    {
        foreach (Transform piece in backgroundScript.Layers)
            for (int i = 0; i < piece.childCount; i++)
            {
                GameObject obj = piece.GetChild(i).gameObject;
                obj.SetActive(true);
            }
    }

    /// <summary>
    /// Выдаст случайное число: или 1, или -1, или 0
    /// </summary>
    int GetPlusMinusOneOrZero()
    {
        switch (Random.Range(0, 3))
        {
            case 0: return 1;
            case 1: return -1;
            case 2: return 0;
        }
        return 0;
    }

    // Метод создания обьекта на игровом поле по заданному вектору, с привязкой к родителю
    public void Spawn(GameObject obj, float posX, float posY, Transform father)
    {
        Instantiate(obj, new Vector3(posX, posY), Quaternion.identity, father);
    }


    // Перегрузка на случай, если надо не привязивать обьект к родителю
    public void Spawn(GameObject obj, float posX, float posY)
    {
        Instantiate(obj, new Vector3(posX, posY), Quaternion.identity);
    }
}
