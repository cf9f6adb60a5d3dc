using ModSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;
using WELLAVIO.Net;
#if UNITY_EDITOR
using ModSystem.Logic;
using UnityEditor;
#endif

public class ModItemTrigger : MonoBehaviour
{
    private SphereCollider m_collider;
    private ModItem m_item;
    private SimpleAnimator m_simpleAnimator;
    private ParticleSystem m_particleSystem;
    private GameObject m_lootSignal;
    private float m_cooldownBeforeCanBeTriggered = 0.1f;

    private void Setup()
    {
        gameObject.SetLayer(LayerMask.NameToLayer("WorldCameraIgnore"));

        m_collider = gameObject.GetOrAddCollider<SphereCollider>();
        m_collider.isTrigger = true;

        m_simpleAnimator = gameObject.GetOrAddComponent<SimpleAnimator>();
        m_item.transform.rotation = Quaternion.Euler(0f, 0f, 15f);

        SimpleAnimationLayer positionLayer = new SimpleAnimationLayer()
        {
            AnimationType = SimpleAnimationType.Position,
            AnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)),
            AnimationAxis = Vector3.up * 0.1f,
            AnimationSpeed = 0.6f
        };
        SimpleAnimationLayer rotationLayer = new SimpleAnimationLayer()
        {
            AnimationType = SimpleAnimationType.Rotation,
            AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f),
            AnimationAxis = Vector3.up,
            AnimationSpeed = 0.1f
        };

        m_simpleAnimator.AddAnimationLayer(positionLayer);
        m_simpleAnimator.AddAnimationLayer(rotationLayer);

        Color beaconColor = Color.white;
        float alpha = 38.0f / 255.0f;
        if (m_item.ItemBeaconColor == ItemBeaconColorMode.Default)
        {
            switch (m_item.ItemType)
            {
                case ModItemType.Carried:
                    beaconColor = new Color(0.3966093f, 0f, 1f, alpha);
                    break;
                case ModItemType.Weapon:
                    beaconColor = new Color(1f, 0.4559606f, 0f, alpha);
                    break;
                case ModItemType.Worn:
                    beaconColor = new Color(0.1440011f, 1f, 0f, alpha);
                    break;
                case ModItemType.Pickup:
                    beaconColor = new Color(32.0f / 255.0f, 83.0f / 255.0f, 232.0f / 255.0f, alpha);
                    break;
                default:
                    break;
            }
        }
        else
        {
            beaconColor = m_item.CustomItemBeaconColor;
            beaconColor.a = alpha;
        }

        m_lootSignal = Addressables.InstantiateAsync("Effects/MOD_FX_LootSignal", null, false, true).WaitForCompletion();
        m_lootSignal.transform.SetParent(transform, false);
        m_lootSignal.transform.localScale = Vector3.one * 0.5f;

        m_lootSignal.GetComponentInChildren<LootSignal>().SetColor(beaconColor);
        beaconColor.a = 1.0f;
        m_particleSystem = m_lootSignal.GetComponentInChildren<ParticleSystem>();
        ParticleSystem.MainModule main = m_particleSystem.main;
        main.startColor = beaconColor;
    }

    private void Update()
    {
        if(m_cooldownBeforeCanBeTriggered > 0f)
        {
            m_cooldownBeforeCanBeTriggered -= Time.unscaledDeltaTime;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if(NetSystem.IsServer && m_cooldownBeforeCanBeTriggered <= 0f)
        {
            if (other.gameObject.TryGetComponent(out SimpleModPlayer player))
            {
                player.TryGiveItem(m_item, true);
            }
        }
    }

    public void SetItem(ModItem item)
    {
        m_item = item;
        Setup();
    }

    private void OnDestroy()
    {
        Destroy(m_lootSignal);
    }
}
