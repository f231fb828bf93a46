/*
 * Checks the static score and money stores against PlayerPrefs, each on the fresh prefs file a new
 * Play provides.
 */
using UnityEngine;
using Xunit;

public class ScoreAndMoneyTests
{
    [Fact]
    public void ScoreIsThreePartsAndBestSumsThreeStoredKeys()
    {
        new Play();
        ScoreController.Init();
        ScoreController.Add();
        ScoreController.Add();
        ScoreController.Add(5);
        // Two plain adds and one of 5 give 7.
        Assert.Equal(7, ScoreController.Current);
        Assert.True(ScoreController.isNewBestScore());
        ScoreController.SetBest();
        Assert.Equal(7, PlayerPrefs.GetInt("AMR"));
        PlayerPrefs.SetInt("TEMP", 2);
        // Best sums stored keys: the 7 saved plus the 2 written here gives 9, so 7 is no longer a
        // new best.
        Assert.Equal(9, ScoreController.Best);
        Assert.False(ScoreController.isNewBestScore());
        ScoreController.Reset(true);
        Assert.Equal(0, ScoreController.Current);
    }

    [Fact]
    public void MoneyRemoveSpreadsOverThePartsAndIsRefusedWhenShort()
    {
        new Play();
        MoneyController.Init();
        MoneyController.Add(10);
        MoneyController.Add(5);
        // 15 minus 12 leaves 3, spread over three stored keys; removing 4 is then refused, and
        // Init reloads the 3.
        MoneyController.Remove(12);
        Assert.Equal(3, MoneyController.GetCurrent());
        Assert.Equal(3, PlayerPrefs.GetInt("WAHTANG") + PlayerPrefs.GetInt("WOLF") + PlayerPrefs.GetInt("WALLERA"));
        Assert.False(MoneyController.IsEnoughMoney(4));
        MoneyController.Remove(4);
        Assert.Equal(3, MoneyController.GetCurrent());
        MoneyController.Init();
        Assert.Equal(3, MoneyController.GetCurrent());
    }
}
