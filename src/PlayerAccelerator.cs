/*
 * Temporarily replaces a Rigidbody2D's gravity scale with a fixed boost value and restores it
 * later, while a particle effect plays. DoAccelerate saves the body's current gravity and caches
 * the body. It then schedules CancelAccelerate through Invoke after playerAccelerateTime seconds
 * and restarts the effect. Either cancel overload puts the saved gravity back, raises IsCancelled
 * and clears the cached state. The parameterless one hides the effect at once; the other hides it
 * after a delay. savedPlayerGravity, playerCachedBody and isAccelerate are valid only between a
 * boost and its cancellation.
 */
using UnityEngine;

public class PlayerAccelerator : MonoBehaviour
{
    //событие, которое сигнализирует об отмене ускорения
    public delegate void AccelerateCancelledEventHandler();
    /// <summary>
    /// Raised from both cancel overloads before isAccelerate is cleared, so a handler still reads
    /// IsAccelerate as true, and a DoAccelerate call made from a handler is ignored.
    /// </summary>
    public event AccelerateCancelledEventHandler IsCancelled;

    [Header("Партикл эффект")]
    [SerializeField]
    private ParticleSystem psAccelerateEffect;

    /// <summary>
    /// Gravity scale the body had before the boost; written only when a new boost starts, so
    /// repeated boosts never overwrite it with the boosted value.
    /// </summary>
    private float savedPlayerGravity;
    private bool isAccelerate;
    /// <summary>
    /// Non-null only while a boost is active; both cancel overloads require it and reset it to
    /// null.
    /// </summary>
    private Rigidbody2D playerCachedBody;

    [Header("Время до выключения эффекта")]
    [SerializeField]
    private float timeToCanceleEffect = 0.5f;
    [Header("Сила гравитации после ускорения")]
    [SerializeField]
    private float playerGravityAccelerate = -5f;
    [Header("Время ускорения в секундах")]
    [SerializeField]
    private float playerAccelerateTime = 2f;

    public bool IsAccelerate
    {
        get { return isAccelerate; }
    }

	// Use this for initialization
	void Start ()
    {
        if (psAccelerateEffect)
            psAccelerateEffect.gameObject.SetActive(false);
    }

    //вызывается для ускорения
    public void DoAccelerate(Rigidbody2D playerBody)
    {
        // Calls during an active boost are ignored: they neither extend the timer nor re-save
        // gravity, which would otherwise store the boosted value as the one to restore.
        if (!isAccelerate)
        {
            savedPlayerGravity = playerBody.gravityScale;
            playerBody.gravityScale = playerGravityAccelerate;
            playerCachedBody = playerBody;
            isAccelerate = true;
            // A delayed effect shutoff of the last boost must not hide this one.
            CancelInvoke("CancelEffect");
            // This pending call is the normal end of a boost; an early cancel removes it with
            // CancelInvoke.
            Invoke("CancelAccelerate", playerAccelerateTime);

            // Turning the object off and on again restarts the particle system from its first
            // frame even when it is already showing.
            if (psAccelerateEffect)       //отключаем и включаем эффект, чтобы запустить его заново
                psAccelerateEffect.gameObject.SetActive(false);

            if (psAccelerateEffect)
                psAccelerateEffect.gameObject.SetActive(true);
        }
    }

    //Метод для немедленного отключения ускорения
    public void CancelAccelerate()
    {
        // Makes both overloads no-ops when no boost is running, so a second cancel cannot restore
        // a stale saved gravity.
        if (playerCachedBody && isAccelerate)
        {
            playerCachedBody.gravityScale = savedPlayerGravity;
            if (IsCancelled != null)
                IsCancelled();
            isAccelerate = false;
            playerCachedBody = null;
            // Without this, a timer left from a boost that was cancelled early would cut short the
            // next boost, because DoAccelerate does not clear it.
            CancelInvoke("CancelAccelerate");
            CancelEffect();
        }
    }

    //Метод для отключения ускорения
    public void CancelAccelerate(float time)
    {
        if (playerCachedBody && isAccelerate)
        {
            playerCachedBody.gravityScale = savedPlayerGravity;
            if (IsCancelled != null)
                IsCancelled();
            isAccelerate = false;
            playerCachedBody = null;
            CancelInvoke("CancelAccelerate");
            // The effect stays visible for time seconds after the physics change ends;
            // DoAccelerate clears this pending shutoff if a new boost starts first.
            Invoke("CancelEffect", time);
        }
    }

    /// <summary>
    /// Only hides the particle object; the gravity and boost state are left unchanged.
    /// </summary>
    private void CancelEffect()
    {
        if (psAccelerateEffect)
            psAccelerateEffect.gameObject.SetActive(false);
    }
}
