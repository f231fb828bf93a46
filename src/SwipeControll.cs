using UnityEngine;

/// <summary>
/// Класс, предъявляющий свойства, оперирующие для управления с мобильного телефона свайпами. Кроме того, можно управлять и кликом мышии по ПК
/// </summary>
public class SwipeControll : MonoBehaviour
{
    public Vector2 SwipeDelta { get { return swipeDelta; } } // ПОСЛЕДНЙИ СВАЙП
    public bool Tap { get { return tap; } } // ТАП
    public bool SwipeLeft { get { return swipeLeft; } } // СВАЙП ВЛЕВО
    public bool SwipeRight { get { return swipeRight; } } // СВАЙП ВПРАВО
    public bool SwipeUp { get { return swipeUp; } } // СВАЙП ВВЕРХ
    public bool SwipeDown { get { return swipeDown; } } // СВАЙП ВНИЗ
    /// <summary>
    /// Peaks at 1 when the swipe length equals maxAllowedSwipeDistance and falls linearly either
    /// side: with 100, lengths 60 and 150 give 0.6 and 0.5. It keeps its last value between swipes.
    /// </summary>
    public float SwipeForceMultyplier { get { return swipeForceMultyplier; } } // Множитель ускорения свайпа

    private bool tap, swipeLeft, swipeRight, swipeUp, swipeDown; // Переменные, определяющие действия пользователя
    private bool isDraging; // Переменная для отслеживания жеста со стороны пользователя
    private Vector2 startTouch, swipeDelta; // Стартовый свайп и Разница между свайпами
    private float swipeForceMultyplier; // Множитель ускорения свайпа

    [Header("Размер мертвой зоны (мин. длинна свайпа)")]
    [SerializeField]
    private float minSwipeDistance = 50f;
    [Header("Макс. длинна свайпа для рассчета множителя ускорения")]
    [SerializeField]
    private float maxAllowedSwipeDistance = 100;

    /// <summary>
    /// All flags are cleared at the start of every frame, so each one is true for a single frame
    /// and readers must poll every frame.
    /// </summary>
    private void Update() {
        // На каждом фрейме сбрасываем параметры в дефолтные
        tap = swipeLeft = swipeRight = swipeUp = swipeDown = false;

        #region INPUT POINTERS

        //---На старте ставим параметры отслеживания в позицию начала касания, если кнопка мыши на ПК или тап на телефоне------
        if (Input.GetMouseButtonDown (0)) 
        {
            isDraging = true;
            // Every press reports a tap on its first frame, even if it later becomes a swipe.
            tap = true;
            startTouch = Input.mousePosition;
        }
        // Если не нажата клавиша и менялась ли дельта, то сбрасываем значения и ждем следующих действий от пользователя
        else if (Input.GetMouseButtonUp (0)) 
        {
            Reset();
        }

        //-------------Для мобильного телефона-----------------
        if (Input.touches.Length > 0)
        {
            // Touch is handled after the mouse, so if both report a press in one frame the touch
            // position becomes the start point.
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                isDraging = true;
                tap = true;
                startTouch = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Ended ||
                     Input.touches[0].phase == TouchPhase.Canceled)
            {
                Reset();
            }
        }
        #endregion

        //Расчет дельты
        swipeDelta = Vector2.zero;
        // The delta is measured from the press point, not the previous frame, so a slow drag still
        // counts once it passes the dead zone.
        if (isDraging)
        {
            if (Input.touches.Length > 0)
                swipeDelta = Input.touches[0].position - startTouch;
            else if(Input.GetMouseButton(0))
                swipeDelta = (Vector2)Input.mousePosition - startTouch;

           
        }

        /// Проверяем был ли свайп дальше чем 'минимальная дистанция свайпа', дельта сообщает этого
        if (swipeDelta.magnitude > minSwipeDistance)
        {
            //рассчитываем множитель свайпа чем противуположней магнитуды с от 0 до 100, тем быстрее "выстрел"
            swipeForceMultyplier = (1- Mathf.Abs(swipeDelta.magnitude - maxAllowedSwipeDistance) / (maxAllowedSwipeDistance));
            
            // Сообщаем, какой свайп был пересечен по оси х или оси у. Сперва смотрим самый длинный свайп по х или по у
            if (Mathf.Abs(swipeDelta.x) > Mathf.Abs(swipeDelta.y)) //нас интересует тот свайп, который джойстик пересечет первым
            {
                if (swipeDelta.x < 0) 
                    swipeLeft = true;
                else
                    swipeRight = true;
            }
            else
            {
                // Also reached when the x and y lengths are equal, so an exact diagonal counts as
                // vertical.
                if (swipeDelta.y < 0)
                    swipeDown = true;
                else
                    swipeUp = true;
            }
            
            // После пересечения первого из возможных четырех свайпов, свойство считает действие закончвшимся
            Reset();
        }
    }

    /// <summary>
    /// Сбрасывает действия
    /// </summary>
    void Reset()
    {
        startTouch = swipeDelta = Vector2.zero;
        // Ending the drag means only one swipe is reported per press; the next needs a new press.
        isDraging = false;
    }
}
