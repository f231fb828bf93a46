/*
 * Runs a skin shop. On Start it indexes each ShopItem under a canvas by SkinID, grants skin 0 if
 * it was never bought, refreshes every button, and can top money up to 99999. Purchase status
 * lives in PlayerPrefs as an int under "DATA_BSS_" plus the skin ID, where 1 means bought. Clicks
 * reach BuyOrSelectSkin through the static BuyOrSelectSkin_Click delegate: selecting marks the
 * item SELECTED, while buying opens a native yes/no dialog whose YES answer passes the remembered
 * LastSelectedID to ProcessBuy. RefreshSkinItems rebuilds every button's state and label from
 * saved purchases and the selected skin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
	[SerializeField]
	private bool isNeedInfinityMoney;
	const int _infinityMoneyValue = 99999;

	[SerializeField]
	private GameObject CanvasWithSkinPanels;
	/// <summary>
	/// Keyed by SkinID; Dictionary.Add in Start throws if two ShopItems share an ID.
	/// </summary>
	private Dictionary<int, ShopItem> m_SkinItem = new Dictionary<int, ShopItem>();
	private const string DATA_BSS = "DATA_BSS_"; //DATA_BuySkinStatus_

	public delegate void BuyOrSelect(ShopItem item);

	public static BuyOrSelect BuyOrSelectSkin_Click;

	public delegate ShopItem GetSkinItemDelegate(int id);

	public static GetSkinItemDelegate GetSkinItem;

	/// <summary>
	/// Skin ID waiting for the purchase dialog's answer; reset to -1 after a confirmed buy.
	/// </summary>
	private int LastSelectedID;

	private ShopItem _GetSkinItem(int id)
	{
		if(m_SkinItem.ContainsKey(id))
			return m_SkinItem[id];

		return null;
	}

	private void Start()
	{
		if (CanvasWithSkinPanels)	{
			foreach (ShopItem item in CanvasWithSkinPanels.GetComponentsInChildren<ShopItem>())	{
				m_SkinItem.Add(item.SkinID, item);
			}
		}

		// First run: skin 0 is set to CAN_SELECT so BuyOrSelectSkin takes the select branch, then
		// it is saved as bought. A missing skin 0 throws KeyNotFoundException here.
		if (!IsSkinByed(0))	{
			m_SkinItem[0].ButtonState = ShopItem.m_ButtonState.CAN_SELECT;
			BuyOrSelectSkin(m_SkinItem[0]);
			BuySkin(0);
		}

		RefreshSkinItems();

		// These static delegates are removed again in OnDestroy, so they stop calling into a
		// destroyed shop.
		BuyOrSelectSkin_Click += BuyOrSelectSkin;

		if (isNeedInfinityMoney && MoneyController.GetCurrent() < _infinityMoneyValue)
		{
			// Adds only the difference. For example, with 1200 coins it adds 98799, which brings
			// the total to exactly 99999.
			MoneyController.Add(_infinityMoneyValue - MoneyController.GetCurrent());
		}

		GetSkinItem += _GetSkinItem;
	}

	private void OnDestroy()
	{
		BuyOrSelectSkin_Click -= BuyOrSelectSkin;
		GetSkinItem -= _GetSkinItem;
	}

	public void BuyOrSelectSkin(ShopItem item)
	{
		// Tests the stored ShopItem with Unity's object truthiness; an ID that is not in the
		// dictionary throws before this test.
		if(m_SkinItem[item.SkinID])
		{
			switch (m_SkinItem[item.SkinID].ButtonState)
			{
                case ShopItem.m_ButtonState.CAN_SELECT:
				{
					m_SkinItem[item.SkinID].ButtonState = ShopItem.m_ButtonState.SELECTED;
					m_SkinItem[item.SkinID].ButtonBuy.interactable = false;

					PlayerSkinManager.SetSelectedSkin(item);
					PlayerController.isAllowedFlip = m_SkinItem[item.SkinID].isAllowedFlip;

					RefreshSkinItems(); 

					break;
				}
				case ShopItem.m_ButtonState.MAKE_BUY:
				{
					// This only checks that the player can afford the skin; the money is taken in
					// ProcessBuy after the player confirms.
					if(MoneyController.IsEnoughMoney(m_SkinItem[item.SkinID].Price))
					{
						LastSelectedID = item.SkinID;

						MobileNativeDialog askForBuy = new MobileNativeDialog(
							UI_TextLoader.LoadLocalisation("shop_text_buy_skin_head"),
							string.Format(UI_TextLoader.LoadLocalisation("shop_text_buy_skin"), m_SkinItem[item.SkinID].Price),
							UI_TextLoader.LoadLocalisation("ui_yes"),
							UI_TextLoader.LoadLocalisation("ui_no")
						);
						// The answer arrives later through OnMsgAskForBuySkin, which relies on
						// LastSelectedID set above.
						askForBuy.OnComplete += OnMsgAskForBuySkin;
					}
					else
					{
						MobileNativeMessage msgNoMoney = new MobileNativeMessage(
							UI_TextLoader.LoadLocalisation("shop_text_buy_skin_head"),
							UI_TextLoader.LoadLocalisation("shop_text_buy_no_coin")
						);
					}

					break;
				}
				case ShopItem.m_ButtonState.SELECTED:
				{
					//nothig action, already selected skin

					break;
				}
			}
		}
	}

	private void OnMsgAskForBuySkin(MNDialogResult result)
	{
		switch (result)
		{
		case MNDialogResult.YES:
			ProcessBuy(LastSelectedID);
			LastSelectedID = -1;
			break;
		case MNDialogResult.NO:
			break;
		}
	}

	private void ProcessBuy(int skinID)
	{
		// Saves the purchase before deducting the price, then applies the same selection steps as
		// the CAN_SELECT branch.
		BuySkin (skinID);
		MoneyController.Remove (m_SkinItem [skinID].Price);
		m_SkinItem[skinID].ButtonState = ShopItem.m_ButtonState.SELECTED;
		m_SkinItem[skinID].ButtonBuy.interactable = false;
		PlayerSkinManager.SetSelectedSkin(m_SkinItem[skinID]);
		PlayerController.isAllowedFlip = m_SkinItem[skinID].isAllowedFlip;

		RefreshSkinItems();

		// The delegate stays null until a UIController has subscribed in its Start.
		if(UIController.IsMoneyUINeedToUpdate != null)
			UIController.IsMoneyUINeedToUpdate();

		MobileNativeMessage msgSuccesBuy = new MobileNativeMessage(
			UI_TextLoader.LoadLocalisation("shop_text_buy_skin_head"),
			UI_TextLoader.LoadLocalisation("shop_text_buy_thx")
		);
	}

	public void RefreshSkinItems()
	{
		foreach(KeyValuePair<int, ShopItem> item in m_SkinItem)
		{
			// Three outcomes: bought and selected becomes SELECTED with a disabled button, bought
			// but not selected becomes CAN_SELECT, and not bought becomes MAKE_BUY.
			if(IsSkinByed(item.Value.SkinID))
			{
				if (PlayerSkinManager.GetSelectedSkinID == item.Value.SkinID) {
					item.Value.ButtonState = ShopItem.m_ButtonState.SELECTED;
					PlayerController.isAllowedFlip = item.Value.isAllowedFlip;

					PlayerEffectManager.TrailSetActive(item.Value.isNeedTrail);

					Text txtBtn = item.Value.ButtonBuy.GetComponentInChildren<Text>();
					if (txtBtn) {
						txtBtn.text = UI_TextLoader.LoadLocalisation("shop_ui_selected");
					}
					item.Value.ButtonBuy.interactable = false;
				}
				else {
					item.Value.ButtonState = ShopItem.m_ButtonState.CAN_SELECT;

					Text txtBtn = item.Value.ButtonBuy.GetComponentInChildren<Text>();
					if (txtBtn) {
						txtBtn.text = UI_TextLoader.LoadLocalisation("shop_ui_select");
					}
					item.Value.ButtonBuy.interactable = true;
				}
			}
			else	
			{
				item.Value.ButtonState = ShopItem.m_ButtonState.MAKE_BUY;

				Text txtBtn = item.Value.ButtonBuy.GetComponentInChildren<Text>();
				if(txtBtn) {
					// The label is the localised prefix followed directly by the price, e.g. the
					// prefix plus "150".
					txtBtn.text = UI_TextLoader.LoadLocalisation("shop_ui_buy_for") + item.Value.Price;
				}
				item.Value.ButtonBuy.interactable = true;
			}
		}
	}

	private bool IsSkinByed(int skinID)
	{
		// For skin 3 the key is "DATA_BSS_3"; a missing key reads as 0, meaning not bought.
		return PlayerPrefs.GetInt(DATA_BSS + skinID, 0) == 1;
	}

	private void BuySkin(int skinID)
	{
		PlayerPrefs.SetInt(DATA_BSS + skinID, 1);
	}
}
