/*
 * Copies the inspector trail and particle references into statics in Start, so any code can toggle
 * them through static calls. Before Start, or if nothing is assigned, those calls do nothing.
 * EffectSetActive can turn the effect on only while IsNeedEffect is true; otherwise it forces the
 * effect off.
 */
using UnityEngine;

public class PlayerEffectManager : MonoBehaviour
{
    [SerializeField]
    private TrailRenderer m_Trail;
    private static TrailRenderer trail;
    [SerializeField]
    private ParticleSystem m_Effect;
    private static ParticleSystem effect;

    /// <summary>
    /// Readable only inside this class; PlayerSkinManager sets it from the chosen shop item.
    /// </summary>
    public static bool IsNeedEffect { private get; set; }

    void Start ()
    {
        if (m_Trail)
            trail = m_Trail;
        if (m_Effect)
            effect = m_Effect;
    }

    public static void TrailSetActive(bool state)
    {
        if (trail)
            trail.gameObject.SetActive(state);
    }

    public static void EffectSetActive(bool state)
    {
        if (effect && IsNeedEffect)
            effect.gameObject.SetActive(state);
        else if (effect)
            effect.gameObject.SetActive(false);
    }
}
