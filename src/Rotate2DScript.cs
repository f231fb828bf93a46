/*
 * Turns a Rigidbody2D at a steady rate in degrees per second through MoveRotation. Start fixes the
 * speed and direction once, either from the inspector or at random.
 */
using UnityEngine;

public class Rotate2DScript : MonoBehaviour
{
    #region Rotete_Settings
    [SerializeField]
    private float _speed = 1.0f;
    [SerializeField]
    private float _minSpeed = 90f;
    [SerializeField]
    private float _maxSpeed = 150f;
    [SerializeField]
    private bool _isRandomSpeed;
    [SerializeField]
    private bool _isRandomDirection;

    private float _curAngle;
    private int _direction = 1;
    #endregion

    #region Components
    private Rigidbody2D _cachedBody;
    #endregion

    private void Awake()
    {
        _cachedBody = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        _direction = _isRandomDirection ? Random.Range(0f, 1f) < 0.5f ? 1 : -1 : _direction;
        // A random speed comes from [_minSpeed, _maxSpeed) and then takes the sign: 120 with
        // direction -1 becomes -120 degrees per second.
        _speed = _isRandomSpeed ? Random.Range(_minSpeed, _maxSpeed) * _direction : _speed * _direction;
    }

    private void Update()
    {
        if (enabled)
        {
            _curAngle += _speed * Time.deltaTime;
            // C# % keeps the sign, so a negative speed keeps the angle in (-360, 0] rather than
            // 0–360.
            _curAngle %= 360f;
            _cachedBody.MoveRotation(_curAngle);
        }
    }
}
