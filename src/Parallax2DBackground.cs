/*
 * Recycles its child transforms as endless vertical background tiles, and can move the whole set
 * by a fraction of the camera's vertical motion. leftIndex marks the lowest tile and rightIndex
 * the highest. When the camera comes within viewZone of either end, the tile at the opposite end
 * is moved past it by backgroundIndendY. IsLayerChanged is then raised with that tile.
 */
using UnityEngine;

public class Parallax2DBackground : MonoBehaviour
{
	public delegate void LayerChangedEventHandler (object sender, GameObject e);

	public bool scrolling;
	public bool parallax;
	public float backgroundIndendY;
	public float parallaxSpeed;

	Transform cameraTransform;
	Transform[] layers;
	int leftIndex;
	int rightIndex;
	float lastCameraY;

	float viewZone = 10;

	public Transform[] Layers {
		get { 
			return layers;
		}
	}

	public event LayerChangedEventHandler IsLayerChanged;

	void Start () {
		cameraTransform = Camera.main.transform;
		lastCameraY = cameraTransform.position.y;

		layers = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			layers [i] = transform.GetChild (i);
		}

		// Child 0 is treated as the lowest tile and the last child as the highest.
		rightIndex = layers.Length - 1;
	}

	void Update () {
		if (parallax) {
			float deltaY = cameraTransform.position.y - lastCameraY;
			// Example: parallaxSpeed 0.5 and a camera rise of 2 move the set up by 1.
			transform.position += Vector3.up * (deltaY * parallaxSpeed);
		}
		// Updated even when parallax is off, so switching it on later causes no jump.
		lastCameraY = cameraTransform.position.y;

		if (scrolling) {
			if (cameraTransform.position.y < (layers [leftIndex].transform.position.y + viewZone)) {
				ScrollDOWN ();
			}

			if (cameraTransform.position.y > (layers [rightIndex].transform.position.y - viewZone)) {
				ScrollUP ();
			}
		}
	}

	void ScrollDOWN () {
		// With three tiles, left 0 and right 2, tile 2 moves below tile 0. Left then becomes 2 and
		// right 1, with the indices stepping down and wrapping.
		layers [rightIndex].position = new Vector3 (layers [rightIndex].position.x, 
		layers [leftIndex].position.y - backgroundIndendY, 0f);
		if (IsLayerChanged != null)
			IsLayerChanged (this, layers [rightIndex].gameObject);
		leftIndex = rightIndex;
		rightIndex--;
		if (rightIndex < 0) {
			rightIndex = layers.Length - 1;
		}
	}

	void ScrollUP () {
		layers [leftIndex].position = new Vector3 (layers [leftIndex].position.x,
			layers [rightIndex].position.y + backgroundIndendY, 0f);
		if (IsLayerChanged != null)
			IsLayerChanged (this, layers [leftIndex].gameObject);
		rightIndex = leftIndex;
		leftIndex++;
		if (leftIndex == layers.Length) {
			leftIndex = 0;
		}
	}
}
