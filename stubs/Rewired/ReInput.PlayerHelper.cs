// Stand-in for Rewired's ReInput.PlayerHelper (the package is not here): the players of the input configuration.
using System.Collections.Generic;

namespace Rewired
{
    public static partial class ReInput
    {
        public sealed partial class PlayerHelper
        {
            // The number of players set up in the game's Rewired input manager (slots 0..7).
            internal const int DefaultPlayerCount = 8;

            private readonly List<Player> m_players = new List<Player>();
            private readonly Player m_systemPlayer = new Player(9999999, "SYSTEM");

            internal PlayerHelper()
            {
                for (int i = 0; i < DefaultPlayerCount; i++)
                    m_players.Add(new Player(i, "Player" + i));
            }

            public int playerCount
            {
                get { return m_players.Count; }
            }

            // The players, without the system player.
            public IList<Player> Players
            {
                get { return m_players.AsReadOnly(); }
            }

            public Player SystemPlayer
            {
                get { return m_systemPlayer; }
            }

            // The player with this id (the system player for its id), or null.
            public Player GetPlayer(int playerId)
            {
                if (playerId == m_systemPlayer.id)
                    return m_systemPlayer;
                foreach (Player p in m_players)
                {
                    if (p.id == playerId)
                        return p;
                }
                return null;
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer)
            {
                var list = new List<Player>();
                if (includeSystemPlayer)
                    list.Add(m_systemPlayer);
                list.AddRange(m_players);
                return list.AsReadOnly();
            }
        }
    }
}
