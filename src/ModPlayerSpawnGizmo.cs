/*
 * Draws player spawn locations as selectable player meshes. Colours follow the spawn: one allowed
 * player takes that player's colour cosmetic, otherwise the cosmetic with id 8. Two flags make
 * each recolour run once per switch. Individual spawns show one point with a ring. Line and circle
 * spawns draw their outline plus one point per slot up to the highest count in the mask. A shared
 * seed keeps random placement the same across frames.
 */
using UnityEngine;

public class ModPlayerSpawnGizmo : SelectableModGizmo
{
    private ModPlayerSpawn playerSpawn;

    private Color m_normalColor = new Color(0.5f, 0.8f, 0.25f, 0.5f);
    private Color m_highlightColor = new Color(0.7f, 1f, 0.45f, 0.7f);
    private Color m_selectedColor = new Color(0.8f, 0.6f, 0.25f, 0.5f);

    public static UnityEngine.Material playerMaterial;

    /// <summary>
    /// Static, so every instance shares one seed; a roll of 0 is rolled again on the next draw.
    /// </summary>
    static int m_seed;

    /// <summary>
    /// Record which colour set is applied, so each branch below recolours only when the spawn
    /// switches between single-player and shared mode.
    /// </summary>
    bool m_singularPlayerColorsSet;
    bool m_defaultColorSet;

    public ModPlayerSpawnGizmo()
    {
        m_gizmo.SetColorData(new GizmoColorData(m_normalColor, m_highlightColor, m_selectedColor));
    }

    public override void Setup(ModBehaviour behaviour, bool constantGizmo, bool drawAsChild)
    {
        base.Setup(behaviour, constantGizmo, drawAsChild);
        playerSpawn = (ModPlayerSpawn)Behaviour;

        m_selectableGameObject = playerSpawn.gameObject;
    }

    public override void OnDrawConstantGizmo()
    {
        Mesh mesh = StaticGizmoReferences.Instance.GizmoPlayerMesh;
        // Created here only if none exists, and subscribed once so selection reaches
        // OnGizmoSelected.
        if (m_gizmo == null)
        {
            m_gizmo = new ModEditorGizmo(new GizmoColorData(m_normalColor, m_highlightColor, m_selectedColor), m_selectionManager, false, true);
            m_gizmo.OnGizmoSelected += OnGizmoSelected;
        }

        if (!playerSpawn.enabled) return;

        if (playerSpawn.AllowsSingularPlayer() && !m_singularPlayerColorsSet)
        {
            // The allowed player index is shifted down by one to get the colour cosmetic id, so
            // index 3 reads id 2.
            int colorId = playerSpawn.GetAllowedPlayerIndex() - 1;
            PlayerColor pColor = ((CharacterColorCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Color, (byte)colorId)).Color;

            // Skin colour brightened by 1.25 with alpha reset to 0.5; highlight is another 1.25
            // brighter and selection reuses it. A red of 0.4 gives 0.5 normal and 0.625 highlight.
            m_normalColor = (pColor.skinColor1 * 1.25f);
            m_normalColor.a = 0.5f;
            m_highlightColor = m_normalColor * 1.25f;
            m_selectedColor = m_highlightColor;

            m_singularPlayerColorsSet = true;
            m_defaultColorSet = false;

            m_gizmo.SetColorData(new GizmoColorData(m_normalColor, m_highlightColor, m_selectedColor));
        }

        if (!playerSpawn.AllowsSingularPlayer() && !m_defaultColorSet)
        {
            PlayerColor pColor = ((CharacterColorCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Color, (byte)8)).Color;

            m_normalColor = (pColor.skinColor1 * 1.25f);
            m_normalColor.a = 0.5f;
            m_highlightColor = m_normalColor * 1.25f;
            m_selectedColor = m_highlightColor;

            m_defaultColorSet = true;
            m_singularPlayerColorsSet = false;
            m_gizmo.SetColorData(new GizmoColorData(m_normalColor, m_highlightColor, m_selectedColor));
        }

        bool isSelected = EditorSystem.Instance.GetSelectionManager().IsSelected(playerSpawn.gameObject);
        if (playerSpawn.SpawnShape == ModPlayerSpawnShape.Individual)
        {
            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            // Slot 0 of 8 stands for the single individual point.
            playerSpawn.GetSpawnPoint(0, 8, ref pos, ref rot);
            DrawSpawnPoint(pos, rot, isSelected, true);
        }
        else if (playerSpawn.SpawnShape == ModPlayerSpawnShape.Line || playerSpawn.SpawnShape == ModPlayerSpawnShape.Circle)
        {
            if (m_seed == 0)
                m_seed = UnityEngine.Random.Range(0, int.MaxValue);

            playerSpawn.SetRandomSeed(m_seed);
            DebugDraw.Instance.SetColor(isSelected ? m_selectedColor : m_normalColor);
            DebugDraw.Instance.SetMatrix(UnityEngine.Matrix4x4.identity);
            Vector3 position = playerSpawn.transform.position;
            // Half the line length either side along the spawn's right axis: length 10 draws from
            // -5 to +5.
            float extent = playerSpawn.LineLength * 0.5f;

            if (playerSpawn.SpawnShape == ModPlayerSpawnShape.Line)
            {
                DebugDraw.Instance.DrawLine(position + (playerSpawn.transform.right * extent), position - (playerSpawn.transform.right * extent));
            }
            else if (playerSpawn.SpawnShape == ModPlayerSpawnShape.Circle)
            {
                DebugDraw.Instance.DrawWireCircle(playerSpawn.transform.position, playerSpawn.Radius, UnityEngine.Vector3.up, 32, 0, 360f);
            }

            int max = CalculateMaxPlayersSupported();
            for (int i = 0; i < max; i++)
            {
                Vector3 pos = Vector3.zero;
                Quaternion rot = Quaternion.identity;
                playerSpawn.GetSpawnPoint(i, max, ref pos, ref rot);
                DrawSpawnPoint(pos, rot, isSelected, false);
            }
        }
    }

    /// <summary>
    /// Returns one more than the highest set bit among the low eight mask bits, not the number of
    /// set bits: mask 0b00100101 gives 6. An empty mask gives 0, so no points are drawn.
    /// </summary>
    int CalculateMaxPlayersSupported()
    {
        int max = 0;

        for (int i = 0; i < 8; i++)
        {
            if (((int)playerSpawn.PlayerCountMask & (1 << i)) != 0)
            {
                max = i + 1;
            }
        }

        return max;
    }

    private void DrawSpawnPoint(Vector3 position, Quaternion rotation, bool isSelected, bool circle)
    {
        Matrix4x4 transformMatrix = Matrix4x4.TRS(position, rotation, Vector3.one);

        // The player mesh goes through the selectable gizmo at the spawn pose, so the point can be
        // picked.
        m_gizmoData.SetTRS(position, rotation, Vector3.one);
        m_gizmoData.mesh = StaticGizmoReferences.Instance.GizmoPlayerMesh;
        m_gizmo.Draw(m_gizmoData);

        if (circle)
        {
            // The ring uses a world position, so the matrix is reset first.
            DebugDraw.Instance.SetMatrix(UnityEngine.Matrix4x4.identity);
            DebugDraw.Instance.SetColor(isSelected ? m_selectedColor : m_normalColor);
            DebugDraw.Instance.DrawWireCircle(position, 0.5f, UnityEngine.Vector3.up, 32, 0, 360f);
        }
    }
}
