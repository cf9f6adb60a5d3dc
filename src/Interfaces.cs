/*
 * Declares contracts for undo steps, ruleset groups that serialize, apply and display themselves,
 * automated tests, cosmetic previews, paired hit handling, platform users and invites, score UI
 * placement and visual-script components. Only signatures are present, so no state is shared.
 */
using System.Collections;
using UnityEngine;

public interface BaseUndoEvent {
    void Undo();
}

/// <summary>
/// Serialize and Deserialize take the same stream type and a version number. An implementation can
/// branch on the version to keep its reads in step with its writes.
/// </summary>
public interface GameRulesetGroup {
    void Serialize(WELLAVIO.Utility.ZPBitStream stream, ushort version);
    void Deserialize(WELLAVIO.Utility.ZPBitStream stream, ushort version);
    void Apply();
    string GetRulesetGroupName();
    Sprite GetRulesetGroupIcon();
    void ShowUIWindow(string header, RulesetUIWindow window, bool doAnimation = true);
    RulesetGroupType GetRulesetType();
}

/// <summary>
/// Run returns an IEnumerator, so a test can advance in steps, yielding between them.
/// </summary>
public interface IAutomatedTest {
    IEnumerator Run();
    void Reset();
    bool CanRun();
    string GetName();
}

public interface ICosmeticPreviewer {
    void Setup(int index, CharacterCosmetic cosmetic, Rect uv);
    void SetRenderTexture(RenderTexture renderTexture);
    void HideImage();
    void SetPagedItemWindow(PagedItemWindow window);
    void RefreshUI();
    void Destroy();
    CosmeticIdentifier GetCosmeticIdentifier();
    void PlayUnlockEffect();
}

/// <summary>
/// IHittable is paired with IHitter. OnHit receives the hitter and OnHitTarget receives the
/// hittable, and each side has its own validity check for a hit action.
/// </summary>
public interface IHittable {
    void OnHit(IHitter hitter, SimpleModHitAction hitType);
    SimpleModHitAction[] GetHitActions();
    bool IsValidHitOnHittable(SimpleModHitAction action);
}

public interface IHitter {
    void OnHitTarget(IHittable hittable, SimpleModHitAction action);
    bool IsValidHitOnHitter(SimpleModHitAction action);
}

internal interface IMWayPoint {
    Transform NextTarget { get; }
    float StoppinDistance { get; }
}

public interface INetID {
    int GetNetID();
}

public interface IPlatformGameInvite {
    IPlatformUser GetAcceptingUser();
    object GetInviteHandle();
}

public interface IPlatformOnlineUser {
    string GetName();
}

public interface IPlatformUser {
    string GetProfileName();
    Texture2D GetProfilePicture();
    int RewiredJoystickID { get; }
    bool IsSignedIn { get; }
    int UserID { get; }
}

public interface IScoreUI {
    float GetUIHeight();
    float GetYPosition();
    void SetYPosition(float y);
    int GetPlacement();
}

public interface IVisualScriptComponent {
    void Initialize(PummelVisualScript scriptReference);
    void CustomAwake();
}

public interface IWarlocksDestructionListener {
    void OnDestructionLevelChanged(int level);
    void OnResetDestruction();
}
