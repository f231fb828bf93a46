/*
 * Loads localised strings from an XML TextAsset in Resources at Localisation/<language
 * code>/ui_text. The instance method sets each Text in UI_ObjectText from the attribute named by
 * the XML_DataName entry at the same index, read from elements named "text". The static overload
 * returns one attribute's value for callers such as the shop.
 */
using System.Xml;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UI_TextLoader : MonoBehaviour {
	#region ATTRIBUTES
	/// <summary>
	/// XML => Humanify
	/// </summary>
	[SerializeField]
	private string[] XML_DataName;
	/// <summary>
	/// Кто нужно переименовать
	/// </summary>
	[SerializeField]
	private Text[] UI_ObjectText;
	#endregion

	private const string mainFolderName = "Localisation";
	private const string fileName = "ui_text";

	private string curLocalCode = UI_LangChanger.locCodeEng;

	private const string xmlFieldName = "text";

	private void Start()
	{
		LoadLocalisation ();
	}

	/// <summary>
	/// Загрузить локализацию из XML файла
	/// </summary>
	public void LoadLocalisation() {
		curLocalCode = UI_LangChanger.GetLangCode();
		XmlTextReader reader = null;

		try {
			TextAsset XmlResource = (TextAsset)Resources.Load(mainFolderName + "/" + curLocalCode + "/" + fileName);
			reader = new XmlTextReader(new StringReader(XmlResource.text));
			reader.XmlResolver = null;

			while (reader.Read())
			{
				if (reader.Name == xmlFieldName)
				{
					// The arrays are paired by index, so unequal lengths stop loading without
					// changing any text.
					if(UI_ObjectText.Length != XML_DataName.Length)
					{
						Debug.LogError("Error! Can't load from XML to Text, array not correct set-up.");
						return;
					}

					for (int i = 0; i < UI_ObjectText.Length; i++)
					{
						if (UI_ObjectText[i] && XML_DataName[i].Length > 0)
						{
							// Each "text" element repeats these assignments, so a later element's
							// attributes overwrite earlier ones; GetAttribute gives null when an
							// attribute is missing.
							UI_ObjectText[i].text = reader.GetAttribute(XML_DataName[i]);
						}
					}
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
		finally
		{
			if (reader != null)
				reader.Close();
		}
	}

	/// <summary>
	/// Загрузить локализацию из XML файла
	/// </summary>
	public static string LoadLocalisation(string xmlCode) {
		XmlTextReader reader = null;
		
		try {
			TextAsset XmlResource = (TextAsset)Resources.Load(mainFolderName + "/" + UI_LangChanger.GetLangCode() + "/" + fileName);
			reader = new XmlTextReader(new StringReader(XmlResource.text));
			reader.XmlResolver = null;
			
			while (reader.Read())
			{
				if (reader.Name == xmlFieldName)
				{
					// Returns from the first "text" element only; the finally block still closes
					// the reader.
					return reader.GetAttribute(xmlCode);
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
		finally
		{
			if (reader != null)
				reader.Close();
		}

		// Reached when the resource fails to load or has no "text" element, so callers receive the
		// literal string "null", not a null reference.
		return "null";
	}
}
