/*
 * Makes the camera smoothly follow the Player-tagged object vertically. Each frame it works out
 * how far the camera must move so that the point just above the target sits at viewport (xPos,
 * yPos), then eases towards that position with SmoothDamp.
 */
using UnityEngine;

/// <summary>
/// Скрипт, относящийся к камере
/// </summary>
public class CameraScript : MonoBehaviour {
    private Transform target;

    [SerializeField] private string targetTag = "Player";
    private const float fixedRightXPos = 0.5f;
    private const float fixedLeftXPos = 0.5f;
    
    private float xPos;
    public float yPos;
    
    public float camPosX;
    
    private Camera m_camera;
    
    public float dampTime = 0.5f;
    private Vector3 velocity = Vector3.zero;

    void Start()
    {
        m_camera = GetComponent<Camera>();
        // A Player-tagged object must exist when Start runs.
        target = GameObject.FindGameObjectWithTag(targetTag).transform;
    }

    /// <summary>
    /// Происходит обновление позиции камеры, зависящие от игрока
    /// </summary>
    void Update () {
		if(target)
        {
            // Only point.z, the depth, is used, so the viewport position below is computed at the
            // target's distance.
            Vector3 point = m_camera.WorldToViewportPoint(new Vector3(camPosX, target.position.y + 0.5f, target.position.z));
            
            // Both constants are 0.5, so xPos is the viewport centre whichever way the target
            // faces.
            if (target.transform.localScale.x > 0)
            {
                xPos = fixedRightXPos;
                
            }
            else
            {
                xPos = fixedLeftXPos;
            }
            
            // The offset from where viewport (xPos, yPos) lands in the world to the desired point.
            // Moving by it places that point there; for example, yPos 0.3 keeps the target at 30%
            // of the screen height.
            Vector3 delta = new Vector3(camPosX, target.position.y + 0.5f, target.position.z) - m_camera.ViewportToWorldPoint(new Vector3(xPos, yPos, point.z));
            Vector3 destination = transform.position + delta;
            // The shared velocity field carries the damping state across frames, and dampTime is
            // roughly the time taken to catch up.
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        }
    }
}
