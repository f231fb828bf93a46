/*
 * Drives the pause, countdown-resume and game-over panels, together with time scale, sound and
 * button states, through the GameController on the same object. isPause records whether time has
 * been stopped, and isUnPauseBtnLocked blocks a second UnPause while the countdown runs. UnPause
 * repeats timeCounter every second until afterPauseTimeout reaches zero; then it restores play and
 * resets the counter from timeSaver. UnPauseNoText and UnPauseAfterResume restore play at once.
 * Escape opens a native exit dialog when paused or not playing, and pauses during play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PauseController : MonoBehaviour {

	private bool isPause = false;

	[Header ("> Канвас элементов паузы")]
	public GameObject m_PauseCanvas;
	[Header ("> Панель элементов паузы")]
	public GameObject m_PausePanel;

	[SerializeField] private int afterPauseTimeout = 2;

	[Header ("> Обычная пауза")]
	public Text pauseText;
	public GameObject m_PauseButton;
	public GameObject m_SeeAdvAndPlayAgain;
	public GameObject m_UnPauseButton;
	public GameObject m_GameOverButton;
	public GameObject m_RestartButton;
	public Sprite m_PlayIcon;
	public Sprite m_PauseIcon;
	Image m_PauseBtnImage;

	/// <summary>
	/// Keeps the configured countdown length so afterPauseTimeout can be restored after counting
	/// down.
	/// </summary>
	private int timeSaver;

	private GameController gController;

	private bool isUnPauseBtnLocked = false;
	private bool isButtonContinueForAdvClicked = false;

	public bool IsPause {
		get {
			return this.isPause;
		}
	}

	public bool IsButtonContinueForAdvClicked {
		get {
			return isButtonContinueForAdvClicked;
		}
		set {
			isButtonContinueForAdvClicked = value;
		}
	}
		
	// Use this for initialization
	void Start () {
		timeSaver = afterPauseTimeout;
		hidePauseButton ();
		if (m_PausePanel) {
			m_PausePanel.SetActive (false);
		}
		if (m_PauseCanvas) {
			m_PauseCanvas.SetActive (false);
		}
		// m_PauseButton must be assigned, since it is used here without a null check.
		m_PauseBtnImage = m_PauseButton.GetComponentInChildren<Image> ();
		gController = GetComponent<GameController> ();
		isUnPauseBtnLocked = false;
	}

	public void DoGameOverWindowsInvoke (float invokeTime) {
		Invoke ("DoGameOverWindow", invokeTime);
	}

	public void DoGameOverWindow () {
		// Nothing happens if already paused. The panel shows first and time stops half a second
		// later in DoSimplePause; this works because Invoke runs on scaled time and timeScale is
		// still 1 at this point.
		if (m_SeeAdvAndPlayAgain && !IsPause) {
			if (m_PauseCanvas) {
				m_PauseCanvas.SetActive (true);
			}
			if (m_PausePanel) {
				m_PausePanel.SetActive (true);
			}
			CheckAndSetStateForSeeAdvAndResumeBtn ();
			Invoke ("DoSimplePause", 0.5f);
		}
	}

	public void CheckAndSetStateForSeeAdvAndResumeBtn () {
		// The ad-continue button appears only when it has not been clicked and a network is
		// reachable. The else path clears the clicked flag. After one ad continue, the next game
		// over shows neither button and re-arms the offer.
		if ((!isButtonContinueForAdvClicked) && (Application.internetReachability != NetworkReachability.NotReachable)) {
			m_SeeAdvAndPlayAgain.SetActive(true);
			m_UnPauseButton.SetActive (false);
		} else {
			m_SeeAdvAndPlayAgain.SetActive (false);
			m_UnPauseButton.SetActive (false);
			isButtonContinueForAdvClicked = false;
		}
	}

	private void DoSimplePause () {
		Time.timeScale = 0f;
		gController.sound.PauseBackgroundSound ();
		isPause = true;
		isUnPauseBtnLocked = false;
	}

	void Update() {
		// Escape is read twice. While paused or not playing it opens the exit dialog; while
		// playing and unpaused it starts a delayed pause.
		if (IsPause || !gController.IsPlay) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				var dialog = new MobileNativeDialog (UI_TextLoader.LoadLocalisation ("ui_exit"), UI_TextLoader.LoadLocalisation ("ui_ask_to_exit"), UI_TextLoader.LoadLocalisation ("ui_yes"), UI_TextLoader.LoadLocalisation ("ui_no"));
				dialog.OnComplete += OnExitPopUpClose;
			}
		}

		if (Input.GetKeyDown (KeyCode.Escape) && gController.IsPlay && !IsPause) {
			DoPause (0.5f);
		}
	}

	private void OnExitPopUpClose (MNDialogResult result) {
		// parsing result
		switch (result) {
		case MNDialogResult.YES:
			Quit ();
			Debug.Log ("Yes button pressed");
			break;
		case MNDialogResult.NO:
		default:
			Debug.Log ("No button pressed");
			break;
		}
	}

	private void Quit () {
		Application.Quit ();
	}

	public void hidePauseButton () {
		if (m_PauseButton) {
			m_PauseButton.SetActive (false);
		}
	}

	public void showPauseButton () {
		if (m_PauseButton) {
			m_PauseButton.SetActive (true);
		}
	}

	public void btnClick () {
		if (IsPause) {
			UnPause ();
		} 
		else {
			DoPause ();
		}
	}

	/// <summary>
	/// When already paused, or when not playing, the UI block is skipped and DoStopTime changes
	/// nothing.
	/// </summary>
	public void DoPause () {
		if (!IsPause && gController.IsPlay) {
			if (m_PauseCanvas) {
				m_PauseCanvas.SetActive (true);
			}
			if (m_PausePanel) {
				m_PausePanel.SetActive (true);
			}
			if (m_UnPauseButton) {
				m_UnPauseButton.SetActive (true);
			}
			m_UnPauseButton.GetComponent<Button> ().enabled = true;
			gController.sound.PauseBackgroundSound ();
			hidePauseButton ();
			m_PauseBtnImage.sprite = m_PlayIcon;
			isUnPauseBtnLocked = false;
		}
		DoStopTime ();
	}

	private void DoStopTime () {
		if (!IsPause && gController.IsPlay) {
			Time.timeScale = 0f;
			isPause = true;
		}
	}

	/// <summary>
	/// Shows the panel and sleeps the field and controls at once, but stops time only after the
	/// delay. UnPauseNoText cancels that pending stop.
	/// </summary>
	public void DoPause (float delay) {
		gController.sound.PauseBackgroundSound ();
		gController.field.MakeFieldSleep ();
		gController.playerControl.LockControl ();
		if (m_PauseCanvas) {
			m_PauseCanvas.SetActive (true);
		}
		if (m_PausePanel) {
			m_PausePanel.SetActive (true);
		}
		if (m_UnPauseButton) {
			m_UnPauseButton.SetActive (true);
		}
		m_UnPauseButton.GetComponent<Button> ().enabled = true;
		hidePauseButton ();
		m_PauseBtnImage.sprite = m_PlayIcon;
		isUnPauseBtnLocked = false;
		Invoke ("DoStopTime", delay);
	}
		
	public void UnPause () {
		if (IsPause && !isUnPauseBtnLocked) {
			HideShowButton (m_UnPauseButton, "isHidden", true);
			HideShowButton (m_SeeAdvAndPlayAgain, "isHidden", true);
			HideShowButton (m_GameOverButton, "isHidden", true);
			HideShowButton (m_RestartButton, "isHidden", true);
			// isUnPauseBtnLocked, set next, keeps repeated clicks from starting a second repeating
			// counter.
			InvokeRepeating ("timeCounter", 0.0f, 1.0f);
			isUnPauseBtnLocked = true;
			if (m_SeeAdvAndPlayAgain.active) {
				m_SeeAdvAndPlayAgain.SetActive (false);
			}
		}
	}

	public void HideShowButton (GameObject btn, string animName, bool val) {
		if (btn) {
			Animator animBtn = btn.GetComponent<Animator> ();
			// UnPause passes true for each button, while the resume paths pass false to restore
			// them.
			if (animBtn && animName.Length > 0)
				animBtn.SetBool (animName, val);
		}
	}

	public void UnPauseNoText () {
		CancelInvoke ("DoStopTime");
		// Cancels a pending delayed stop from DoPause(float), so time is not frozen again right
		// after resuming.
		Time.timeScale = 1f;
		gController.sound.PlayBackgroundSound ();
		isUnPauseBtnLocked = isPause = false;
		m_UnPauseButton.GetComponent<Button> ().enabled = true;
		HideShowButton (m_UnPauseButton, "isHidden", false);
		HideShowButton (m_SeeAdvAndPlayAgain, "isHidden", false);
		HideShowButton (m_GameOverButton, "isHidden", false);
		HideShowButton (m_RestartButton, "isHidden", false);
		if (m_PausePanel) {
			m_PausePanel.SetActive (false);
		}
		if (m_PauseCanvas) {
			m_PauseCanvas.SetActive (false);
		}
		showPauseButton ();
		afterPauseTimeout = timeSaver;
		if (pauseText) {
			pauseText.text = UI_TextLoader.LoadLocalisation("text_pause");
		}
		m_PauseBtnImage.sprite = m_PauseIcon;
	}

	public void UnPauseAfterResume () {
		Time.timeScale = 1f;
		gController.sound.PlayBackgroundSound ();
		isUnPauseBtnLocked = isPause = false;
		m_UnPauseButton.GetComponent<Button> ().enabled = true;
		HideShowButton (m_UnPauseButton, "isHidden", false);
		HideShowButton (m_SeeAdvAndPlayAgain, "isHidden", false);
		HideShowButton (m_GameOverButton, "isHidden", false);
		HideShowButton (m_RestartButton, "isHidden", false);
		if (m_PausePanel) {
			m_PausePanel.SetActive (false);
		}
		if (m_PauseCanvas) {
			m_PauseCanvas.SetActive (false);
		}
		showPauseButton ();
		afterPauseTimeout = timeSaver;
		if (pauseText) {
			pauseText.text = UI_TextLoader.LoadLocalisation("text_pause");
		}
		m_PauseBtnImage.sprite = m_PauseIcon;
		gController.playerControl.DoGod ();
	}


	private void timeCounter () {
		// Example with afterPauseTimeout 2: the calls show 2, then 1, and the third call resumes
		// play, resets the counter and cancels itself. Each counting call also keeps timeScale at
		// 1.
		if (afterPauseTimeout != 0) {
			Time.timeScale = 1f;
			if (pauseText)
				pauseText.text = afterPauseTimeout + string.Empty;
			afterPauseTimeout--;
		} else {
			gController.sound.PlayBackgroundSound ();
			gController.playerControl.DoGod ();
			gController.field.MakeFieldUnsleep ();
			gController.playerControl.UnlockControl ();
			isUnPauseBtnLocked = isPause = false;
			m_UnPauseButton.GetComponent<Button> ().enabled = true;
			HideShowButton (m_UnPauseButton, "isHidden", false);
			HideShowButton (m_SeeAdvAndPlayAgain, "isHidden", false);
			HideShowButton (m_GameOverButton, "isHidden", false);
			HideShowButton (m_RestartButton, "isHidden", false);
			if (m_PausePanel) {
				m_PausePanel.SetActive (false);
			}
			if (m_PauseCanvas) {
				m_PauseCanvas.SetActive (false);
			}
			showPauseButton ();
			afterPauseTimeout = timeSaver;
			if (pauseText) {
				pauseText.text = UI_TextLoader.LoadLocalisation("text_pause");
			}
			m_PauseBtnImage.sprite = m_PauseIcon;
			CancelInvoke ("timeCounter");
		}
	}
}
