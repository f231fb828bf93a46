/*
 * Saves the chosen language code in PlayerPrefs and reads it back, defaulting to "en_us". On first
 * launch, meaning "isFirstGameStart" is missing or 1, Start opens a native dialog. Its answer
 * saves Russian for YES and English otherwise, clears the flag, reloads texts through the linked
 * UI_TextLoader, and updates the language buttons of a UIController on the same object.
 */
using UnityEngine;

public class UI_LangChanger : MonoBehaviour {
	public const string locCodeRus = "ru_ru";
	public const string locCodeEng = "en_us";
	public const string LOC_CODE_PREFS = "CurrentLocalisationCode";

	public void ChangeLangCodeToRus() {
		PlayerPrefs.SetString(LOC_CODE_PREFS, locCodeRus);
	}

	public void ChangeLangCodeToEng() {
		PlayerPrefs.SetString(LOC_CODE_PREFS, locCodeEng);
	}

	public static string GetLangCode() {
		return PlayerPrefs.GetString(LOC_CODE_PREFS, locCodeEng);
	}

	/// <summary>
	/// Перезагрузка текстов после смены языка
	/// </summary>
	[SerializeField]
	private UI_TextLoader uiTextLoader;

	private void Start() {
		int isFirstRunned = PlayerPrefs.GetInt("isFirstGameStart", 1);

		if (isFirstRunned == 1) {
			MobileNativeDialog d = new MobileNativeDialog("Language - Язык", "Select Language - Выберите язык", "Русский", "English");
			d.OnComplete += OnLangAskPopUpClose;
		}
	}

	private void OnLangAskPopUpClose(MNDialogResult result) {

		switch (result) {
			// Any result other than YES falls through to English.
			case MNDialogResult.NO:
			default:
				ChangeLangCodeToEng ();
				PlayerPrefs.SetInt ("isFirstGameStart", 0);
				if (uiTextLoader) {
					uiTextLoader.LoadLocalisation ();
				}
				UIController tempController = GetComponent<UIController>();
				if (tempController) {
					tempController.SetLangButtonIntaractable ();
				}
				break;
			case MNDialogResult.YES:
				ChangeLangCodeToRus ();
				PlayerPrefs.SetInt ("isFirstGameStart", 0);
				if (uiTextLoader) {
					uiTextLoader.LoadLocalisation ();
				}
				UIController tempController2 = GetComponent<UIController>();
				if (tempController2) {
					tempController2.SetLangButtonIntaractable ();
				}
				break;
		}
	}

}
