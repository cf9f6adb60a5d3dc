/*
 * Counts ended turns and, on the server, spawns a new weapons cache goal once the count reaches
 * the ruleset's respawn turn limit. Every event calls Finish with whether that limit has been
 * reached; with a limit of 3, the third OnTurnEnded spawns a goal and passes true. Save and Load
 * write and read the count as one 32-bit integer.
 */
using System.Collections;
using System.IO;

public class WeaponsCacheSpawnPersistent : PersistentItem
{
    private int turnCount = 0;

    public int TurnCount { get { return turnCount; } }

    public override IEnumerator DoEvent(PersistentItemEventType type, BinaryReader reader)
    {
        int turns = GameManager.RulesetManager.ActiveRuleset.General.WeaponsCacheRespawnTurns;

        if (type == PersistentItemEventType.OnTurnEnded)
        {
           // Every peer counts the turn, but only the server spawns the goal.
           turnCount++;

            if (WELLAVIO.Net.NetSystem.IsServer && turnCount >= turns)
            {
                GameManager.Board.SpawnNewWeaponGoal(itemIndex: 0);
            }
        }

        Finish(type, turnCount >= turns);

        yield break;
    }

    public override short PersistentItemID()
    {
        return (short)PersistentItemDefinition.WeaponsCacheSpawnPersistent;
    }

    public override void Save(BinaryWriter writer)
    {
        writer.Write(turnCount);
    }

    public override void Load(BinaryReader reader)
    {
        turnCount = reader.ReadInt32();
    }
}
