/*
 * Defines a Unity component with no fields or methods beyond those of MonoBehaviour.
 */
using WELLAVIO.Net;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PS4EnterButtonAssignment : MonoBehaviour
{
}
