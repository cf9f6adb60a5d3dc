using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELLAVIO.Net;

/// <summary>
/// A player's piece on the game board: its health, keys (gold), trophies and item inventory, the
/// space it stands on, its turns (roll, move along the spaces, land) and the interactions it runs.
/// </summary>
public class BoardPlayer : MonoBehaviour
{
    /// <summary>
    /// Health a player starts with and is healed up to, and the keys it starts with.
    /// </summary>
    public const int START_HEALTH = 30;
    public const int START_GOLD = 35;

    /// <summary>
    /// The largest number the dice can show.
    /// </summary>
    public const int DICE_SIDES = 10;

    /// <summary>
    /// Seconds a step from one space to the next takes.
    /// </summary>
    private const float STEP_TIME = 0.3f;

    public int maxHealth = START_HEALTH;

    /// <summary>
    /// The count of each item the player holds, indexed like GameManager.ItemList.enabledItems.
    /// </summary>
    public NetArray<byte> inventory;

    /// <summary>
    /// The mod component on the player's piece, which board mod events name as their source.
    /// </summary>
    public ModBoardPlayer m_modBoardPlayer;

    private int m_health = START_HEALTH;
    private int m_gold = START_GOLD;
    private int m_goalScore;
    private BoardNode m_currentNode;
    private readonly List<Interaction> m_sessionInteractions = new List<Interaction>();
    private Interaction m_currentInteraction;

    public GamePlayer GamePlayer { get; private set; }

    /// <summary>
    /// The player's place on the scoreboard.
    /// </summary>
    public int CurScorePosition { get; set; }

    /// <summary>
    /// Set when a mod space's land event ran for this player during the current turn.
    /// </summary>
    public bool HasRunModdedOnLandEventThisTurn { get; set; }

    public BoardPlayerState State { get; private set; }

    /// <summary>
    /// The value of the player's last roll (its turn-order roll before the first turn).
    /// </summary>
    public int LastRoll { get; private set; }

    /// <summary>
    /// Health as the server holds it. The board game runs on the server, so it is the same as
    /// LocalHealth.
    /// </summary>
    public int ServerHealth
    {
        get { return m_health; }
    }

    public int LocalHealth
    {
        get { return m_health; }
    }

    public int Gold
    {
        get { return m_gold; }
    }

    public int GoalScore
    {
        get { return m_goalScore; }
    }

    public bool IsDead
    {
        get { return State == BoardPlayerState.Dead; }
    }

    public BoardNode CurrentNode
    {
        get { return m_currentNode; }
    }

    /// <summary>
    /// The interactions started for this player during the current turn.
    /// </summary>
    public List<Interaction> SessionInteractions
    {
        get { return m_sessionInteractions; }
    }

    /// <summary>
    /// Ties the piece to its player and puts it on the start space.
    /// </summary>
    public void Setup(GamePlayer player, BoardNode startNode, int itemCount)
    {
        GamePlayer = player;
        player.BoardObject = this;
        inventory = new NetArray<byte>(itemCount);
        m_modBoardPlayer = GetComponent<ModBoardPlayer>();
        if (m_modBoardPlayer == null)
        {
            m_modBoardPlayer = gameObject.AddComponent<ModBoardPlayer>();
        }
        m_modBoardPlayer.Player = this;
        name = "BoardPlayer_" + player.Name;
        State = BoardPlayerState.Idle;
        if (startNode != null)
        {
            PlaceOnNode(startNode);
        }
    }

    public void SetState(BoardPlayerState state)
    {
        State = state;
        if (GameManager.Board != null)
        {
            BoardStateLogger.AddLog(BoardStateEventLogType.SetPlayerState, GameManager.Board.BoardState, BoardActionType.None,
                SimpleBoardAction.Other, GameManager.Board.CurrentPlayerIndex, state);
        }
    }

    #region Resources

    /// <summary>
    /// Sets the health (a saved game's); 0 leaves the player dead.
    /// </summary>
    public void SetHealth(int health)
    {
        m_health = Mathf.Clamp(health, 0, maxHealth);
        State = m_health == 0 ? BoardPlayerState.Dead : BoardPlayerState.Idle;
    }

    public void GiveHealth(int amount)
    {
        if (IsDead)
        {
            return;
        }
        m_health = Mathf.Min(maxHealth, m_health + amount);
    }

    /// <summary>
    /// Takes the damage (after the board's modifiers changed it); a player brought to 0 health dies.
    /// </summary>
    public void ApplyDamage(DamageInstance damage)
    {
        if (IsDead)
        {
            return;
        }
        if (GameManager.Board != null)
        {
            GameManager.Board.ApplyModifierDamage(this, ref damage);
        }
        m_health = Mathf.Max(0, m_health - damage.damage);
        Debug.Log($"{name} takes {damage.damage} damage ({damage.details}), health {m_health}");
        if (m_health <= 0)
        {
            if (damage.removeKeys)
            {
                // Half of the keys fall onto the space, for whoever passes it next.
                RemoveGold(m_gold / 2, true, true);
            }
            KillPlayer(damage.killer, damage.origin, 0);
        }
    }

    /// <summary>
    /// The player dies (killed by the killer, which may be null): it is out of play and comes back
    /// with full health at the start of its next turn. The origin of the blow and the seed do not
    /// change the death on the board.
    /// </summary>
    public void KillPlayer(BoardPlayer killer, Vector3 origin, int seed)
    {
        if (IsDead)
        {
            return;
        }
        m_health = 0;
        Debug.Log($"{name} was killed" + (killer != null ? " by " + killer.name : ""));
        SetState(BoardPlayerState.Dead);
    }

    /// <summary>
    /// Brings a dead player back with full health on the nearest graveyard (or where it died).
    /// </summary>
    public void Respawn()
    {
        m_health = maxHealth;
        State = BoardPlayerState.Idle;
        BoardNode graveyard = GameManager.Board != null ? GameManager.Board.GetClosestNodeOfType(m_currentNode, BoardNodeType.Graveyard) : null;
        if (graveyard != null)
        {
            MoveTeleport(graveyard);
        }
    }

    /// <summary>
    /// Gives keys; with updateTeam the player's team members get the same count.
    /// </summary>
    public void GiveGold(int amount, bool updateTeam)
    {
        SetGoldCount(m_gold + amount, updateTeam);
    }

    /// <summary>
    /// Takes keys (no more than the player has); with spawnKeys they fall onto the player's space.
    /// </summary>
    public void RemoveGold(int amount, bool updateTeam, bool spawnKeys)
    {
        int removed = Mathf.Min(amount, m_gold);
        SetGoldCount(m_gold - removed, updateTeam);
        if (spawnKeys && removed > 0 && GameManager.KeyController != null && m_currentNode != null)
        {
            GameManager.KeyController.SpawnKeys(removed, m_currentNode, this);
        }
    }

    public void SetGoldCount(int gold, bool updateTeam)
    {
        m_gold = Mathf.Max(0, gold);
        UpdateTeam(updateTeam);
    }

    /// <summary>
    /// Gives trophies for the cost in keys. The goal index names the goal they came from (0 when
    /// none); with playEffect the trophy counter shows them flying in.
    /// </summary>
    public void GiveTrophy(int goalIndex, int cost, bool playEffect, int amount, bool updateTeam)
    {
        if (cost > 0)
        {
            RemoveGold(cost, false, false);
        }
        m_goalScore += amount;
        if (playEffect && GamePlayer != null)
        {
            BoardTrophyCurrencyCountUI trophyUI = FindObjectOfType<BoardTrophyCurrencyCountUI>();
            if (trophyUI != null)
            {
                trophyUI.GiveTrophyFromPlayerPosition(GamePlayer, amount);
            }
        }
        Debug.Log($"{name} gets {amount} trophy/trophies from goal {goalIndex}, now {m_goalScore}");
        UpdateTeam(updateTeam);
    }

    public void RemoveTrophy(int amount)
    {
        SetTrophyCount(m_goalScore - amount, true);
    }

    public void SetTrophyCount(int count, bool updateTeam)
    {
        m_goalScore = Mathf.Max(0, count);
        UpdateTeam(updateTeam);
    }

    /// <summary>
    /// Gives one of the item at the index of the enabled item list.
    /// </summary>
    public void GiveItem(byte itemIndex)
    {
        if (itemIndex >= inventory.Length)
        {
            return;
        }
        EditInventory(itemIndex, (byte)Mathf.Min(byte.MaxValue, inventory[itemIndex] + 1), true);
    }

    public void EditInventory(int itemIndex, byte count, bool updateTeam)
    {
        inventory.Set(itemIndex, count);
        UpdateTeam(updateTeam);
    }

    public void SetInventory(byte[] items, bool updateTeam)
    {
        for (int i = 0; i < inventory.Length && i < items.Length; i++)
        {
            inventory.Set(i, items[i]);
        }
        UpdateTeam(updateTeam);
    }

    private void UpdateTeam(bool updateTeam)
    {
        if (updateTeam && GamePlayer != null && GamePlayer.GameTeam != null)
        {
            GamePlayer.GameTeam.UpdateTeamResourcesFromPlayer(GamePlayer);
        }
    }

    #endregion

    #region Moving

    /// <summary>
    /// Takes the player off its space and stands it on the given one.
    /// </summary>
    public void PlaceOnNode(BoardNode node)
    {
        if (m_currentNode != null)
        {
            m_currentNode.RemovePlayer(this);
        }
        m_currentNode = node;
        int slot = node.AddPlayer(this);
        transform.position = node.GetSlotPosition(slot);
    }

    /// <summary>
    /// Moves the player straight onto the space.
    /// </summary>
    public void MoveTeleport(BoardNode node)
    {
        if (node == null)
        {
            return;
        }
        SetState(BoardPlayerState.MoveTeleport);
        PlaceOnNode(node);
        SetState(BoardPlayerState.Idle);
    }

    /// <summary>
    /// One turn: a dead player comes back, an AI player uses the first item it holds, then the
    /// player rolls, moves that many steps along the spaces (passing spaces runs their pass
    /// interactions, picks up keys and buys at goals), lands, and waits for the interactions the
    /// turn started.
    /// </summary>
    public IEnumerator DoTurn(System.Random rand)
    {
        HasRunModdedOnLandEventThisTurn = false;
        m_sessionInteractions.Clear();
        if (IsDead)
        {
            Respawn();
        }
        SetState(BoardPlayerState.GetTurnInput);
        yield return WaitForInput();
        if (GamePlayer == null || GamePlayer.IsAI)
        {
            int itemIndex = GetFirstItemIndex();
            if (itemIndex >= 0)
            {
                yield return UseItem(itemIndex, rand.Next());
            }
            if (IsDead)
            {
                yield break;
            }
        }
        int roll = rand.Next(1, DICE_SIDES + 1);
        LastRoll = roll;
        Debug.Log($"{name} rolls {roll}");
        yield return MoveSteps(roll, rand);
        if (IsDead)
        {
            SetState(BoardPlayerState.Dead);
            yield break;
        }
        yield return Land(rand);
        yield return WaitForSessionInteractions();
        if (!IsDead)
        {
            SetState(BoardPlayerState.Idle);
        }
    }

    /// <summary>
    /// An AI player (or one without an input device) goes on after a short pause; a human waits for
    /// its action button.
    /// </summary>
    private IEnumerator WaitForInput()
    {
        if (GamePlayer == null || GamePlayer.IsAI || GamePlayer.RewiredPlayer == null)
        {
            yield return new WaitForSeconds(0.5f);
            yield break;
        }
        while (!GamePlayer.RewiredPlayer.GetButtonDown(InputActions.Accept))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Walks the given number of steps. Spaces that cost no step are crossed for free; a dead end
    /// ends the move early.
    /// </summary>
    public IEnumerator MoveSteps(int steps, System.Random rand)
    {
        SetState(BoardPlayerState.Moving);
        while (steps > 0 && !IsDead)
        {
            List<BoardNodeConnection> options = m_currentNode.GetForwardConnections(this, false);
            if (options.Count == 0)
            {
                break;
            }
            BoardNodeConnection connection = options[0];
            if (options.Count > 1)
            {
                SetState(BoardPlayerState.WaitingIntersection);
                connection = ChooseDirection(options, rand);
                SetState(BoardPlayerState.Moving);
            }
            BoardNode next = connection.node;
            if (connection.transition == BoardNodeTransition.RandomTeleport)
            {
                next = m_currentNode.GetRandomTeleportTarget(rand);
            }
            yield return StepTo(next, connection.transition);
            if (next.CostsAStepToPass())
            {
                steps--;
            }
            yield return PassNode(next, steps > 0, rand);
        }
    }

    /// <summary>
    /// At an intersection: the way toward the nearest goal, else a random one.
    /// </summary>
    private BoardNodeConnection ChooseDirection(List<BoardNodeConnection> options, System.Random rand)
    {
        GameBoardController board = GameManager.Board;
        if (board != null && board.GoalNode.Length > 0)
        {
            int goal = board.ClosestGoalIndex(m_currentNode);
            if (goal >= 0)
            {
                BoardNodeConnection best = null;
                int bestDist = int.MaxValue;
                foreach (BoardNodeConnection option in options)
                {
                    int dist = board.DistToNode(option.node, board.GoalNode[goal], GameBoardController.AllTransitions);
                    if (dist >= 0 && dist < bestDist)
                    {
                        bestDist = dist;
                        best = option;
                    }
                }
                if (best != null)
                {
                    return best;
                }
            }
        }
        return options[rand.Next(0, options.Count)];
    }

    private IEnumerator StepTo(BoardNode next, BoardNodeTransition transition)
    {
        if (transition == BoardNodeTransition.Jumping)
        {
            SetState(BoardPlayerState.MoveJump);
        }
        else if (transition == BoardNodeTransition.Teleport || transition == BoardNodeTransition.RandomTeleport)
        {
            SetState(BoardPlayerState.MoveTeleport);
        }
        Vector3 from = transform.position;
        Vector3 to = next.NodePosition;
        float t = 0f;
        while (t < STEP_TIME)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(from, to, Mathf.Clamp01(t / STEP_TIME));
            yield return null;
        }
        PlaceOnNode(next);
        SetState(BoardPlayerState.Moving);
    }

    /// <summary>
    /// Passing a space: keys lying there are picked up, the goal there may be bought, and the
    /// space's pass interactions run (not on the space the move ends on).
    /// </summary>
    private IEnumerator PassNode(BoardNode node, bool movingOn, System.Random rand)
    {
        if (GameManager.KeyController != null)
        {
            GameManager.KeyController.CollectKeys(node, this);
        }
        if (GameManager.Board != null)
        {
            yield return GameManager.Board.DoGoalAtNode(this, node);
        }
        if (!movingOn)
        {
            yield break;
        }
        foreach (Interaction interaction in node.Interactions.ToArray())
        {
            if (interaction == null)
            {
                continue;
            }
            AddInteractionToSession(interaction);
            BeginInteraction(interaction);
            while (interaction.player == this && m_currentInteraction == interaction)
            {
                yield return null;
            }
        }
    }

    private IEnumerator Land(System.Random rand)
    {
        SetState(BoardPlayerState.Interacting);
        yield return m_currentNode.DoLandEvent(this, rand.Next());
    }

    /// <summary>
    /// The first inventory slot holding an item; -1 when the player has none.
    /// </summary>
    public int GetFirstItemIndex()
    {
        for (int i = 0; i < inventory.Length; i++)
        {
            if (inventory[i] > 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Uses one of the item in the slot: its use prefab is spawned at the player, the item is
    /// equipped, used, waited for until it finishes, and unequipped.
    /// </summary>
    public IEnumerator UseItem(int itemIndex, int seed)
    {
        ItemDetails details = GameManager.ItemList.enabledItems[itemIndex];
        if (inventory[itemIndex] == 0 || (details.PummelPrefab == null && details.prefab == null))
        {
            yield break;
        }
        EditInventory(itemIndex, (byte)(inventory[itemIndex] - 1), true);
        // While it is in use, an item mod's item has its mod as the active mod: the mod's scripts on
        // it are set up from that mod.
        PummelMod previousMod = WorkshopController.CurrentActiveMod;
        PummelMod itemMod = details.isWorkshop ? WorkshopController.Instance.GetLoadedModWithWorkshopID(details.publishedFileId) : null;
        if (itemMod != null)
        {
            WorkshopController.SetCurrentActiveMod(itemMod);
        }
        yield return UseSpawnedItem(details, seed);
        if (itemMod != null)
        {
            // The editor's mod is the active mod by default, not by being set.
            WorkshopController.SetCurrentActiveMod(EditorSystem.Instance != null && previousMod == EditorSystem.Instance.CurrentMod ? null : previousMod);
        }
    }

    private IEnumerator UseSpawnedItem(ItemDetails details, int seed)
    {
        GameObject spawned = details.PummelPrefab != null && GameManager.Board != null
            ? GameManager.Board.SpawnPummelPrefab(details.PummelPrefab, transform.position, transform.rotation, GameManager.Board.CurNetworkIDIndex, transform)
            : Instantiate(details.prefab, transform.position, transform.rotation, transform);
        Item item = spawned != null ? spawned.GetComponentInChildren<Item>(true) : null;
        if (item == null)
        {
            Debug.LogError($"The item {details.itemNameToken} has no Item component.");
            if (spawned != null)
            {
                Destroy(spawned);
            }
            yield break;
        }
        spawned.SetActive(true);
        // One frame for the item's components to start (a mod's item script is set up in Start).
        yield return null;
        item.details = details;
        item.player = GamePlayer;
        SetState(BoardPlayerState.ItemEquipped);
        item.Setup();
        SetState(BoardPlayerState.ItemUsing);
        yield return item.UseAndWait(seed);
        item.Unequip(false);
        if (!IsDead)
        {
            SetState(BoardPlayerState.GetTurnInput);
        }
    }

    #endregion

    #region Interactions

    /// <summary>
    /// Counts the interaction as part of this turn, so the turn waits for it to finish.
    /// </summary>
    public void AddInteractionToSession(Interaction interaction)
    {
        if (!m_sessionInteractions.Contains(interaction))
        {
            m_sessionInteractions.Add(interaction);
        }
    }

    /// <summary>
    /// Starts the interaction for this player. A forced interaction runs at once; an AI player
    /// makes its choice after a moment; a human chooses in the interaction's dialog.
    /// </summary>
    public void BeginInteraction(Interaction interaction)
    {
        m_currentInteraction = interaction;
        interaction.Setup(this);
        SetState(BoardPlayerState.MakingInteractionChoice);
        if (interaction.ForcedInteract)
        {
            MakeInteractionChoice(interaction, 0);
        }
        else if (GamePlayer == null || GamePlayer.IsAI)
        {
            GameManager.DoCoroutine(MakeAIChoice(interaction));
        }
    }

    private IEnumerator MakeAIChoice(Interaction interaction)
    {
        yield return new WaitForSeconds(1f);
        if (m_currentInteraction == interaction && !interaction.IsRunning)
        {
            MakeInteractionChoice(interaction, (byte)interaction.GetAIChoice());
        }
    }

    /// <summary>
    /// Runs the chosen option of the interaction.
    /// </summary>
    public void MakeInteractionChoice(Interaction interaction, byte choice)
    {
        SetState(BoardPlayerState.Interacting);
        int seed = GameManager.rand.Next();
        interaction.OnInteractionChoice(choice, seed);
    }

    /// <summary>
    /// Called by an interaction once its choice has run.
    /// </summary>
    public void OnInteractionFinished(Interaction interaction)
    {
        if (m_currentInteraction == interaction)
        {
            m_currentInteraction = null;
            if (!IsDead)
            {
                SetState(BoardPlayerState.CompletedInteraction);
            }
        }
    }

    private IEnumerator WaitForSessionInteractions()
    {
        while (true)
        {
            bool running = false;
            foreach (Interaction interaction in m_sessionInteractions)
            {
                if (interaction != null && !interaction.Finished)
                {
                    running = true;
                }
            }
            if (!running)
            {
                yield break;
            }
            yield return null;
        }
    }

    #endregion
}
