using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
	#region ATTRIBUTES

	[Header("> Окна")]
	[Header("Главное меню")]
	[SerializeField]
	private GameObject m_MainMenu;
	public GameObject MainMenu { get { return m_MainMenu; } }

	[Header("Игровое")]
	[SerializeField]
	private Canvas m_GameUI;
	private static Canvas gameUI;

	[Header("Уведомление об активации бонуса")]
	[SerializeField]
	private GameObject m_BonusActivatedWindow;

	[Header("Окно предложения х2 монет за рекламу")]
	[SerializeField]
	private GameObject m_AdvForMoneyOffer;
	public GameObject AdvForMoneyOffer { get { return m_AdvForMoneyOffer; } }

	[Header("Текст ожидания")]
	[SerializeField]
	private GameObject _waitForText;

	public delegate void ShowWaitFor();
	public static ShowWaitFor showWaitFor;

	public delegate void HideWaitFor();
	public static HideWaitFor hideWaitFor;

	[Header("Смена управления")]
	[SerializeField]
	private Button m_SelectTouch;

	[SerializeField]
	private Button m_SelecTouchhand;

	[SerializeField]
	private Button m_SelectTilt;

	[Header("> В игре")]
	[Header("Область для предупреждения")]
	[SerializeField]
	private GameObject m_WarningUIField;
	private static GameObject warningUIField;
	public static GameObject WarningUIField { get { return warningUIField; } }

	[Header("Результат в процессе игры")]
	[SerializeField]
	private Text m_CurScoreInGame;

	public static string TXT_NULL_SCORE = "0";

	[Header("Лучший результат в процессе игры")]
	[SerializeField]
	private Text m_BestScoreInGame;
	public Text BestScoreInGame { get { return m_BestScoreInGame; } }

	[Header("Валюта")]
	[SerializeField]
	private Text m_MoneyInGame;
	public Text MoneyInGame { get { return m_MoneyInGame; } }

	[Header("Общий обьект с текстом и иконкой валюты")]
	[SerializeField]
	private GameObject m_MoneyInGamePanel;
	public GameObject MoneyInGamePanel { get { return m_MoneyInGamePanel; } }

	[Header("> Текстовки в окне после проигрыша")]
	[Header("Результат игровой сессии")]
	[SerializeField]
	private Text m_CurScoreInGameOverScreen;

	[Header("Лучший результат")]
	[SerializeField]
	private Text m_BestScoreInGameOverScreen;

	[Header("> Текстовки в магазине")]
	[Header("Валюта")]
	[SerializeField]
	private Text m_MoneyInShop;

	[Header("> Настройки смены языка")]
	[SerializeField]
	private Button m_btnRus;
	[SerializeField]
	private Button m_btnEng;

	private GameObject m_CurrentAnimUIObj;

	public delegate void UpdateScoreByBestUI();
	public static UpdateScoreByBestUI UpdateScoreUIByBest;
	[Header("> Другое")]
	[Header("Время анимации элемента интерфейса")]
	[SerializeField]
	private float m_AnimTimeOut = 0.75f;

	public delegate void UpdateMoneyUI();
	public static UpdateMoneyUI IsMoneyUINeedToUpdate;

	/// <summary>
	/// Получает канвас игрового UI.
	/// </summary>
	/// <value>Канвас игрового UI.</value>
	public static Canvas GameUI { get { return gameUI; } }
	#endregion
	private void Start()
	{
		if(m_WarningUIField)
		{
			warningUIField = m_WarningUIField;
		}

		if(m_GameUI) {
			gameUI = m_GameUI;
		}

		SetLangButtonIntaractable ();
		IsMoneyUINeedToUpdate += UpdateAllMoneyUI;
		UpdateScoreUIByBest += UpdateBestUI;

		showWaitFor += ShowWaitForText;
		hideWaitFor += HideWaitForText;
	}

	private void OnDestroy()
	{
		IsMoneyUINeedToUpdate -= UpdateAllMoneyUI;
		UpdateScoreUIByBest -= UpdateBestUI;

		showWaitFor -= ShowWaitForText;
		hideWaitFor -= HideWaitForText;
	}

	private void ShowWaitForText() {
		ShowUI (_waitForText);
	}

	private void HideWaitForText() {
		HideUI (_waitForText);
	}

	private void UpdateBestUI() {
		SetTextCurScoreInGame(ScoreController.Best + string.Empty);
	}

	private void UpdateAllMoneyUI() {
		SetTextMoneyInGame(MoneyController.GetCurrent().ToString());
		SetTextMoneyInShop(MoneyController.GetCurrent().ToString());
	}

	public void SetLangButtonIntaractable() {
		if (UI_LangChanger.GetLangCode() == UI_LangChanger.locCodeEng) {
			if (m_btnRus) {
				m_btnRus.interactable = true;
			}
			if (m_btnEng) {
				m_btnEng.interactable = false;
			}
		} else {
			if (m_btnRus) {
				m_btnRus.interactable = false;
			}
			if (m_btnEng) {
				m_btnEng.interactable = true;
			}
		}
	}

	#region SET_TEXT
	//The method sets the money value to be displayed by the corresponding object in the game.
	public void SetTextMoneyInGame(string val) {
		if (m_MoneyInGame) {
			m_MoneyInGame.text = val;
		}
	}

	//The method sets the money value to be displayed by the corresponding object in the shop.
	public void SetTextMoneyInShop(string val) {
		if (m_MoneyInShop) {
			m_MoneyInShop.text = val;
		}
	}

	//The method sets the count of successfully overcome obstacles value to  be displayed by the corresponding object in the game.
	public void SetTextCurScoreInGame(string val) {
		if (m_CurScoreInGame) {
			m_CurScoreInGame.text = val;
		}
	}

	//The method sets the record value to be displayed by the corresponding object in the game.
	public void SetTextBestScoreInGame(string val) {
		if (m_BestScoreInGame) {
			m_BestScoreInGame.text = val;
		}
	}
	#endregion

	#region SET_TEXT
	public void SetTextCurScoreInGameOverScreen(string val) {
		if (m_CurScoreInGameOverScreen) {
			m_CurScoreInGameOverScreen.text = val;
		}
	}

	public void SetTextBestScoreInGameOverScreen(string val) {
		if (m_BestScoreInGameOverScreen) {
			m_BestScoreInGameOverScreen.text = val;
		}
	}
	#endregion

	#region CHANGE_BUTTON_STATE
	public void DisableButton(Button btn) {
		btn.interactable = false;
	}

	public void EnableButton(Button btn) {
		btn.interactable = true;
	}
	#endregion

	#region UI_BONUS
	public void ShowSuccesBonusActivateWindow() {
		if (m_BonusActivatedWindow) {
			ShowUIWithAnim (m_BonusActivatedWindow);
		}
		Invoke ("InvokeToHide_BonusActivatedWindow", 2);
	}

	private void InvokeToHide_BonusActivatedWindow() {
		if (m_BonusActivatedWindow) {
			hideUIUIWithTimeOut (m_BonusActivatedWindow);
		}
	}
	#endregion

	#region CONTROL_CHANGER_RULES
	public void SetStateForSelectTouch(bool interactable) {
		m_SelecTouchhand.interactable = m_SelectTouch.interactable = interactable;
	}

	public void SetStateForSelectTilt(bool interactable) {
		m_SelectTilt.interactable = interactable;
	}
	#endregion

	#region SHOW_HIDE
	/// <summary>
	/// Функция отображения UI в случае, если нет анимации.
	/// </summary>
	/// <param name="obj">Объект UI</param>
	public void ShowUI(GameObject obj)
	{
		obj.SetActive(true);
	}

	/// <summary>
	/// Функция скрытия UI в случае, если нет анимации.
	/// </summary>
	/// <param name="obj">Объект UI</param>
	public void HideUI(GameObject obj)
	{
		obj.SetActive(false);
	}

	/// <summary>
	/// Функция отображения UI объекта с анимацией.
	/// </summary>
	/// <param name="obj">Объект UI</param>
	public void ShowUIWithAnim(GameObject _obj)
	{
		_obj.SetActive(true);
		Animator _animator = _obj.GetComponentInChildren<Animator>();
		if (_animator != null)
		{
			_animator.SetBool("isHidden", false);
		}
	}

	/// <summary>
	/// Функция скрытия UI объекта с анимацией.
	/// </summary>
	/// <param name="obj">Объект UI</param>
	public void HideUIWithAnim(GameObject _obj)
	{
		_obj.SetActive(false);
	}

	/// <summary>
	/// Функция отображения UI объекта с задержкой.
	/// </summary>
	/// <param name="obj">Объект UI</param>
	public void ShowUIWithTimeOut(GameObject _obj)
	{
		m_CurrentAnimUIObj = _obj;
		Invoke("showInvoke", m_AnimTimeOut);
	}

	private void showInvoke()
	{
		m_CurrentAnimUIObj.SetActive(true);
		Animator _animator = m_CurrentAnimUIObj.GetComponentInChildren<Animator>();
		if (_animator != null)
		{
			_animator.SetBool("isHidden", false);
		}
	}

	/// <summary>
	/// Функция скрытия UI объекта с задержкой.
	/// </summary>
	/// <param name="obj">Объект UI</param>
	public void hideUIUIWithTimeOut(GameObject _obj)
	{
		m_CurrentAnimUIObj = _obj;
		Invoke("hideInvoke", m_AnimTimeOut);
		Animator _animator = m_CurrentAnimUIObj.GetComponentInChildren<Animator>();
		if (_animator != null)
		{
			_animator.SetBool("isHidden", true);
		}
	}

	private void hideInvoke()
	{
		m_CurrentAnimUIObj.SetActive(false);
	}
	#endregion
}
