// Stand-in for Unity.Services.Authentication.AuthenticationService: signs in anonymously at once,
// with a player id made on this machine (Unity's online services are not here).
using System;
using System.Threading.Tasks;

namespace Unity.Services.Authentication
{
    public static partial class AuthenticationService
    {
        private static readonly LocalAuthenticationService s_instance = new LocalAuthenticationService();

        public static IAuthenticationService Instance => s_instance;

        private sealed partial class LocalAuthenticationService : IAuthenticationService
        {
            private const string IdCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

            private string m_playerId;

            public bool IsSignedIn => m_playerId != null;

            public string PlayerId => m_playerId;

            public Task SignInAnonymouslyAsync()
            {
                if (m_playerId == null)
                {
                    // A 28-character id, the length the service hands out.
                    char[] id = new char[28];
                    Random random = new Random();
                    for (int i = 0; i < id.Length; i++)
                        id[i] = IdCharacters[random.Next(IdCharacters.Length)];
                    m_playerId = new string(id);
                }
                return Task.CompletedTask;
            }
        }
    }
}
