using UnityEngine;

/// <summary>
/// Управляет информацией об очках, отображает лучший результат, текущий, проверяет, является ли текущий лучшим
/// </summary>
public static class ScoreController
{
    /// <summary>
    /// The score is held as three parts filled in turn. The current score is their sum.
    /// </summary>
    private static int cur_s_2 = 0;
    private static int cur_s_3 = 0;

    private static int cur_s_1 = 0;

    private const string NAME_BS_1 = "AMR";
    private const string NAME_BS_2 = "TEMP";
    private const string NAME_BS_3 = "PARAMS";

    private static int curBS;

    private const int minBS = 0;
    private const int maxBS = 3;

    private static bool isActiveScoreMultyplier;

    /// <summary>
    /// Обнуляет текущие очки. Должен вызываться перед каждой игрой, например
    /// </summary>
    public static void Init()
    {
        cur_s_3 = cur_s_2 = cur_s_1 = 0;
        curBS = 0;
    }

    /// <summary>
    /// Изменяет состояние score multyplyer. Это просто множитель очков
    /// </summary>
    public static bool ActiveScoreMultiplyer
    {
        // The assigned value is ignored; any assignment turns the multiplier on. The setter below
        // likewise always turns it off.
        set { isActiveScoreMultyplier = true; }
    }

    /// <summary>
    /// Изменяет состояние score multyplyer. Это просто множитель очков
    /// </summary>
    public static bool DeactiveScoreMultiplyer
    {
        set { isActiveScoreMultyplier = false; }
    }

    /// <summary>
    /// Добавляет единицу к current
    /// </summary>
    public static void Add()
    {
        AddSS(isActiveScoreMultyplier ? 2 : 1);
    }

    /// <summary>
    /// Добавляет val к current
    /// </summary>
    /// <param name="val"></param>
    public static void Add(int val)
    {
        AddSS(val);
    }

    /// <summary>
    /// Добавляет val к одному из трёх слагаемых по очереди
    /// </summary>
    /// <param name="val"></param>
    private static void AddSS(int val)
    {
        // curBS cycles 1, 2, 0, so after Init the first point goes to cur_s_2. Example: three
        // Add() calls without the multiplier leave each part at 1 and the total at 3.
        if (curBS + 1 < maxBS)
            curBS++;
        else
            curBS = 0;
        switch (curBS)
        {
            case 0:
                cur_s_1 += val;
                break;
            case 1:
                cur_s_2 += val;
                break;
            case 2:
                cur_s_3 += val;
                break;
        }
    }

    /// <summary>
    /// Устанавливает среднее между 1, 2, 3 в 0;
    /// </summary>
    private static void ResetSS()
    {
        cur_s_3 = cur_s_2 = cur_s_1 = 0;
    }

    /// <summary>
    /// Возвращает суммарные имеющиеся очки
    /// </summary>
    /// <returns> cur_s_1 + cur_s_2 + cur_s_3</returns>
    private static int GetSS()
    {
        return cur_s_1 + cur_s_2 + cur_s_3;
    }

    /// <summary>
    /// Сбрасывает очки
    /// </summary>
    public static void Reset(bool isNeedShownBestInScore)
    {
        // Clears the parts but not curBS, so the rotation continues from where it was.
        ResetSS();
    }

    /// <summary>
    /// Проверяет, является ли текущий результат лучшим
    /// </summary>
    /// <returns>Да или Нет</returns>
    public static bool isNewBestScore()
    {
        int bestScoreOriginal = 0;

        bestScoreOriginal += PlayerPrefs.GetInt(NAME_BS_1, 0);
        bestScoreOriginal += PlayerPrefs.GetInt(NAME_BS_2, 0);
        bestScoreOriginal += PlayerPrefs.GetInt(NAME_BS_3, 0);


        if (bestScoreOriginal < GetSS())
            return true;

        return false;
    }

    /// <summary>
    /// Устанавливает лучший результат, сравнивая текущий
    /// </summary>
    public static void SetBest()
    {
        // Writes the whole current total under NAME_BS_1, and only when it is above Best.
        if ( Best < GetSS())
            PlayerPrefs.SetInt(NAME_BS_1, GetSS());
    }

    /// <summary>
    /// Лучший результат
    /// </summary>
    public static int Best
    {
        get {
            // Best is the sum of three stored keys, each defaulting to 0.
            int bestScoreOriginal = 0;

            bestScoreOriginal += PlayerPrefs.GetInt(NAME_BS_1, 0);
            bestScoreOriginal += PlayerPrefs.GetInt(NAME_BS_2, 0);
            bestScoreOriginal += PlayerPrefs.GetInt(NAME_BS_3, 0);

            return bestScoreOriginal;
        }
    }

    /// <summary>
    /// Возвращает текущие очки
    /// </summary>
    public static int Current
    {
        get {
            return GetSS();
        }
    }

}
