/*
 * Reacts to anything entering this object's 2D collider or trigger. The player triggers a delayed
 * game over, with only one call pending at a time. Other objects that have an Animator are
 * destroyed at once unless their isDestroyed flag is already set.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour {
	private GameObject m_Scripts;

	PauseController pauseScript;
	/// <summary>
	/// Set when a game over is scheduled and cleared when it runs, so repeated player contacts
	/// during m_GameOverDelay schedule only one GameOver call.
	/// </summary>
	private bool isGameOverCalled = false;

	public float m_GameOverDelay = 1f;
	[SerializeField] private float m_PushForce  = 200f;

	// Use this for initialization
	void Start () {
		m_Scripts = GameObject.Find ("Scripts");
		pauseScript = m_Scripts.GetComponent<PauseController> ();
	}

	private void CheckAndDestroy (GameObject gameObj) {
        if (gameObj.tag == "Player") {
			if (m_Scripts != null && !isGameOverCalled) {
				if (pauseScript) {
					pauseScript.m_PauseButton.SetActive (false);
				}
				Invoke ("gameOverWithDelay", m_GameOverDelay);
				isGameOverCalled = true;
			}
		} else {
			// Objects without an Animator are left in place. Ones whose isDestroyed bool is set,
			// as ObjDestroyer does before its delayed Destroy, are skipped.
			Animator anim = gameObj.GetComponent<Animator>();
			if (anim) {
				if (!anim.GetBool ("isDestroyed")) {
					Destroy (gameObj);
				}
			}
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		CheckAndDestroy (coll.gameObject);
	}

	void OnTriggerEnter2D (Collider2D coll) {
		CheckAndDestroy (coll.gameObject);
	}

	private void gameOverWithDelay () {
		m_Scripts.GetComponent<GameController> ().GameOver ();
		isGameOverCalled = false;
	}
}
