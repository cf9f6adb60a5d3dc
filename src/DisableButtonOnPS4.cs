/*
 * Empty MonoBehaviour with no members or behaviour.
 */
using UnityEngine;

public class DisableButtonOnPS4 : MonoBehaviour
{
}
