/*
 * Swings the object about its local Y axis, sampling the curve at speed times elapsed time and
 * scaling by magnitude.
 */
using UnityEngine;

public class BannerRotation : MonoBehaviour
{
    [SerializeField]
    protected AnimationCurve m_curve;

    [SerializeField]
    protected float m_speed;

    [SerializeField]
    protected float m_magnitude;

    void Update()
    {
        float yAngle = m_curve.Evaluate(m_speed * Time.time) * m_magnitude;
        transform.localRotation = Quaternion.Euler(0, yAngle, 0);

    }
}
