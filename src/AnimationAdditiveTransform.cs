using UnityEngine;

public class AnimationAdditiveTransform : MonoBehaviour
{
    [SerializeField] private Vector3 m_position;
    [SerializeField] private Vector3 m_rotation;

    /// <summary>
    /// Runs after animation has written this frame's pose, so the offset lands on top of it rather
    /// than being overwritten.
    /// </summary>
    private void LateUpdate()
    {
        transform.position += m_position;
        transform.rotation *= Quaternion.Euler(m_rotation);
    }
}
