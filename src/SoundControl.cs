using UnityEngine;
using UnityEngine.UI;

public class SoundControl : MonoBehaviour
{
	[Header("> Постоянные источники")]
	[Header("Источник фоновой музыки")]
	[SerializeField]
	private AudioSource m_BackgroundSource;
	private static AudioSource BackgroundSource;

	/// <summary>
	/// Установить фоновую музыку.
	/// </summary>
	public static void SetBackgroundClip(AudioClip clip)
	{
		if(BackgroundSource && BackgroundSource.clip != clip)
		{
			BackgroundSource.clip = clip;
			BackgroundSource.Play();
		}
	}

	[Header("> Постоянные источники")]
	[Header("Источник персонажа")]
	[SerializeField]
	private AudioSource m_PlayerSource;

	/// <summary>
	/// Звук начала жизни для игрока.
	/// </summary>
	public static AudioClip PlayerStart { get; set; }

	/// <summary>
	/// Звук смерти для игрока.
	/// </summary>
	public static AudioClip PlayerDie { get; set; }


	/// <summary>
	/// Если true, значит игрок не отключал звуковые эффекты, если false, значит отключал.
	/// </summary>
	public static bool IsSFXOn
	{
		get { return PlayerPrefs.GetInt(SFX_CONST, 1) == 1; }
	}

	/// <summary>
	/// Если true, значит игрок не отключал фоновый звук, если false, значит отключал.
	/// </summary>
	public static bool IsSoundOn
	{
		get { return PlayerPrefs.GetInt(SOUND_CONST, 1) == 1; }
	}

	[Header("> UI")]
	public GameObject m_SoundBtn;
	public GameObject m_SFXBtn;
	public Sprite m_Mute;
	public Sprite m_UnMute;

	/// <summary>
	/// Константа для хранения настроек звука.
	/// </summary>
	private const string SOUND_CONST = "isSoundON"; //Если true, значит игрок не отключал фоновый звук, если false, значит отключал.

	/// <summary>
	/// Константа для хранения настроек иных звуковых эффектов.
	/// </summary>
	private const string SFX_CONST = "isSFXON"; //Если true, значит игрок не отключал разные SFX, если false, значит отключал.

	private void Start()
	{
		if (IsSoundOn)	{	//Если звук был включен игроком, то оставляем его включенным и отображаем соответствующую кнопку
			if (m_SoundBtn) {
				m_SoundBtn.GetComponent<Image>().sprite = m_UnMute;
			}
			if (m_BackgroundSource) {
				m_BackgroundSource.gameObject.SetActive (true);
			}
		}
		else	{	//Иначе выключаем его и меняем кнопку
			if (m_SoundBtn) {
				m_SoundBtn.GetComponent<Image>().sprite = m_Mute;
			}
			if (m_BackgroundSource) {
				m_BackgroundSource.gameObject.SetActive (false);
			}
		}

		if(m_SFXBtn) {
			m_SFXBtn.GetComponent<Image>().sprite = IsSFXOn ? m_UnMute : m_Mute;
		}

		if(m_BackgroundSource)
		{
			BackgroundSource = m_BackgroundSource;
		}
	}

	/// <summary>
	/// Скрипт-обработчик останавливает фоновый звук.
	/// </summary>
	public void PauseBackgroundSound()
	{
		if (IsSoundOn) {
			if (m_BackgroundSource) {
				m_BackgroundSource.Pause ();
			}
		}
	}

	/// <summary>
	/// Скрипт-обработчик возвращает фоновый звук.
	/// </summary>
	public void PlayBackgroundSound()
	{
		if (IsSoundOn) {
			if (m_BackgroundSource) {
				m_BackgroundSource.Play ();
			}
		}
	}

	/// <summary>
	/// Проигрывает заданный по вызову метода звук через аудиоисточник игрока.
	/// Звук учитывает возможность его выключения.
	/// </summary>
	/// <param name="clip">Звукоэффект.</param>
	public void TryPlaySoundAtPlayer(AudioClip clip)
	{
		try
		{
			if (IsSFXOn)
			{
				m_PlayerSource.PlayOneShot (clip);
				return;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.StackTrace);
		}
	}

	/// <summary>
	/// Проигрывает привязанный к объекту звук монолитно.
	/// Звук учитывает возможность его выключения.
	/// </summary>
	/// <param name="obj">Объект с источником звука.</param>
	public static void TryPlaySoundStatic(GameObject obj)
	{
		try
		{
			if (IsSFXOn)
			{
				AudioSource tempSource = obj.GetComponent<AudioSource>();
				tempSource.PlayOneShot (tempSource.clip);
				return;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.StackTrace);
		}
	}

	/// <summary>
	/// Проигрывает привязанный к объекту звук монолитно.
	/// Звук учитывает возможность его выключения.
	/// </summary>
	/// <param name="source">Источник звука объекта.</param>
	public void TryPlaySound(AudioSource source)
	{
		try
		{
			if (IsSFXOn)
			{
				source.PlayOneShot (source.clip);
				return;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.StackTrace);
		}
	}

	/// <summary>
	/// Проигрывает привязанный к объекту звук монолитно.
	/// Звук учитывает возможность его выключения.
	/// </summary>
	/// <param name="obj">Объект с источником звука.</param>
	public void TryPlaySound(GameObject obj)
	{
		try
		{
			if (IsSFXOn)
			{
				AudioSource tempSource = obj.GetComponent<AudioSource>();
				tempSource.PlayOneShot (tempSource.clip);
				return;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.StackTrace);
		}
	}

	/// <summary>
	/// Проигрывает переданный объекту звук.
	/// Звук учитывает возможность его выключения.
	/// </summary>
	/// <param name="obj">Объект с источником звука.</param>
	/// /// <param name="audio">Звук, проигрываемый объектом.</param>
	public void TryPlaySound(GameObject obj, AudioClip audio)
	{
		try
		{
			if (IsSFXOn)
			{
				obj.GetComponent<AudioSource> ().PlayOneShot (audio);
				return;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.StackTrace);
		}
	}

	/// <summary>
	/// Скрипт-обработчик обработки нажатия на кнопку звук.
	/// Изменение фонового звука.
	/// </summary>
	public void btnSoundClick()
	{
		if (IsSoundOn) { //Выключает фоновую музыку и изменяет кнопку на соответстующую
			if (m_SoundBtn) {
				m_SoundBtn.GetComponent<Image>().sprite = m_Mute;
			}
			if (m_BackgroundSource) {
				m_BackgroundSource.gameObject.SetActive (false);
			}
			PlayerPrefs.SetInt (SOUND_CONST, 0);
		}
		else { //Включает фоновую музыку и изменяет кнопку на соответстующую
			if (m_SoundBtn) {
				m_SoundBtn.GetComponent<Image>().sprite = m_UnMute;
			}
			if (m_BackgroundSource) {
				m_BackgroundSource.gameObject.SetActive (true);
			}
			PlayerPrefs.SetInt (SOUND_CONST, 1);
		}
	}

	/// <summary>
	/// Скрипт-обработчик обработки нажатия на кнопку звук.
	/// Изменение разных иных звуковых эффектов.
	/// </summary>
	public void btnSFXClick()
	{
		if(m_SFXBtn) {
			m_SFXBtn.GetComponent<Image>().sprite = IsSFXOn ? m_Mute : m_UnMute;
		}
		PlayerPrefs.SetInt(SFX_CONST, IsSFXOn ? 0 : 1);
	}
}
