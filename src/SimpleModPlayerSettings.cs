/*
 * Serializable set of per-player tuning values for a simple mod, grouped under inspector headers:
 * top-down camera, movement, mechanics, respawn, health and hit triggers, in-game event triggers
 * and UI. Nearly every field is a plain value with an inline default. The one method turns the
 * camera angle, distance and offset fields into a single camera offset vector.
 */
using ModSystem;
using ModSystem.Logic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class SimpleModPlayerSettings {
    [Header("Top-down camera")]
    public SimpleModPlayerTopDownCameraMode topDownCameraMode;
    /// <summary>
    /// Data saved under the earlier field name topDownCameraRotationX still loads into this field.
    /// </summary>
    [FormerlySerializedAs("topDownCameraRotationX")]
    public float topDownCameraViewAngle             = 35.0f;
    public float topDownCameraDistance              = 10.0f;
    public Vector3 topDownCameraPositionOffset      = new Vector3(0,0,0);
    /// <summary>
    /// Rect takes x, y, width and height, so this default spans -5 to 5 on both axes around the
    /// origin.
    /// </summary>
    public Rect topDownCamerafollowAllAreaRect      = new Rect(-5, -5, 10, 10);
    public float sphereMaxMoveDist                  = 3;
    public float maxXMoveDist                       = 3;
    public float maxZMoveDist                       = 3;
    public CameraFollowType topDownCameraFollowAllType = CameraFollowType.Square;

    [Header("Movement")]
    public float movementSpeed                      = 6;
    public float movementAcceleration               = 50;
    public float movementDecelaration               = 50;
    public float midAirMovementAcceleration         = 8;
    public float playerGravity                      = 25;
    public int jumpCount                            = 1;
    public bool canJump                             = true;
    public float jumpSpeed                          = 7;
    public float coyoteTime                         = 0.2f;
    public float stepOffset                         = 0.5f;

    [Header("Mechanics")]
    public bool canPunch                            = false;
    public float punchRechargeSpeed                 = 0.75f;
    public int punchDamage                          = 1;
    public bool punchStunsTarget                    = false;
    public float punchStunDuration                  = 1;
    public float stunImmunityLength                 = 1;
    public float shootDistance                      = 12;
    public float shootRechargeSpeed                 = 0.1f;
    public float shotSpreadVertical                 = 45;
    public float shotSpreadHorizontal               = 20;
    public int bulletsPerShot                       = 1;
    public bool firstShotCentred                    = true;
    public bool startHoldingRifle                   = false;
    public SimpleTopDownPlayerFiringPattern firingPattern;

    [Header("Respawn")]
    public bool respawnEnabled                      = true;
    public float respawnTime                        = 3;
    public float respawnInvulnerableTime            = 1;
    public SimpleModPlayerRespawnAnimationType respawnAnimationType = SimpleModPlayerRespawnAnimationType.Instant;

    [Header("Health and Hit Area")]
    public bool useHealth                           = false;
    public int health                               = 100;
    /// <summary>
    /// The nested trigger objects are created inline, so a newly constructed instance already holds
    /// non-null triggers.
    /// </summary>
    public HitTrigger hitTrigger                    = new HitTrigger();
    public WeaponHitTrigger weaponHitTrigger        = new WeaponHitTrigger();
    public TimerTrigger tickTrigger                 = new TimerTrigger();

    [Header("In-Game Events")]
    public ModLogicTrigger onDeathTrigger           = new ModLogicTrigger();
    public ModLogicTrigger onRespawnTrigger         = new ModLogicTrigger();
    public ModLogicTrigger onFirstSpawnTrigger      = new ModLogicTrigger();
    public ModLogicTrigger onRoundEndTrigger        = new ModLogicTrigger();

    [Header("UI")]
    public bool showHealthBar                       = false;
    public bool showNameTags                        = true;
    public UIPlayerNameTagType nameTagType          = UIPlayerNameTagType.WorldSpaceWorldSizeOccluded;

    public Vector3 GetCameraPositionOffset(){
        // Vector3.back is rotated about the x axis by the view angle. At 35 degrees this gives
        // about (0, 0.574, -0.819), and with distance 10 and a zero offset the result is about (0,
        // 5.74, -8.19), above and behind the target. At 0 degrees the camera sits straight behind
        // it, and at 90 degrees directly above.
        Vector3 angle = Quaternion.AngleAxis(topDownCameraViewAngle,Vector3.right) * Vector3.back;
        return topDownCameraPositionOffset + (angle*topDownCameraDistance);
    }
}
