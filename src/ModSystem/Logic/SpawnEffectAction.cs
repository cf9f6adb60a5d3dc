/*
 * Spawns a particle prefab and a random matching sound at a target's position, both chosen by the
 * configured SpawnEffectType. Assets are loaded once into two static arrays indexed by the enum's
 * integer value, either before the first scene loads or on first use. ExecuteOnTarget plays the
 * effect locally and then passes the same position and type to the board's relay. The static
 * SpawnEffect can also be called directly with any position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ModSystem.Logic
{
    [ModWikiPageURL( "https://workshop.partygame.example/wiki/Spawn_Effect_Action" )]
    [ModActionMeta( "Spawn Effect", IconType.Particles, IconColor.BoolPurple, "Spawn an effect on a target.", ActionCategory.Visuals, PummelModTypeFlags.All, AdditionalActionUsageFlags.None )]
    [System.Serializable]
    public class SpawnEffectAction : TargetAction
    {
        [SerializeField]
        private SpawnEffectType m_effectType = SpawnEffectType.Blood;

        public override ModActionRunMode ActionRunMode => ModActionRunMode.Origin;

        public SpawnEffectAction() : base( ModActionType.SpawnEffect )
        {
        }

        protected override void ExecuteOnTarget( Component component )
        {
            // Null components and missing transforms are skipped silently, so a broken target
            // gives no effect and no relay.
            if (component == null)
                return;
            Transform transform = component.transform;
            if (transform == null)
                return;
            SpawnEffect( transform.position, m_effectType );
            GameManager.Board.RelaySpawnEffect( transform.position, m_effectType );
        }

        /// <summary>
        /// Setup is called first because this static method may be reached before the load-time
        /// hook, and the guard inside makes repeat calls return at once. When blood effects are off
        /// in settings, blood spawns neither particles nor sound.
        /// </summary>
        public static void SpawnEffect( Vector3 position, SpawnEffectType type )
        {
            Setup();
            if (type == SpawnEffectType.Blood && !Settings.BloodEffects)
                return;
            // The enum value is the array index, so the slots filled in Setup must follow the
            // enum's order.
            int index = (int) type;
            GameObject m_destroyEffect = m_destroyEffects[index];
            if (m_destroyEffect != null)
                Object.Instantiate( m_destroyEffect, position, Quaternion.identity );
            List<AudioClip> m_audioClip = m_audioClips[index];
            if (m_audioClip != null && m_audioClip.Count > 0 )
            {
                // Integer Range excludes its upper bound, so with four wood sounds the index is 0
                // to 3, each equally likely.
                int index2 = Random.Range( 0, m_audioClip.Count );
                AudioSystem.PlayOneShot( m_audioClip[index2], position, 1f, AudioRolloffMode.Logarithmic, 10f, 100f, 0.1f );
            }
        }

        private static bool m_setup = false;
        private static GameObject[] m_destroyEffects;
        private static List<AudioClip>[] m_audioClips;
        /// <summary>
        /// Unity calls this before the first scene loads, and SpawnEffect calls it again. The flag
        /// is set before any loading, so every later call returns without reloading.
        /// </summary>
        [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad )]
        private static void Setup()
        {
            if (m_setup)
                return;
            m_setup = true;
            // Both arrays are sized to the number of enum values. Slots not assigned below stay
            // null, and the null checks in SpawnEffect skip them.
            var SpawnEffectTypes = System.Enum.GetValues( typeof( SpawnEffectType ) );
            m_destroyEffects = new GameObject[SpawnEffectTypes.Length];
            m_audioClips = new List<AudioClip>[SpawnEffectTypes.Length];
            // Wood Explosion
            m_destroyEffects[0] = Addressables.LoadAssetAsync<GameObject>( "Effects/MOD_FX_WoodExplosion" ).WaitForCompletion();
            // Blood
            m_destroyEffects[1] = Addressables.LoadAssetAsync<GameObject>( "Effects/MOD_FX_Blood" ).WaitForCompletion();
            // Explosion
            m_destroyEffects[2] = Addressables.LoadAssetAsync<GameObject>( "Effects/MOD_FX_Explosion" ).WaitForCompletion();
            // Confetti
            m_destroyEffects[3] = Addressables.LoadAssetAsync<GameObject>( "Effects/MOD_FX_Confetti" ).WaitForCompletion();
            // Sparkles
            m_destroyEffects[4] = Addressables.LoadAssetAsync<GameObject>( "Effects/MOD_FX_Sparkles" ).WaitForCompletion();
            // Wood Explosion - 4 sounds
            var woodExplosionSounds = new List<AudioClip>
            {
                Addressables.LoadAssetAsync<AudioClip>( "173c09fb-7dbd-41d1-bd2e-f50cb30574bc" ).WaitForCompletion(),
                Addressables.LoadAssetAsync<AudioClip>( "Sounds/BL_MOD_WoodExplosion_02" ).WaitForCompletion(),
                Addressables.LoadAssetAsync<AudioClip>( "Sounds/BL_MOD_WoodExplosion_03" ).WaitForCompletion(),
                Addressables.LoadAssetAsync<AudioClip>( "Sounds/BL_MOD_WoodExplosion_04" ).WaitForCompletion()
            };
            m_audioClips[0] = woodExplosionSounds;
            // Blood - 1 sound
            var bloodSounds = new List<AudioClip>
            {
                Addressables.LoadAssetAsync<AudioClip>( "f68ea2b4-e69b-48bb-a352-b9e1a2c07581" ).WaitForCompletion()
            };
            m_audioClips[1] = bloodSounds;
            // Explosion - 2 sounds
            var explosionSounds = new List<AudioClip>
            {
                Addressables.LoadAssetAsync<AudioClip>( "d5cbae0f-fa83-4bd0-84a4-6f65b60637b6" ).WaitForCompletion(),
                Addressables.LoadAssetAsync<AudioClip>( "Sounds/BL_MOD_Explosion_02" ).WaitForCompletion()
            };
            m_audioClips[2] = explosionSounds;
            // Confetti - 1 sound
            var confettiSounds = new List<AudioClip>
            {
                Addressables.LoadAssetAsync<AudioClip>( "1d67aa30-4296-4b41-8b84-737de8e4219f" ).WaitForCompletion()
            };
            m_audioClips[3] = confettiSounds;
            // Sparkles - 1 sound
            var sparkleSounds = new List<AudioClip>
            {
                Addressables.LoadAssetAsync<AudioClip>( "10a663ec-e461-4711-8db8-4aadbc86aeb5" ).WaitForCompletion(),
            };
            m_audioClips[4] = sparkleSounds;
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            // The enum passes through the inspector as an int and is cast back.
            m_effectType = (SpawnEffectType) ModEditorGui.InputEnum( "Type", typeof( SpawnEffectType ), (int) m_effectType );
        }

        protected override string GetAdvancedTargetLabel()
        {
            return "Transforms";
        }

        protected override System.Type GetAcceptedTargetType()
        {
            return typeof( Transform[] );
        }
    }
}
