/*
 * Defines a chat manager whose members all come from PlatformChatManager.
 */
using UnityEngine;

public class SwitchChatManager : PlatformChatManager
{
}
