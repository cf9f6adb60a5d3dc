// Stand-in for Unity.Services.Authentication.IAuthenticationService (Unity's online services are not here).
using System.Threading.Tasks;

namespace Unity.Services.Authentication
{
    public interface IAuthenticationService
    {
        bool IsSignedIn { get; }

        string PlayerId { get; }

        Task SignInAnonymouslyAsync();
    }
}
