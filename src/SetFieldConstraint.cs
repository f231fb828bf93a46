using UnityEngine;

/// <summary>
/// Задает размер игрового поля и устанавливает на его границах ограничители с колайдерами 2d
/// </summary>
public class SetFieldConstraint : MonoBehaviour {
    /// <summary>
    /// Задает размер игрового поля в юнитах (усвовных единицах Unity)
    /// </summary>
    private Vector2 fieldSize;

    [Header("> Ограничители поля")]
    [Header("Верхний")]
    [SerializeField]
    private BoxCollider2D collTop = null;
    [Header("Нижний")]
    [SerializeField]
    private BoxCollider2D collBot = null;
    [Header("Левый")]
    [SerializeField]
    private BoxCollider2D collLeft = null;
    [Header("Правый")]
    [SerializeField]
    private BoxCollider2D collRight = null;
    [Header("Ширина боковых ограничителей")]
    [SerializeField]
    private float widthSideWalls = 5f;

    public Vector2 FieldSize { get { return fieldSize; } }

    private void Start () {
        // The field size must be computed first because SetConstraints reads it.
        GetFieldSize();
        SetConstraints();
    }

    /// <summary>
    /// Рассчитывает размер игрового поля по размеру и пропорциям главной ортографической камеры
    /// </summary>
    public void GetFieldSize ()
    {
        // orthographicSize is half the visible height: size 5 at aspect 0.5625 gives a field of
        // 5.625 by 10 units.
        fieldSize.y = 2 * Camera.main.orthographicSize;
        fieldSize.x = FieldSize.y * Camera.main.aspect;
    }

    public void SetConstraints ()
    {
        // All four walls must be assigned; if any is missing, none is moved or resized.
        if (collBot && collTop && collLeft && collRight)
        {
            /// корректируем положение каждого ограничителя
            /// ----------  для верней -----------------
            collBot.gameObject.transform.position = new Vector3 (0, -fieldSize.y * 0.3f - 0.5f, 0);
            // Walls are 1 unit tall and centred 0.5 beyond 30% of the height, so with a height of
            // 10 their inner edges sit at plus and minus 3. They are 2 units wider than the field
            // so their ends overlap the side walls.
            collTop.gameObject.transform.position = new Vector3 (0,  fieldSize.y * 0.3f + 0.5f, 0);
            /// корректируем размер ограничителя чтобы не создавать проблем пермещения с учетом боковых ограничителей
            collBot.size = collTop.size = new Vector2 (fieldSize.x + 2, 1);

            /// ---------- для боковых -------------------
            
            float offsetWally = widthSideWalls / 2; // отступ = половина ширины одного спрайта

            collLeft.gameObject.transform.position = new Vector3 (-(fieldSize.x / 2) - offsetWally, 0, 0);
            collRight.gameObject.transform.position = new Vector3 ((fieldSize.x / 2) + offsetWally, 0, 0);

            // Side walls are 2 units taller than the field so the corners stay closed.
            collRight.size = collLeft.size = new Vector2 (widthSideWalls, fieldSize.y + 2);
        }
    }

}
