/*
 * Applies player skins kept in an inspector array. Start copies the array into a static. The
 * chosen index is stored in PlayerPrefs. LoadSelectedSkin sets the sprite, trail material, life,
 * death and background sounds, and the effect flag from the entry at the item's SkinID. Any
 * missing material or clip is replaced by entry 0's. PlayerSprite and PlayerTrailRenderer are
 * write-only statics that must be assigned elsewhere before loading, and nothing loads while the
 * sprite is unset.
 */
using UnityEngine;

/// <summary>
/// Менеджер, который управляет скинами игрока
/// </summary>
[CreateAssetMenu]
public class PlayerSkinManager : MonoBehaviour
{
    [System.Serializable]
    public class PlayerSkinAndEffect
    {
        /// <summary>
        /// Lookups index the array by position (SkinID); this field is not used for them.
        /// </summary>
        [SerializeField, Tooltip("ID скина")]
        public int id;
        [SerializeField, Tooltip("Спрайт скина")]
        public Sprite sprite;
        [SerializeField, Tooltip("Материал плаща")]
        public Material trailMaterial;
        [SerializeField, Tooltip("Звук воскрешения")]
        public AudioClip aliveSound;
        [SerializeField, Tooltip("Звук гибели")]
        public AudioClip dieSound;
        [SerializeField, Tooltip("Фоновая мелодия")]
        public AudioClip backgroundSound;

        public PlayerSkinAndEffect(Sprite _sprite, Material _trailMaterial)
        {
            sprite = _sprite;
            trailMaterial = _trailMaterial;
        }
    }

    [SerializeField, OneLine.HideLabel, OneLine.OneLine]
    private PlayerSkinAndEffect[] _Skins;
    private static PlayerSkinAndEffect[] Skins;
    private const string PREFS_SELECTED_SKIN_ID = "SELECTED_SKIN_ID";

    private static SpriteRenderer m_PlayerSprite;

    private static TrailRenderer m_PlayerTrailRenderer;

    public static TrailRenderer PlayerTrailRenderer
    {
        set { m_PlayerTrailRenderer = value; }
    }

    public static SpriteRenderer PlayerSprite
    {
        set { m_PlayerSprite = value; }
    }

    public void Start()
    {
        Skins = _Skins;
    }

    public static int GetSelectedSkinID
    {
        // Returns 0 when no choice has been saved, so the first array entry is the default skin.
        get { return PlayerPrefs.GetInt(PREFS_SELECTED_SKIN_ID, 0); }
    }

    public static PlayerSkinAndEffect[] GetSkin
    {
        get { return Skins; }
    }

    private static void SetSelectedSkinID(int skinID)
    {
        PlayerPrefs.SetInt(PREFS_SELECTED_SKIN_ID, skinID);
    }

    public static void LoadSkin()
    {
        if(m_PlayerSprite && GetSkin[GetSelectedSkinID] != null && ShopManager.GetSkinItem != null)
            LoadSelectedSkin(ShopManager.GetSkinItem(GetSelectedSkinID));
    }

    public static void LoadSelectedSkin (ShopItem item)
    {
        // The guard checks the entry at the saved ID, but the assignments below use item.SkinID.
        if (m_PlayerSprite && GetSkin[GetSelectedSkinID] != null)
        {
            m_PlayerSprite.sprite = GetSkin[item.SkinID].sprite;

            // Entry 0 serves as the fallback for every asset the chosen skin lacks.
            m_PlayerTrailRenderer.material = (GetSkin[item.SkinID].trailMaterial != null) ? GetSkin[item.SkinID].trailMaterial : GetSkin[0].trailMaterial;

            SoundControl.PlayerStart = (GetSkin[item.SkinID].aliveSound != null) ? GetSkin[item.SkinID].aliveSound : GetSkin[0].aliveSound;
            SoundControl.PlayerDie = (GetSkin[item.SkinID].dieSound) ? GetSkin[item.SkinID].dieSound : GetSkin[0].dieSound;
            SoundControl.SetBackgroundClip((GetSkin[item.SkinID].backgroundSound) ? GetSkin[item.SkinID].backgroundSound : GetSkin[0].backgroundSound);

            PlayerEffectManager.IsNeedEffect = item.isNeedEffect;
        }
    }

    public static void SetSelectedSkin (ShopItem item)
    {
        if(m_PlayerSprite && GetSkin[GetSelectedSkinID] != null)
        {
            // The ID is saved before the skin is applied; nothing is saved while the sprite
            // renderer is unassigned.
            SetSelectedSkinID(item.SkinID);

            LoadSelectedSkin(item);
        }
    }
}
