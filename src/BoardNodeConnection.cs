using System;

/// <summary>
/// One link from a board node to another: the node it leads to, which way it may be walked and how
/// a player crosses it (walking, jumping, teleporting …).
/// </summary>
[Serializable]
public class BoardNodeConnection
{
    public BoardNode node;
    public BoardNodeConnectionDirection connection_type;
    public BoardNodeTransition transition = BoardNodeTransition.Walking;

    /// <summary>
    /// Whether players may use this link now; actions switch it on and off during play.
    /// </summary>
    public bool isEnabled = true;

    /// <summary>
    /// Links flagged here are switched off when play starts.
    /// </summary>
    public bool disabledOnStart;

    public BoardNodeConnection() { }

    public BoardNodeConnection(BoardNode node, BoardNodeConnectionDirection connectionType, BoardNodeTransition transition)
    {
        this.node = node;
        this.connection_type = connectionType;
        this.transition = transition;
    }
}
