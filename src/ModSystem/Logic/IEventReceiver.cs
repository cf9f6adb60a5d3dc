/*
 * Callbacks for events, triggers and actions; the ushort trigger and action indexes range from 0
 * to 65535.
 */
namespace ModSystem.Logic{
public interface IEventReceiver{
void OnEvent(ModEvent eventInfo);
void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex);
void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex);}}
