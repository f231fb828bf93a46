using UnityEngine;

/// <summary>
/// Скрипт, отвечающий за отображения иконки указывающий на какой либо элемент управления
/// </summary>
public class HandSeeItScript : MonoBehaviour {
    const string HAND_SEE_IT_STATE_SHOP = "HAND_SEE_IT_STATE_SHOP";
    
    private void Start()
    {
        // A missing key defaults to 1, so the hint shows until HideHandSeeIt stores 0, which
        // persists across launches.
        gameObject.SetActive(PlayerPrefs.GetInt(HAND_SEE_IT_STATE_SHOP, 1) > 0);
    }

    /// <summary>
    /// Метод делает иконку невидемой и записывает это значение в PlayerPrefs,
    /// что бы показывать иконку только один раз
    /// </summary>
    public void HideHandSeeIt()
    {
        gameObject.SetActive(false);
        PlayerPrefs.SetInt(HAND_SEE_IT_STATE_SHOP, 0);
    }
}
