using System.Collections;
using System.IO;

/// <summary>
/// Something that stays on the board across turns and runs at set moments of the game (the end of
/// each turn …). It saves its state with the game and is removed once it reports that it is done.
/// </summary>
public abstract class PersistentItem
{
    /// <summary>
    /// Set by Finish once the current event has run.
    /// </summary>
    public bool EventFinished { get; private set; }

    /// <summary>
    /// Set when the item reported that it is done; the board then removes it.
    /// </summary>
    public bool IsDone { get; private set; }

    /// <summary>
    /// Runs the item for the event. The reader carries the event's data, if any.
    /// </summary>
    public abstract IEnumerator DoEvent(PersistentItemEventType type, BinaryReader reader);

    /// <summary>
    /// The item's kind, as in PersistentItemDefinition.
    /// </summary>
    public abstract short PersistentItemID();

    public abstract void Save(BinaryWriter writer);

    public abstract void Load(BinaryReader reader);

    /// <summary>
    /// Called by the item when the event has run; done marks the item for removal.
    /// </summary>
    protected void Finish(PersistentItemEventType type, bool done)
    {
        EventFinished = true;
        IsDone = IsDone || done;
    }

    /// <summary>
    /// Runs one event and waits for the item to finish it.
    /// </summary>
    public IEnumerator RunEvent(PersistentItemEventType type, BinaryReader reader)
    {
        EventFinished = false;
        yield return DoEvent(type, reader);
        while (!EventFinished)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Creates an empty item of the kind.
    /// </summary>
    public static PersistentItem Create(short persistentItemID)
    {
        switch ((PersistentItemDefinition)persistentItemID)
        {
            case PersistentItemDefinition.WeaponsCacheSpawnPersistent:
                return new WeaponsCacheSpawnPersistent();
        }
        return null;
    }
}
