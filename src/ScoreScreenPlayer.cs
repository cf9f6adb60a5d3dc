using UnityEngine;

/// <summary>
/// A standing character that shows a player's look (skin, colour, hat, cape, body extra) on a
/// podium or in a cosmetic preview.
/// </summary>
public class ScoreScreenPlayer : MonoBehaviour
{
    private PlayerAnimation m_playerAnim;
    private GameObject m_hat;
    private GameObject m_cape;
    private GameObject m_bodyExtra;

    public GamePlayer Player { get; private set; }

    private PlayerAnimation PlayerAnim
    {
        get
        {
            // The component is looked up on first use and cached. Unity's null check means it is
            // looked up again if the cached component was destroyed.
            if (m_playerAnim == null)
            {
                m_playerAnim = GetComponentInChildren<PlayerAnimation>();
            }
            return m_playerAnim;
        }
    }

    /// <summary>
    /// Shows the player in the slot, in its colour.
    /// </summary>
    public void SetPlayerSlot(short globalID)
    {
        Player = GameManager.GetPlayerWithID(globalID);
        SetPlayerColor(Player.Color);
    }

    public void SetPlayerColor(PlayerColor color)
    {
        PlayerAnim.SetPlayerColor(color);
    }

    public void SetPlayerSkin(CharacterSkinCosmetic skin)
    {
        SkinnedMeshRenderer renderer = PlayerAnim.skinnedRenderer;
        renderer.sharedMesh = skin.mesh;
        if (skin.mat != null)
        {
            // Keeps the current colour across the material swap; white when there is no material.
            Color color = renderer.sharedMaterial != null ? renderer.sharedMaterial.color : Color.white;
            // A new Material copies skin.mat, so colouring it leaves the shared cosmetic material
            // unchanged.
            renderer.material = new Material(skin.mat);
            renderer.material.color = color;
        }
    }

    public void SetPlayerHat(CharacterHatCosmetic hat)
    {
        Destroy(m_hat);
        // The old hat is destroyed first, so if the new prefab fails to load, the character is
        // left with no hat.
        m_hat = Attach(hat.prefabName, hat.bone, hat.position, hat.rotation, hat.scale);
    }

    public void SetPlayerBodyExtra(CharacterBodyExtraCosmetic bodyExtra)
    {
        Destroy(m_bodyExtra);
        m_bodyExtra = Attach(bodyExtra.prefabName, bodyExtra.bone, bodyExtra.position, bodyExtra.rotation, bodyExtra.scale);
    }

    public void SetPlayerCape(byte capeId)
    {
        Destroy(m_cape);
        CharacterCapeCosmetic cape = (CharacterCapeCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Cape, capeId);
        // The cape is parented to the Spine1 bone, and its prefab's local position is kept
        // relative to that bone.
        m_cape = cape != null && cape.Prefab != null ? Instantiate(cape.Prefab, PlayerAnim.GetBone(PlayerBone.Spine1), false) : null;
    }

    private GameObject Attach(string prefabName, PlayerBone bone, Vector3 position, Vector3 rotation, Vector3 scale)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            // A prefab that is not found under Resources attaches nothing.
            return null;
        }
        GameObject attached = Instantiate(prefab, PlayerAnim.GetBone(bone), false);
        attached.transform.localPosition = position;
        attached.transform.localEulerAngles = rotation;
        attached.transform.localScale = scale;
        return attached;
    }
}
