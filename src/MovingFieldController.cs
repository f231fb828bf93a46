/*
 * Moves its own Rigidbody2D upward at curSpeed, which starts at minSpeed and can be raised by
 * stepAccelerate every timeToAccelerate seconds. The first child Rigidbody2D gets its gravity
 * scaled by the same speed. At start it also sizes four boundary colliders around the camera view.
 * Play resets the speed and starts the repeating acceleration; Stop cancels it and zeroes
 * velocity. DoSlow lowers speed without cancelling acceleration.
 */
using UnityEngine;

public class MovingFieldController : MonoBehaviour {

	[Header ("> Ограничители поля")]
	[Header ("Верхний")]
	[SerializeField] private BoxCollider2D collTop;
	[Header ("Нижний")]
	[SerializeField] private BoxCollider2D collBot;
	[Header ("Левый")]
	[SerializeField] private BoxCollider2D collLeft;
	[Header ("Правый")]
	[SerializeField] private BoxCollider2D collRight;
		
	private Vector2 fieldSize;

	[Header ("> Настройки полета")]
	[Header ("Начальная скорость полета")]
	[SerializeField] private float minSpeed = 1f;
	[Header ("Максмальная скорость полета")]
	[SerializeField] private float maxSpeed = 10f;
	[Header ("Шаг ускорения полета")]
	[SerializeField] private float stepAccelerate = 0.15f;
	[Header ("Ускорение через (в сек) ...")]
	[SerializeField] private float timeToAccelerate = 0.5f;

	private float curSpeed;
	private float curAccelerate;

	private Rigidbody2D body;

	private const string ADD_FORCE_METHOD_NAME = "AddForce";

	private Rigidbody2D plBody;
	private float plSavedGravity;

	public Vector2 FieldSize {
		get {
			return fieldSize;
		}
	}

	public float CurSpeed {
		get {
			return curSpeed;
		}
	}

	// Use this for initialization
	void Start () {
		try {
			body = GetComponent<Rigidbody2D> ();
			// The first entry is normally this object's own body, so index 1 is the child. If
			// there is no second body, the exception is logged and plBody stays null, which skips
			// gravity scaling.
			plBody = GetComponentsInChildren<Rigidbody2D> () [1];
		} catch (System.Exception ex) {
			Debug.LogWarning (ex.StackTrace);
		}
		if (plBody) {
			// Captured once before any SetPlayerGravity call. Gravity is always set to this base
			// times curSpeed, never accumulated.
			plSavedGravity = plBody.gravityScale;
		}

		ResetScript ();
		SetPlayerGravity ();
		SetVelocity (body, 0, CurSpeed);

		// Example: orthographicSize 5 and aspect 0.5 give a field 10 high and 5 wide.
		fieldSize.y = 2f * Camera.main.orthographicSize;
		fieldSize.x = FieldSize.y * Camera.main.aspect;

		if (collBot && collTop && collLeft && collRight) {
			// The walls are 1 unit thick and centred 0.3 of the height plus 0.5 from the middle.
			// For height 10 that puts centres at ±3.5 and inner edges at ±3. Their length exceeds
			// the field width by 2.
			collBot.gameObject.transform.position = new Vector3 (0f, -(fieldSize.y * 0.3f) - 0.5f, 0f);
			collTop.gameObject.transform.position = new Vector3 (0, (fieldSize.y * 0.3f) + 0.5f, 0f);
			collBot.size = collTop.size = new Vector2 (fieldSize.x + 2f, 1f);

			// Side walls sit just outside the view: width 5 puts their centres at ±3 and inner
			// edges at ±2.5.
			collLeft.gameObject.transform.position = new Vector3 (-fieldSize.x / 2 - 0.5f, 0f, 0f);
			collRight.gameObject.transform.position = new Vector3 (fieldSize.x / 2 + 0.5f, 0f, 0f);
			collLeft.size = collRight.size = new Vector2 (1f, fieldSize.y + 2f);
		}
	}

	public void Stop () {
		CancelInvoke (ADD_FORCE_METHOD_NAME);
		SetVelocity (body, 0f, 0f);
		SetPlayerGravity ();
	}

	public void Play () {
		ResetScript ();
		SetPlayerGravity ();
		SetVelocity (body, 0, CurSpeed);
		InvokeRepeatAddForce ();
	}

	public void DoSlow (float slowPower) {
		// Clamps at minSpeed instead of going below it. Example: curSpeed 1.5, slowPower 0.6 and
		// minSpeed 1 give 1.
		if ((curSpeed - slowPower) > minSpeed) {
			curSpeed -= slowPower;
			SetVelocity (body, 0, curSpeed);
			SetPlayerGravity ();
		} else {
			curSpeed = minSpeed;
			SetVelocity(body ,0f, curSpeed);
			SetPlayerGravity ();
		}
	}

	public void SetPlayerGravity () {
		if (plBody) {
			plBody.gravityScale = plSavedGravity * curSpeed;
		}
	}

	void SetVelocity (Rigidbody2D b, float x, float y) {
		if (b) {
			b.velocity = new Vector2 (x, y);
		}
	}

	public void InvokeRepeatAddForce () {
		// The first call comes after one interval. Play calls ResetScript first, which cancels any
		// earlier schedule.
		InvokeRepeating (ADD_FORCE_METHOD_NAME, timeToAccelerate, timeToAccelerate);
	}

	public void InvokeAddForce () {
		Invoke (ADD_FORCE_METHOD_NAME, timeToAccelerate);
	}

	private void AddForce () {
		// The check runs before the step, so the final speed can exceed maxSpeed by less than one
		// stepAccelerate.
		if (CurSpeed < maxSpeed) {
			curSpeed += stepAccelerate;
			SetVelocity (body, 0f, curSpeed);
			SetPlayerGravity ();
		}
	}

	public void ResetScript () {
		CancelInvoke (ADD_FORCE_METHOD_NAME);
		curSpeed = minSpeed;
		SetPlayerGravity ();
	}
}
