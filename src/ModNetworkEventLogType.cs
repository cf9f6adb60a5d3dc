/// <summary>
/// What a ModNetworkEventLog entry records happening to a mod event.
/// </summary>
public enum ModNetworkEventLogType
{
    Relaying,
    Receiving,
    RunningTrigger,
    RunningAction,
    QueueingAction,
    Error,
    StoppingEarly
}
