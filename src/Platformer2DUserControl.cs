/*
 * Sets the player body's horizontal velocity each physics step while playing and not paused,
 * keeping its vertical velocity. In tilt mode velocity follows accelerometer x outside a dead
 * zone. In touch mode, while Tap is held, the body moves toward the touched world x. Its speed
 * uses a coefficient currentCF that moves toward a target chosen by the distance in platform
 * widths, and the player snaps to the touch point when within indentX.
 */
using UnityEngine;

public class Platformer2DUserControl : MonoBehaviour {

	public float currentCF = 0f;

	[Header ("> Связанные классы")]
	[Header ("Игровой контроллер")]
	[SerializeField] private GameController gController;

	[Header ("> Настройки лвижения")]
	public float speed = 100f;
	public float platWidth = 3f;
	public float speedCF1 = 0.15f;
	public float speedCF2 = 0.5f;
	public float speedCF3 = 1f;
	public float cfInc = 0.05f;
	public float cfDec = 0.15f;
	public float tiltSpeedInc = 2f;
	public float tiltIndent = 0.05f;
	[SerializeField] private float indentX = 1f;

	private Rigidbody2D plBody;

	private Vector3 lastTouchedPos;

	private void Awake() {
		plBody = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate() {
	    if (gController.IsPlay && !gController.pause.IsPause) {
			if (!PlayerControlStyle.CurrentPlayerControl.isTouch) {
				// Inside ±tiltIndent horizontal speed is zeroed. Outside it, speed 100,
				// tiltSpeedInc 2 and acceleration 0.3 give 60.
				if (Input.acceleration.x < tiltIndent && Input.acceleration.x > -tiltIndent) {
					plBody.velocity = new Vector2 (0f, plBody.velocity.y);
				} 
				if (Input.acceleration.x > tiltIndent) {
					plBody.velocity = new Vector2 (speed * tiltSpeedInc * Input.acceleration.x, plBody.velocity.y);
				}
				if (Input.acceleration.x < -tiltIndent) {
					plBody.velocity = new Vector2 (speed * tiltSpeedInc * Input.acceleration.x, plBody.velocity.y);
				}
			}
			else if(CnControls.CnInputManager.GetButton("Tap")) {
				lastTouchedPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				// Within indentX of the touch the player snaps there and currentCF resets, so the
				// next move starts slowly.
				if(transform.position.x < lastTouchedPos.x + indentX && transform.position.x > lastTouchedPos.x - indentX) {
					plBody.velocity = new Vector2(0, plBody.velocity.y);
					currentCF = 0f;
					transform.position = new Vector3(lastTouchedPos.x, transform.position.y, transform.position.z);
					return;
				}
				float dPos = lastTouchedPos.x - transform.position.x;
				dPos = dPos < 0f ? -dPos : dPos;
				// The distance in platform widths picks the target: up to 1 gives speedCF1, up to
				// 2 gives speedCF2, beyond that speedCF3. Example: distance 4.5 with platWidth 3
				// gives 1.5, so the target is speedCF2.
				float realPlPos = dPos / platWidth;
				if (realPlPos <= 1) {
					// currentCF rises by cfInc while below the target and falls by cfDec once it
					// reaches it. It therefore saws around the target rather than settling on it.
					if (currentCF < speedCF1) {
						currentCF += cfInc;
					} else {
						currentCF -= cfDec;
					}
				}
				if (realPlPos > 1 && realPlPos <= 2) {
					if (currentCF < speedCF2) {
						currentCF += cfInc;
					} else {
						currentCF -= cfDec;
					}
				}
				if (realPlPos > 2) {
					if (currentCF < speedCF3) {
						currentCF += cfInc;
					} else {
						currentCF -= cfDec;
					}
				}
				// The velocity's sign follows the side the touch is on, and its size is speed
				// times currentCF.
				if (transform.position.x < lastTouchedPos.x) {
					plBody.velocity = new Vector2 (speed * currentCF, plBody.velocity.y);
				}
				if (transform.position.x > lastTouchedPos.x) {
					plBody.velocity = new Vector2 (-speed * currentCF, plBody.velocity.y);
				}
			}
		}
	}
}
