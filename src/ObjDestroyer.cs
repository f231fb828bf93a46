/*
 * Destroys whatever enters this object's 2D trigger or collider while isEnabled is set. A
 * non-empty ignoredTags list spares objects with those tags; an empty list spares none. With
 * isNeedAnimation the object's Animator bool is set and destruction waits timeToDestroy seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjDestroyer : MonoBehaviour {
	public List<string> ignoredTags = new List<string> ();

	[SerializeField] private bool isNeedAnimation = false;
	[SerializeField] private bool isEnabled = true;

	[SerializeField] private string animDestrVar = "isDestroyed";
	[SerializeField] private float timeToDestroy = 1.5f;

	void DestroyObject (GameObject callGameObj) {
		Animator anim;
		if (isEnabled) {
            if (ignoredTags.Count > 0) {
                if (!ignoredTags.Contains(callGameObj.tag)) {
					if (isNeedAnimation) {
						// Only this branch retags the object before the delayed Destroy; the
						// empty-list branch below leaves its tag unchanged.
						callGameObj.tag = FieldController.INACTIVE_OBJ_TAG;
						anim = callGameObj.GetComponent<Animator> ();
						if (anim) {
							// With the default animDestrVar, GameOverScript sees this flag and no
							// longer destroys the object itself.
							anim.SetBool (animDestrVar, true);
						}
						Destroy (callGameObj, timeToDestroy);
					} else {
						Destroy (callGameObj);
					}
				}
			} else if (ignoredTags.Count == 0) {
				if (isNeedAnimation) {
					anim = callGameObj.GetComponent<Animator> ();
					if (anim) {
						anim.SetBool (animDestrVar, true);
					}
					Destroy (callGameObj, timeToDestroy);
				} else {
					Destroy (callGameObj);
				}
			}
		}		
	}

	public void OnTriggerEnter2D (Collider2D coll) {
		DestroyObject (coll.gameObject);
	}

	public void OnCollisionEnter2D (Collision2D coll) {
		DestroyObject (coll.gameObject);
	}
}
