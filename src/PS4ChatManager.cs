/// <summary>
/// Adds no members of its own, so all of its behaviour comes from PlatformChatManager.
/// </summary>
public class PS4ChatManager : PlatformChatManager
{
}
