using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Представляетт элемент снипета в магазине
/// </summary>
public class ShopItem : MonoBehaviour {
    public Image Icon;							// Иконка элемента
    public Button ButtonBuy;					// Кнопка покупки элемента
    public int Price;							// Цена элемента
    public int SkinID;                          // ID скина, по его имени можно найти ID, по его ID всегда можно найти имя скина
    public m_ButtonState ButtonState;			// Состояние элемента, которое должны принимать только константы из enum


    public bool isNeedEffect;
    public bool isNeedTrail;
    public bool isAllowedFlip = true;

    /// <summary>
    /// Определяет состояние элемента магазина, которое должны принимать только константы
    /// </summary>
    public enum m_ButtonState { MAKE_BUY, CAN_SELECT, SELECTED }

    /// <summary>
    /// Передаем сигнал на обработку клика по этому элементу
    /// </summary>
    public void Click()
    {
        // Does nothing when no handler is set; the handler receives this item with its Price,
        // SkinID and ButtonState.
        if(ShopManager.BuyOrSelectSkin_Click != null) ShopManager.BuyOrSelectSkin_Click(this);
    }
}
