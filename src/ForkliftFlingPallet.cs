/*
 * Animates a pallet dropping into place and, once scored, arcing into a bin before destroying
 * itself. Start plays the drop. The controller calls Setup right after spawning and
 * AnimateTowardsBin when the pallet is scored. Update drives the landing squash and the fling arc
 * frame by frame.
 */
using UnityEngine;

public class ForkliftFlingPallet : MonoBehaviour
{
    public byte NetworkId { get; private set; }

    public byte Score { get; private set; }

    private BoxCollider m_boxCollider;

    private readonly float m_maxFlingHeight = 10f;

    private readonly float m_flingAnimationDuration = 1.5f;

    private readonly float m_fallAnimationDuration = 0.8f;

    [SerializeField]
    private ParticleSystem m_dustParticleSystem;

    private bool m_isAnimatingFling;

    private float m_flingAnimationProgress;

    private Vector3 m_originalPosition;

    private Vector3 m_targetPosition;

    private Transform m_binTransform;

    private bool m_isAnimatingFall;

    private float m_fallAnimationProgress;

    private bool m_hasPlayedLandingDust;

    private void Start()
    {
        m_boxCollider = GetComponent<BoxCollider>();
        DoFallAnimation();
    }

    private void DoFallAnimation()
    {
        m_boxCollider.enabled = false;
        m_originalPosition = base.transform.position;
        // Starts 20 units above its spot and stretched, then tweens to world y 0 over 0.8 seconds;
        // the collider stays off until the tween completes.
        base.transform.position = m_originalPosition + Vector3.up * 20f;
        m_isAnimatingFall = true;
        base.transform.localScale = new Vector3(0.8f, 1.3f, 0.8f);
        base.transform.LeanMoveY(0f, m_fallAnimationDuration).setEaseInQuad().setOnComplete(delegate
        {
            m_boxCollider.enabled = true;
        });
    }

    public void Setup(byte networkId, byte score)
    {
        NetworkId = networkId;
        Score = score;
    }

    public void AnimateTowardsBin(Transform target)
    {
        // this == null uses Unity's destroyed-object check, and a null collider means Start has
        // not run yet; either case skips the fling.
        if (this == null || m_boxCollider == null)
        {
            return;
        }

        m_boxCollider.enabled = false;
        m_flingAnimationProgress = 0f;
        m_originalPosition = base.transform.position;
        m_targetPosition = target.position;
        m_isAnimatingFling = true;
        m_binTransform = target;
    }

    private void Update()
    {
        if (m_isAnimatingFall)
        {
            // Progress reaches 1 after the same 0.8 seconds as the drop tween, triggering the dust
            // and a one-time squash and rebound.
            m_fallAnimationProgress += Time.deltaTime / m_fallAnimationDuration;
            if (!m_hasPlayedLandingDust && m_fallAnimationProgress >= 1f)
            {
                m_dustParticleSystem.Play();
                m_hasPlayedLandingDust = true;
                base.transform.LeanScale(new Vector3(1.2f, 0.7f, 1.2f), 0.1f).setEaseOutQuad().setOnComplete(delegate
                {
                    base.transform.LeanScale(new Vector3(1f, 1f, 1f), 0.05f).setEaseInQuad();
                });
            }
        }

        if (m_isAnimatingFling)
        {
            m_flingAnimationProgress += Time.deltaTime / m_flingAnimationDuration;
            Vector3 groundPosition = Vector3.LerpUnclamped(m_originalPosition, m_targetPosition, m_flingAnimationProgress);
            // A parabola that is 0 at progress 0 and 1 and peaks at 10 at 0.5: at the ends, -40 *
            // 0.25 + 10 = 0.
            float height = -40f * Mathf.Pow(m_flingAnimationProgress - 0.5f, 2f) + m_maxFlingHeight;
            base.transform.position = new Vector3(groundPosition.x, height, groundPosition.z);
            // Once past progress 1, the bin is shaken and the pallet destroyed.
            if (m_flingAnimationProgress > 1f)
            {
                m_binTransform.rotation = Quaternion.identity;
                m_binTransform.LeanRotateX(10f, 0.4f).setEaseShake();
                m_binTransform.LeanRotateZ(5f, 0.2f).setEaseShake();
                Object.Destroy(base.gameObject);
            }
        }
    }
}
