// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the game requests' namespace.
namespace Sfs2X.Requests.Game
{
    /// <summary>
    /// The project imports this namespace but sends no game request; this type only makes the
    /// namespace exist.
    /// </summary>
    internal static class GameRequests
    {
    }
}
