// Stand-in for Rewired's PlayerActiveControllerChangedDelegate (the package is not here).
namespace Rewired
{
    public delegate void PlayerActiveControllerChangedDelegate(Player player, Controller controller);
}
