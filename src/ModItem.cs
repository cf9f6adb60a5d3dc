/*
 * Turns a game object into an item that players can pick up, hold, use, drop and throw inside a
 * minigame. In play mode, SetupComponents attaches a WeaponComponent and a network ID.
 * OnAfterDeserialize then calls SetupForUse, which sets up a kinematic rigidbody, wraps the item
 * under a ModItemTrigger parent, and builds dropped and held models plus a hidden box collider.
 * Players drive it through PickupItem, UpdateHeld, UseItem, NotUsingItem and DropItem. Trigger
 * indexes 0 to 3 run designer logic triggers, while 4 to 6 are weapon fire, stop and confirm-hit
 * events sent through GameManager.Board and handled in DoInternalEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using ModSystem;
using ModSystem.Logic;
using Rewired;
using WELLAVIO.Net;

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.partygame.example/wiki/Item_Component")]
[ModSerialized(typeof(ModItem), "Item", "\uF787", true,
    ModBehaviourLoadPriority.Default, ComponentIconColor.Green, "Gameplay", PummelModTypeFlags.Minigame, 
    false)]
[ModCustomInspector(typeof(ModItemInspector))]
[ModCustomGizmo(typeof(ModItemGizmo), true, false)]
public class ModItem : ModBehaviour, IEventReceiver, INetID
{
    /// <summary>
    /// Static registry shared by all items. Awake adds items created in play mode; OnDestroy and
    /// MarkAsDestroyed remove them. The weapon queries below scan it and skip entries that compare
    /// equal to null.
    /// </summary>
    public static List<ModItem> ActiveItems = new();
    
    /// <summary>
    /// Designer logic triggers, bound to indexes 0 to 3 by SetupTriggers and looked up by the same
    /// numbers in GetItemTriggerByIndex.
    /// </summary>
    [SerializeField]
    private ModLogicTrigger m_onPickupTrigger = new();
    [SerializeField]
    private ModLogicTrigger m_onDropTrigger = new();
    [SerializeField]
    private ModLogicTrigger m_onUseTrigger = new();
    [SerializeField]
    private ModLogicTrigger m_onWhileHeldTrigger = new();
    
    [SerializeField]
    private Rigidbody m_rigidBody;
    /// <summary>
    /// Built by SetupForUse and sized to the dropped model. It is enabled only between Throw and
    /// StopThrowing.
    /// </summary>
    [SerializeField]
    private BoxCollider m_throwCollider;
    [SerializeField]
    private WeaponComponent m_weaponComponent;
    
    [SerializeField]
    private ModItemType m_itemType;
    [SerializeField]
    private ItemHoldAnimation m_itemHoldAnimation;
    [SerializeField]
    private ItemBeaconColorMode m_itemBeaconColor;
    [SerializeField]
    private Color m_customItemBeaconColor = Color.white;
    [SerializeField]
    private bool m_canBeDropped = true;
    [SerializeField]
    private bool m_disappearWhenDropped = false;
    [SerializeField]
    private bool m_automaticallyDropAfterTime = false;
    [SerializeField]
    private float m_dropAfterTime = 10f;
    [SerializeField]
    private bool m_uniqueDropPrefab = false;
    [SerializeField]
    private bool m_dropOnDeath = true;
    [SerializeField]
    private ModItemSlot m_itemSlot;
    [SerializeField]
    private PickupSFX m_pickupSoundType;

    [SerializeField]
    private Vector3 m_heldPositionOffset = Vector3.zero;
    [SerializeField]
    private Vector3 m_heldRotationOffset = Vector3.zero;
    
    [SerializeField]
    private bool m_dontPickupIfAlreadyHoldingAnItem;
    [SerializeField]
    private int m_itemPickupPriority;

    [SerializeField]
    private WeaponItemUsage m_weaponType;
    [SerializeField]
    private float m_cooldown = 1.0f;
    //SimpleModPlayer the item is currently being held by
    private SimpleModPlayer m_holdingPlayer; 
    [SerializeField]
    private bool m_hasLimitedUses;
    /// <summary>
    /// Reset to m_dropAfterUses on setup and on drop, and decremented by each successful UseItem.
    /// Nothing shown here clamps it at zero.
    /// </summary>
    [SerializeField]
    private int m_remainingUses;
    [SerializeField]
    private int m_dropAfterUses = 3;
    
    /// <summary>
    /// Interval in seconds between while-held trigger firings in UpdateHeld.
    /// </summary>
    [SerializeField]
    private float m_heldActionFrequency = 1f;
    
    private NetworkID m_netID;
    /// <summary>
    /// Time.time of the last successful use. It starts at 0, so the first use passes the cooldown
    /// check once game time reaches Cooldown.
    /// </summary>
    private float m_lastUseTime;
    /// <summary>
    /// Guards SetupForUse so that repeated calls never instantiate the models or the throw collider
    /// a second time.
    /// </summary>
    private bool m_hasInstantiatedVisuals;
    /// <summary>
    /// Counts toward the next while-held firing and keeps any overshoot. m_totalHeldTime is cleared
    /// only in DropItem.
    /// </summary>
    private float m_heldActionTimer;
    private float m_totalHeldTime;
    private bool m_thrown;
    private bool m_isBeingHeld;
    private GameObject m_droppedItemGO;
    private GameObject m_heldItemGO;
    /// <summary>
    /// Parent object that wraps the item while it lies in the world. PickupItem destroys it, and
    /// StopThrowing recreates it after a throw lands.
    /// </summary>
    private ModItemTrigger m_trigger;

    [SerializeField]
    private SerializableGuid m_itemPummelPrefabGuid = SerializableGuid.Empty;
    private PummelPrefab m_itemPummelPrefab;

    [SerializeField]
    private SerializableGuid m_droppedItemPummelPrefabGuid = SerializableGuid.Empty;
    private PummelPrefab m_droppedItemPummelPrefab;
    
    public Action<SimpleModHitAction[]> OnHeldActionFire;
    public Action<ModItem> OnForceDropItem;

    /// <summary>
    /// Indexes below this value select designer triggers. The three indexes that follow are
    /// internal weapon events dispatched in DoInternalEvent.
    /// </summary>
    private const int m_eventTriggerCount = 4;
    private const int m_fireTriggerIndex = 4;
    private const int m_stopWeaponIndex = 5;
    private const int m_confirmHitIndex = 6;

    /// <summary>
    /// Pickup sound clips, shared by every item and loaded once by LoadPickupSounds.
    /// </summary>
    private static AudioClip m_generic;
    private static AudioClip m_equipArmor;
    private static AudioClip m_gunEquip;
    private static AudioClip m_shotgunReload;
    private static AudioClip m_swordUnsheathe;

    //To prevent messy name changes that could break many things
    private ModItem m_Item
    {
        // Casts the inherited Component reference to this type. SetupComponents assigns it to this
        // instance.
        get
        {
            return (ModItem)Component;
        }
        set
        {
            Component = value;
        }
    }
    
    public ModItemType ItemType 
    { 
        get => m_itemType;
        set => m_itemType = value;
    }

    public ModWeaponInfo WeaponInfo 
    {
        get => m_weaponComponent.WeaponInfo;
        set => m_weaponComponent.WeaponInfo = value;
    }
    
    public PummelPrefab ItemPrefab
    {
        get
        {
            // Resolves the prefab on every read from the cached object and the stored guid.
            m_itemPummelPrefab = WorkshopController.Instance.GetWrappedAsset(m_itemPummelPrefab, m_itemPummelPrefabGuid);

            // prevent further errors by unassingning missing asset guids, so that each usage of ItemPrefab returns null
            if(m_itemPummelPrefab == null)
            {
              // Once lookup fails, the guid is cleared so every later read resolves nothing, and
              // the inspector label shows the missing state.
              m_itemPummelPrefabGuid = SerializableGuid.Empty;
              m_extraDetailsText = "(Missing Prefab!)";
            }

            return m_itemPummelPrefab;
        }
        set
        {
            if(value != m_itemPummelPrefab)
            {
                m_itemPummelPrefab = value;

                if (value != null)
                {
                    m_extraDetailsText = "("+ value.UIName + ")";
                }
                else
                {
                    m_extraDetailsText = "(Missing Prefab!)";
                }
                
                // During a load the guid is assigned separately through ItemPrefabGUID, so it is
                // only derived from the new prefab outside of loading.
                if (!SettingPropertyFromLoad)
                {
                    m_itemPummelPrefabGuid = m_itemPummelPrefab == null 
                        ? SerializableGuid.Empty 
                        : m_itemPummelPrefab.guid;
                }
            }
        }
    }

    
    public SerializableGuid ItemPrefabGUID
    {
        // The getter has a side effect: it recomputes the guid from the current prefab object and
        // stores it before returning it.
        get => m_itemPummelPrefabGuid = WorkshopController.Instance.SetWrappedAsset(m_itemPummelPrefab);
        set => m_itemPummelPrefabGuid = value;
    }

    public ItemHoldAnimation ItemHoldAnimation 
    { 
        get => m_itemHoldAnimation;
        set => m_itemHoldAnimation = value;
    }

    public ItemBeaconColorMode ItemBeaconColor 
    { 
        get => m_itemBeaconColor;
        set => m_itemBeaconColor = value;
    }
    public Color CustomItemBeaconColor
    { 
        get => m_customItemBeaconColor;
        set => m_customItemBeaconColor = value;
    }

    public bool CanBeDropped 
    { 
        get => m_canBeDropped;
        set => m_canBeDropped = value;
    }
    public bool DisappearWhenDropped 
    { 
        get => m_disappearWhenDropped;
        set => m_disappearWhenDropped = value;
    }
    public bool AutoDropAfterTime 
    { 
        get => m_automaticallyDropAfterTime;
        set => m_automaticallyDropAfterTime = value;
    }
    public float DropAfterTime 
    { 
        get => m_dropAfterTime;
        set => m_dropAfterTime = value;
    }
    public bool UniqueDropPrefab 
    { 
        get => m_uniqueDropPrefab;
        set => m_uniqueDropPrefab = value;
    }
    public bool DropOnDeath 
    { 
        get => m_dropOnDeath; set => m_dropOnDeath = value;
    }
    public PummelPrefab DroppedItemPrefab
    {
        // Unlike ItemPrefab, a failed lookup here leaves the guid and the details text unchanged.
        get => m_droppedItemPummelPrefab = WorkshopController.Instance.GetWrappedAsset(m_droppedItemPummelPrefab, m_droppedItemPummelPrefabGuid);
        set
        {
            if(value != m_droppedItemPummelPrefab)
            {
                m_droppedItemPummelPrefab = value;

                if (!SettingPropertyFromLoad)
                {
                    m_droppedItemPummelPrefabGuid = m_droppedItemPummelPrefab == null 
                        ? SerializableGuid.Empty 
                        : m_droppedItemPummelPrefab.guid;
                }
            }
        }
    }
    public SerializableGuid DroppedItemPrefabGUID
    {
        // Like ItemPrefabGUID, reading this stores a guid recomputed from the cached dropped
        // prefab.
        get => m_droppedItemPummelPrefabGuid = WorkshopController.Instance.SetWrappedAsset(m_droppedItemPummelPrefab);
        set => m_droppedItemPummelPrefabGuid = value;
    }
    
    public PickupSFX PickupSoundType 
    { 
        get => m_pickupSoundType;
        set => m_pickupSoundType = value;
    }

    public bool UniquePickup 
    { 
        get => m_dontPickupIfAlreadyHoldingAnItem;
        set => m_dontPickupIfAlreadyHoldingAnItem = value;
    }

    public int ItemPickupPriority
    { 
        get => m_itemPickupPriority;
        set => m_itemPickupPriority = value;
    }

    public WeaponItemUsage WeaponType 
    { 
        get => m_weaponType;
        set => m_weaponType = value;
    }

    public float Cooldown
    {
        get => m_cooldown;
        set => m_cooldown = value;
    }

    public bool HasLimitedUses 
    { 
        get => m_hasLimitedUses;
        set => m_hasLimitedUses = value;
    }
    public int DropAfterUses
    { 
        get => m_dropAfterUses;
        set => m_dropAfterUses = value;
    }   
    public ModLogicTrigger OnPickupTrigger 
    { 
        get => m_onPickupTrigger;
        set => m_onPickupTrigger = value;
    }
    public ModLogicTrigger OnDropTrigger 
    { 
        get => m_onDropTrigger;
        set => m_onDropTrigger = value;
    }

    public ModLogicTrigger OnUseTrigger 
    {
        get => m_onUseTrigger;
        set => m_onUseTrigger = value;
    }

    public ModLogicTrigger OnWhileHeldTrigger 
    {
        get => m_onWhileHeldTrigger;
        set => m_onWhileHeldTrigger = value;
    }
    public float SecondsBetweenHeldAction 
    { 
        get => m_heldActionFrequency;
        set => m_heldActionFrequency = value;
    }

    public Vector3 HeldPositionOffset 
    { 
        get => m_heldPositionOffset; set => m_heldPositionOffset = value;
    }
    public Vector3 HeldRotationOffset 
    { 
        get => m_heldRotationOffset; set => m_heldRotationOffset = value;
    }
    
    public ModItemSlot ItemSlot
    {
        get => m_itemSlot;
        set => m_itemSlot = value;
    }

    protected override void Awake()
    {
        // Only play-mode instances join the registry, so editor objects are never counted by
        // AreWeaponsAvailable.
        if (IsPlayMode)
        {
            ActiveItems.Add(this);
        }
        
        base.Awake();
    }

    public override void SetupComponents()
    {
        m_Item = this;
        // The WeaponComponent is attached in every mode, but the network ID is attached only in
        // play mode. Because of this, GetNetID falls back to int.MinValue elsewhere.
        m_weaponComponent = gameObject.GetOrAddBehaviour<WeaponComponent>(GetIndex, !enabled);

        if (IsPlayMode)
        {
            m_netID = gameObject.GetOrAddNetworkID(this, !enabled);
        }
    }

    public override void OnAfterDeserialize()
    {
        // Setup is skipped while prefabs are loading, so prefab templates get no rigidbody,
        // wrapper or models.
        if(IsPlayMode && !IsLoadingPrefabs)
        {
            SetupForUse();
        }
        base.OnAfterDeserialize();
    }

    private void SetupTriggers()
    {
        m_onPickupTrigger.Setup(this, 0);
        m_onDropTrigger.Setup(this, 1);
        m_onUseTrigger.Setup(this, 2);
        m_onWhileHeldTrigger.Setup(this, 3);
    }

    public void SetupForUse()
    {   
        // Triggers are bound on every call, even for an item that is currently held.
        SetupTriggers();

        // Don't setup visuals while held
        if (m_isBeingHeld)
        {
            return;
        }
        
        m_remainingUses = m_dropAfterUses;

        m_trigger = GetComponentInParent<ModItemTrigger>();

        m_rigidBody = gameObject.GetOrAddComponent<Rigidbody>();
        // Built-in gravity is off. While the body is non-kinematic, FixedUpdate applies its own
        // downward acceleration instead.
        m_rigidBody.useGravity = false;
        m_rigidBody.isKinematic = true;
        m_rigidBody.interpolation = RigidbodyInterpolation.Extrapolate;
        m_rigidBody.constraints = RigidbodyConstraints.FreezeRotation;
        m_rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
        // Without an existing wrapper, one is created at the item's current pose.
        if (m_trigger == null)
        {
            // Item hasn't been initialized by ModTransformUtils, so do it now
            CreateItemTrigger();
        }
        else
        {
            // When ModTransformUtils initializes from the saved prefab, set the
            // transform properly
            transform.parent.position = gameObject.transform.position;
            gameObject.transform.localPosition = Vector3.zero;
        }
        
        GameObject itemPrefabGameObject;
        
        // Without a usable item prefab, a default model is loaded synchronously through
        // Addressables, which blocks until it is ready.
        if (ItemPrefab != null && ItemPrefab.PrefabObject != null)
        {
            itemPrefabGameObject = ItemPrefab.PrefabObject;
        }
        else
        {
            // Load default prefab
            itemPrefabGameObject = Addressables.LoadAssetAsync<GameObject>("ModItemDefaultPrefab").WaitForCompletion();
        }
        
        GameObject droppedItemPrefabGameObject;
        
        if (DroppedItemPrefab != null && DroppedItemPrefab.PrefabObject != null)
        {
            droppedItemPrefabGameObject = DroppedItemPrefab.PrefabObject;
        }
        else
        {
            // Fallback to regular loaded prefab
            droppedItemPrefabGameObject = itemPrefabGameObject;
        }
        
        if (!m_hasInstantiatedVisuals)
        {
            // The dropped model uses the separate dropped prefab only when m_uniqueDropPrefab is
            // set. Otherwise both models come from the item prefab.
            m_droppedItemGO = m_uniqueDropPrefab ? Instantiate(droppedItemPrefabGameObject, transform) : Instantiate(itemPrefabGameObject, transform);
            m_droppedItemGO.SetLayer(LayerMask.NameToLayer("WorldCameraIgnore"));
            if (ItemType != ModItemType.Pickup)
            {
                // don't create additional item models when the item is a pickup
                m_heldItemGO = Instantiate(itemPrefabGameObject, transform);
                m_heldItemGO.SetLayer(LayerMask.NameToLayer("WorldCameraIgnore"));
                m_heldItemGO.SetActive(false);
            }
            
            m_hasInstantiatedVisuals = true;

            // Solid colliders on the instantiated models are removed, leaving the wrapper trigger
            // and the throw collider as the item's physical shape. Trigger colliders are kept.
            List<Collider> colliders = new List<Collider>(m_droppedItemGO.GetComponentsInChildren<Collider>());
            if (m_heldItemGO != null)
            {
                colliders.AddRange(m_heldItemGO.GetComponentsInChildren<Collider>());
            }

            // Don't allow instantiated objects to have colliders, let ItemTrigger handle this
            foreach (Collider c in colliders)
            {
                // keep trigger colliders enabled
                if (!c.isTrigger)
                {
                    Destroy(c);
                }
            }

            // create and compute the bounding box for the model
            Bounds modelBounds = new Bounds();
            // Bounds start from the first MeshRenderer and grow to enclose each further one. If
            // the dropped model has no MeshRenderer, the bounds stay at zero size around the world
            // origin.
            MeshRenderer[] meshrenderers = m_droppedItemGO.GetComponentsInChildren<MeshRenderer>();
            for(int i = 0; i < meshrenderers.Length; i++)
            {
              if(i == 0)
              {
                modelBounds = meshrenderers[i].bounds;
              }
              else
              {
                modelBounds.Encapsulate(meshrenderers[i].bounds);
              }
            }

            Vector3 center = modelBounds.center;
            Vector3 size = modelBounds.size;

            GameObject bc = new GameObject("Collider", typeof(BoxCollider));
            bc.transform.SetParent(transform, worldPositionStays: true);
            bc.transform.localPosition = Vector3.zero;
            bc.transform.localRotation = Quaternion.identity;
            bc.layer = 22; // Layer 22 == Item
            
            m_throwCollider = bc.GetComponent<BoxCollider>();
            // Renderer bounds are in world space, so subtracting the item's position turns the
            // center into an offset. Example: bounds centered at (5, 1.5, 3) with the item at (5,
            // 1, 3) give a local center of (0, 0.5, 0). Rotation and scale are not applied.
            m_throwCollider.center = center - transform.position;
            m_throwCollider.size = size;

            // disable the collider, only enable after the item is thrown
            m_throwCollider.enabled = false;
        }
    }
    
    /// <summary>
    /// Inserts a new ModItemTrigger object between the item and its current parent, at the item's
    /// pose. SetParent keeps the item's world position.
    /// </summary>
    private void CreateItemTrigger()
    {
        GameObject p = new GameObject("ModItemTrigger");
        p.transform.SetParent(transform.parent);
        p.transform.SetPositionAndRotation(transform.position, transform.rotation);
        transform.SetParent(p.transform);
        m_trigger = p.AddComponent<ModItemTrigger>();
        m_trigger.SetItem(this);
        if (m_throwCollider != null)
        {
            // The throw collider does not exist yet on the first SetupForUse call, where its layer
            // is set at creation, so this only applies on later calls such as from StopThrowing.
            m_throwCollider.gameObject.layer = 22; // Layer 22 == Item
        }
    }

    public override void OnDestroy()
    {
        // The attached WeaponComponent is destroyed together with the item, and the item leaves
        // the registry.
        ModDestroy(m_weaponComponent);
        ActiveItems.Remove(this);
        base.OnDestroy();
    }

    public static bool AreWeaponsAvailable()
    {
        foreach (var item in ActiveItems)
        {
            // An item counts as available when it is a weapon that nobody holds, whether it is
            // resting or still flying after a throw.
            if (item != null && item.ItemType == ModItemType.Weapon && !item.m_isBeingHeld)
            {
                return true;
            }
        }

        return false;
    }
    
    public static ModItem GetClosestAvailableWeapon(SimpleModPlayer player)
    {
        float closestDist = float.MaxValue;
        ModItem closestWeapon = null;
        
        foreach (var item in ActiveItems)
        {
            if (item != null && item.ItemType == ModItemType.Weapon && !item.m_isBeingHeld)
            {
                // Squared distance keeps the same ordering as true distance without a square root.
                // Ties keep the earlier registry entry, and the result is null when no weapon
                // qualifies.
                float dist = (player.transform.position - item.transform.position).sqrMagnitude;
                if (closestWeapon == null || dist < closestDist)
                {
                    closestDist = dist;
                    closestWeapon = item;
                }
            }
        }

        return closestWeapon;
    }
    

    public static ModItemSlot GetDefaultSlotForItemType(ModItemType itemType)
    {
        // Carried and Weapon map to the right hand, and Worn maps to the back. Every other type,
        // such as Pickup, also falls back to the right hand.
        switch (itemType)
        {
            case ModItemType.Carried:
            case ModItemType.Weapon:
                return ModItemSlot.RightHand;
            case ModItemType.Worn:
                return ModItemSlot.Back;
        }

        return ModItemSlot.RightHand;
    }
    
    public ModItemSlot GetItemSlot()
    {
        // An explicit slot wins. Only Default is resolved from the item type.
        if (ItemSlot == ModItemSlot.Default)
        {
            return GetDefaultSlotForItemType(ItemType);
        }

        return ItemSlot;
    }
    
    public int GetRemainingUses()
    {
        return m_remainingUses;
    }

    // Run on server and client
    public void Update()
    {
        // While a held gun fires continuously, it is re-aimed from the holder's shot direction
        // every frame, limited to the weapon's scan range.
        if (m_itemType == ModItemType.Weapon && WeaponType == WeaponItemUsage.Gun && m_weaponComponent.IsFiring && (m_holdingPlayer != null))
        {
            int layerMask = 3329;
            Quaternion dir = m_holdingPlayer.GetShotDirection(transform.position, layerMask, m_weaponComponent.WeaponInfo.scanInfo.range);
            m_weaponComponent.UpdateWeaponFire(transform.position, dir);
        }
    }

    // Run on server and client
    private void FixedUpdate()
    {
        // Runs only while the item is thrown, since the body is kinematic otherwise. 25 units per
        // second squared is applied regardless of mass.
        if (m_rigidBody != null && !m_rigidBody.isKinematic)
        {
            m_rigidBody.AddForce(Vector3.down * 25, ForceMode.Acceleration);
        }
    }

    public void UpdateHeld(SimpleModPlayer player)
    {
        // Each call adds the frame time to both timers.
        m_heldActionTimer += Time.deltaTime;
        m_totalHeldTime += Time.deltaTime;
        
        // Subtracting the interval keeps the overshoot. Example: with a 1 second interval and the
        // timer at 1.02, the trigger fires and 0.02 remains. A call fires at most once, and an
        // interval of zero or less fires on every call.
        if (m_heldActionTimer >= SecondsBetweenHeldAction)
        {
            m_heldActionTimer -= SecondsBetweenHeldAction;
            OnWhileHeldTrigger.ForceExecute(new ModEvent(){
                EventType = ModEventType.None,
                Source = player,
                Receiver = this
            });
        }

        // Past the limit, the force-drop callback is raised on every call until DropItem resets
        // m_totalHeldTime. The comparison is strictly greater than.
        if (AutoDropAfterTime && m_totalHeldTime > DropAfterTime)
        {
            OnForceDropItem?.Invoke(this);
        }
    }
    
    public bool UseItem(SimpleModPlayer player)
    {
        bool wasUsed = false;
        // Nothing happens until Cooldown seconds have passed since the last successful use.
        if (Time.time - m_lastUseTime >= Cooldown)
        {
            if (m_itemType == ModItemType.Weapon && WeaponType == WeaponItemUsage.Gun)
            {
                // Because && binds before ||, projectile guns fire on every use, while beam guns
                // fire only when not already firing.
                if (m_weaponComponent.WeaponInfo.weaponHitType == WeaponHitType.Projectile 
                    || m_weaponComponent.WeaponInfo.weaponHitType == WeaponHitType.Beam && !m_weaponComponent.IsFiring)
                {
                    int layerMask = 3329;
                    // Random.Range with int arguments excludes its maximum, so the seed lies in 0
                    // to 65534. It travels with the relayed event, so every receiver gets the same
                    // value.
                    RelayFireEvent(transform.position, player.GetShotDirection(transform.position, layerMask, m_weaponComponent.WeaponInfo.scanInfo.range), (ushort)UnityEngine.Random.Range(0, UInt16.MaxValue));
                    wasUsed = true;
                }
            }
            
            // Any non-Worn item counts as used, including a beam gun that was already firing. A
            // Worn item can never be a gun, so it never counts as used here.
            if (m_itemType != ModItemType.Worn)
            {
                wasUsed = true;
            }

            if (wasUsed)
            {
                // Uses are consumed and the cooldown restarts only on success. The designer use
                // trigger then runs locally.
                m_remainingUses--;
                m_lastUseTime = Time.time;
                OnUseTrigger.ForceExecute(new ModEvent(){
                    EventType = ModEventType.None,
                    Source = player,
                    Receiver = this
                });
            }
        }

        return wasUsed;
    }

    public void NotUsingItem(SimpleModPlayer player)
    {
        // Stopping goes through the board relay, so the stop reaches other participants as well as
        // this one.
        if (m_weaponComponent.IsFiring)
        {
            RelayStopEvent();
        }
    }
    
    public void PickupItem(SimpleModPlayer player, bool destroyAfterPickup = false)
    {
        //Reset throw variables
        StopThrowing();
        
        m_isBeingHeld = true;
        if (m_droppedItemGO != null)
        {
            m_droppedItemGO.SetActive(!m_isBeingHeld);
        }
        if (m_heldItemGO != null)
        {
            m_heldItemGO.SetActive(m_isBeingHeld);
        }
        
        // Capture to use for animation reference
        m_holdingPlayer = player;
        // The designer pickup trigger runs only where the player is owned, so its actions run from
        // one place rather than on every participant. The sound plays everywhere.
        if (player.IsOwner)
        {
            m_onPickupTrigger.ForceExecute(new ModEvent(){
                EventType = ModEventType.None,
                Source = player,
                Receiver = this
            });
        }

        AudioSystem.PlayOneShot(GetPickupClip(m_pickupSoundType), player.transform.position, 0.9f, AudioRolloffMode.Linear, 5f, 15f, 0.25f);
        
        Destroy(m_trigger.gameObject);

        if (destroyAfterPickup)
        {
            MarkAsDestroyed();
        }
    }

    private void MarkAsDestroyed()
    {
      // The item is deactivated and flagged through ModTransform rather than destroyed. DropItem
      // checks that flag to ignore later drops.
      ActiveItems.Remove(this);
      if(TryGetComponent(out ModTransform modTransform))
      {
        modTransform.MarkAsDestroyed();
      }
      else
      {
        Debug.LogWarning($"Couldn't access ModTransform on item {gameObject} when trying to Mark As Destroyed");
      }
      gameObject.SetActive(false);
    }

    public void DropItem(Vector3 startPosition, Vector3 velocity, SimpleModPlayer player, bool destroy)
    {
        // An item already marked as destroyed ignores further drops.
        if(TryGetComponent(out ModTransform modTransform) && modTransform.IsDestroyed())
        {
          return;
        }

        // The weapon is stopped locally here rather than through RelayStopEvent.
        if (m_weaponComponent.IsFiring)
        {
            m_weaponComponent.StopWeapon();
        }
        
        m_holdingPlayer = null;

        // The holder reference is already cleared at this point, so the drop trigger gets the
        // player only through the event's Source.
        if (player.IsOwner)
        {
            m_onDropTrigger.ForceExecute(new ModEvent(){
                EventType = ModEventType.None,
                Source = player,
                Receiver = this
            });
        }

        // Items set to vanish, or dropped with destroy set, are marked destroyed and skip the
        // throw. Their timers and uses are not reset.
        if (DisappearWhenDropped || destroy)
        {
            MarkAsDestroyed();
            return;
        }

        m_totalHeldTime = 0;
        m_remainingUses = m_dropAfterUses;
        m_isBeingHeld = false;
        // The item returns to the minigame root with a level rotation before being thrown.
        transform.parent = GameManager.Minigame.Root.transform;
        transform.rotation = Quaternion.identity;
        
        if (m_droppedItemGO != null)
        {
            m_droppedItemGO.SetActive(!m_isBeingHeld);
        }

        if (m_heldItemGO != null)
        {
            m_heldItemGO.SetActive(m_isBeingHeld);
        }
        
        Throw(startPosition, velocity);
    }

    private void Throw(Vector3 startPosition, Vector3 velocity)
    {
        transform.position = startPosition;
        m_thrown = true;
        m_throwCollider.enabled = true;
        m_rigidBody.isKinematic = false;
        // The velocity is cleared first, and a VelocityChange force then sets the velocity to
        // exactly the given vector, whatever the body's mass.
        m_rigidBody.velocity = Vector3.zero;
        m_rigidBody.AddForce(velocity, ForceMode.VelocityChange);
    }

    // NOTE: collision events don't run client side for remote objects
    public void OnCollisionEnter(Collision c)
    {
        HandleThrownItemCollision(c);
    }
    public void OnCollisionStay(Collision c)
    {
        HandleThrownItemCollision(c);
    }

    private void HandleThrownItemCollision(Collision collision)
    {
        // Kinematic means the item is not in flight, so contacts are ignored.
        if (m_rigidBody.isKinematic)
        {
            return;
        }
        
        for (int i = 0; i < collision.contacts.Length; i++)
        {
            var c = collision.GetContact(i);
            // A dot product above 0.5 means the contact normal is within 60 degrees of straight
            // up. Floors and gentle slopes therefore stop the throw, while walls and steep faces
            // do not.
            if (Vector3.Dot(c.normal, Vector3.up) > 0.5f)
            {
                // Landing on another item does not stop the throw, so dropped items keep moving
                // off each other.
                if (collision.collider.gameObject.layer != 22)
                {
                    // Item Layer
                    StopThrowing();
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// This does nothing unless a throw is in progress. Otherwise it freezes the body, hides the
    /// throw collider, and wraps the item in a new trigger where it landed.
    /// </summary>
    private void StopThrowing()
    {
        if (m_thrown)
        {
            m_thrown = false;
            m_throwCollider.enabled = false;
            m_rigidBody.velocity = Vector3.zero;
            m_rigidBody.angularVelocity = Vector3.zero;
            m_rigidBody.isKinematic = true;
            CreateItemTrigger();
        }
    }

    public void OnEvent(ModEvent modEvent)
    {
        // Confirmed weapon hits are sent back through the board to internal index 6, so
        // DoInternalEvent passes them to the weapon component.
        if (modEvent.EventType == ModEventType.ConfirmWeaponHit)
        {
            GameManager.Board.ExecuteTriggerAndRelayEvent(m_confirmHitIndex, modEvent, true);
        }
    }

    public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
    {
        // Indexes 0 to 3 run designer triggers, and higher indexes go to the internal weapon
        // events.
        if (triggerIndex < m_eventTriggerCount)
        {
            ModLogicTrigger trigger = GetItemTriggerByIndex(triggerIndex);
            // If an event arrives before setup, the triggers are bound lazily and a warning is
            // logged, so the actions still run.
            if (!trigger.IsSetup)
            {
                Debug.LogWarning($"<color=red>Had to set up triggers for ModItem {this.gameObject.name} in OnExecuteTrigger</color>");
                SetupTriggers();
            }
            trigger?.RunActionsLocal(modEvent);
        }
        else
        {
            DoInternalEvent(modEvent, triggerIndex);
        }
    }

    public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
        // Only designer triggers have queued actions. Action requests for internal indexes are
        // ignored.
        if (triggerIndex < m_eventTriggerCount)
        {
            ModLogicTrigger trigger = GetItemTriggerByIndex(triggerIndex);
            if (!trigger.IsSetup)
            {
                Debug.LogWarning($"<color=red>Had to set up triggers for ModItem {this.gameObject.name} in OnExecuteAction</color>");
                SetupTriggers();
            }
            trigger?.QueueActionLocal(modEvent, actionIndex);
        }
    }

    private void RelayFireEvent(Vector3 origin, Quaternion direction, ushort seed)
    {
        // Source and Receiver are both this item. The hit is decided by the client that fired.
        WeaponFireEvent ev = new WeaponFireEvent()
        {    
            Source = this, 
            Receiver = this,
            Origin = origin,
            Direction = direction,
            Seed = seed,
            HitDecider = WeaponHitDecider.SourceClient,
            IsSourceClient = true
        };
        // The board executes index 4 and relays it, which ends in DoInternalEvent starting the
        // weapon.
        GameManager.Board.ExecuteTriggerAndRelayEvent(m_fireTriggerIndex, ev, true);
    }

    private void RelayStopEvent()
    {
        ModEvent ev = new ModEvent()
        {    
            Source = this, 
            Receiver = this,
            EventType = ModEventType.WeaponStop
        };
        GameManager.Board.ExecuteTriggerAndRelayEvent(m_stopWeaponIndex, ev, true);
    }

    private void DoInternalEvent(ModEvent modEvent, ushort triggerIndex)
    {
        if (triggerIndex == m_fireTriggerIndex)
        {
            // The 'as' casts yield null for an event of the wrong type. The holder is also null
            // once the item has been dropped.
            m_weaponComponent.FireWeapon(modEvent as WeaponFireEvent, m_holdingPlayer);
        }
        else if (triggerIndex == m_stopWeaponIndex)
        {
            m_weaponComponent.StopWeapon();
        }
        else if (triggerIndex == m_confirmHitIndex)
        {
            m_weaponComponent.ConfirmHit(modEvent as ConfirmHitEvent, m_holdingPlayer);
        }
    }

    private ModLogicTrigger GetItemTriggerByIndex(ushort triggerIndex)
    {
        // Only 0 to 3 map to triggers. Other values log an error and return null.
        switch (triggerIndex)
        {
            case 0:
                return m_onPickupTrigger;
            case 1:
                return m_onDropTrigger;
            case 2:
                return m_onUseTrigger;
            case 3:
                return m_onWhileHeldTrigger;
        }

        Debug.LogError($"GetItemTriggerByIndex {triggerIndex} failed, no such trigger");
        return null;
    }
    
    public ItemHoldAnimation GetActualItemHoldAnimation()
    {
        // Only DefaultForItemType is resolved. Guns use the two-handed pose and every other case
        // uses the one-handed carry.
        if (ItemHoldAnimation == ItemHoldAnimation.DefaultForItemType)
        {
            switch (m_itemType)
            {
                case ModItemType.Carried:
                    return ItemHoldAnimation.OneHandedCarry;
                case ModItemType.Weapon:
                    if (WeaponType == WeaponItemUsage.Gun)
                    {
                        return ItemHoldAnimation.TwoHandedWeapon;
                    }
                    // default to one handed for non-gun weapons
                    return ItemHoldAnimation.OneHandedCarry;
                case ModItemType.Worn:
                    return ItemHoldAnimation.OneHandedCarry;
                default:
                    return ItemHoldAnimation.OneHandedCarry;
            }
        }
        return ItemHoldAnimation;
    }

    public int GetNetID()
    {
        // NetworkID converts implicitly to int here. Without an ID, for example outside play mode,
        // the result is int.MinValue after a warning.
        if (m_netID != null)
        {
            return m_netID;
        }
        Debug.LogWarning("<color=yellow>Item on gameobject Net ID was null! This should be alright as it's probably just used for logging atm. It's likely that this object has been destroyed.</color>");
        return int.MinValue;
    }

    public SimpleModPlayer GetHoldingPlayer()
    {
        return m_holdingPlayer;
    }

    /// <summary>
    /// Runs once before the first scene loads, blocking on each Addressables load so the clips
    /// exist before any pickup.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void LoadPickupSounds()
    {
        m_generic = Addressables.LoadAssetAsync<AudioClip>("fcca99a8-6fe4-4ff6-9f6f-094dd41c9bc7").WaitForCompletion();
        m_equipArmor = Addressables.LoadAssetAsync<AudioClip>("c647634b-4723-4581-9bad-966e902226b6").WaitForCompletion();
        m_gunEquip = Addressables.LoadAssetAsync<AudioClip>("86a3df51-6927-4699-99be-54e50a3c655b").WaitForCompletion();
        m_shotgunReload = Addressables.LoadAssetAsync<AudioClip>("4dc0ff3a-ca26-4192-920e-5e31b45e7450").WaitForCompletion();
        m_swordUnsheathe = Addressables.LoadAssetAsync<AudioClip>("171fe153-51b6-4b0f-b23a-00c30351712f").WaitForCompletion();
    }

    private AudioClip GetPickupClip(PickupSFX sfxType)
    {
        switch (sfxType)
        {
            // Default sound by type: Carried uses generic, gun weapons use the gun clip, other
            // weapons and Worn items use the armor clip, and anything else, such as Pickup, uses
            // generic.
            case PickupSFX.DefaultForItemType:
                if (m_itemType == ModItemType.Carried)
                {
                    return m_generic;
                }
                else if (m_itemType == ModItemType.Weapon)
                {
                    if (m_weaponType == WeaponItemUsage.Gun)
                    {
                        return m_gunEquip;
                    }
                    else
                    {
                        return m_equipArmor;
                    }
                }
                else if (m_itemType == ModItemType.Worn)
                {
                    return m_equipArmor;
                }
                return m_generic;
            case PickupSFX.Generic:
                return m_generic;
            case PickupSFX.EquipArmor:
                return m_equipArmor;
            case PickupSFX.GunEquip:
                return m_gunEquip;
            case PickupSFX.ShotgunReload:
                return m_shotgunReload;
            case PickupSFX.SwordUnsheathe:
                return m_swordUnsheathe;
            
        }
        // Values not listed above also fall back to the generic clip.
        return m_generic;
    }
}
