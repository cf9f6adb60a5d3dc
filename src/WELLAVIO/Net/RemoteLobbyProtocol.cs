/*
 * Two plain data holders describe a server: one keeps player, observer and game type values as
 * bytes, the other as ints plus an ip string; each constructor only copies its arguments into
 * public mutable fields, with no checks.
 */
namespace WELLAVIO.Net {
    public class ServerBroadcastInfo {
        public string server_name;
        /// <summary>
        /// As bytes these values range 0 to 255, while ServerData keeps the same fields as int.
        /// </summary>
        public byte players;
        public byte observers;
        public byte game_type;

        public ServerBroadcastInfo(string _server_name, byte _players, byte _observers, byte _game_type) {
            server_name = _server_name;
            players = _players;
            observers = _observers;
            game_type = _game_type;
        }
    }

    public class ServerData {
        public string server_name;
        public int players;
        public int observers;
        public int game_type;
        public string ip;
        public ServerData(string _server_name, int _players, int _observers, int _game_type, string _ip) {
            server_name = _server_name;
            players = _players;
            observers = _observers;
            game_type = _game_type;
            ip = _ip;
        }
    }
}
