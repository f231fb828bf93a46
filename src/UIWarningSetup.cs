/*
 * Places a warning element horizontally over a world position passed in through static fields,
 * then clears those fields and plays its sound.
 */
using UnityEngine;

public class UIWarningSetup : MonoBehaviour {
	public static Canvas canvas;

	public static Vector3 objPos;

	void Start()
	{
		RectTransform tempRectTransform = GetComponent<RectTransform>();
		if(tempRectTransform&&canvas&&objPos!=Vector3.zero)
		{
			tempRectTransform.anchoredPosition = CanvasExtension.WorldToCanvas(canvas, objPos, Camera.current);
			// Keeps only x from the canvas point; y is forced to 0.
			tempRectTransform.anchoredPosition = new Vector2(tempRectTransform.anchoredPosition.x, 0);
			objPos = Vector3.zero;
			canvas = null;
		}
		SoundControl.TryPlaySoundStatic (gameObject);
	}
}
