/*
 * Converts a world position into canvas coordinates centred on the canvas, using Camera.main when
 * no camera is given.
 */
using UnityEngine;

public static class CanvasExtension
{
    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
        RectTransform canvas_rect = canvas.GetComponent<RectTransform>();

        // Example: canvas 800x600, viewport (0.75, 0.5) gives (200, 0).
        return new Vector2(viewport_position.x * canvas_rect.sizeDelta.x - canvas_rect.sizeDelta.x * 0.5f, viewport_position.y * canvas_rect.sizeDelta.y - canvas_rect.sizeDelta.y * 0.5f);
    }
}
