/*
 * A memberless component; RequireComponent makes Unity keep a CharacterJoint on the same
 * GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterJoint))]
public class EnhancedCharacterJoint : MonoBehaviour
{
}
