/*
 * Thin view for the timed reward button, driven by TimeRewardManager: it toggles the gift image
 * and the countdown text, sets the label and enables the button. Each toggle checks its serialized
 * reference first and, if that reference is unset, only logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Набор методов для работы с кнопкой награды игроку
/// </summary>
public class TimeRewardButton : MonoBehaviour
{
    [SerializeField]
    private Image giftImage=null;
    [SerializeField]
    private Text uiText = null;
    [SerializeField]
    private Button timeRewardButton = null;

    public void SetText(string s)
    {
        uiText.text = s;
    }

    public void SetGiftState(bool state)
    {
        if (giftImage)
        {
            giftImage.gameObject.SetActive(state);
        }
        else
        {
            Debug.LogWarning("[TimeRewardButton] Gift object not set.");
        }
    }

    public void SetTextState(bool state)
    {
        if (uiText)
        {
            uiText.gameObject.SetActive(state);
        }
        else
        {
            Debug.LogWarning("[TimeRewardButton] Text object not set.");
        }
    }

    public void SetButtonEnabled(bool enable)
    {
        if (timeRewardButton)
        {
            timeRewardButton.enabled = enable;
        }
        else
        {
            Debug.LogWarning("[TimeRewardButton] Button object not set.");
        }
    }

    /// <summary>
    /// False both when no button is assigned and when it is disabled.
    /// </summary>
    public bool GetButtonState { get { return timeRewardButton ? timeRewardButton.enabled : false; } }


}
