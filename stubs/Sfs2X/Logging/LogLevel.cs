// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: log levels.
namespace Sfs2X.Logging
{
    /// <summary>
    /// The project imports this namespace and names nothing in it; the client's own debug lines
    /// (ConfigData.Debug) are of level DEBUG, its warnings of WARN.
    /// </summary>
    public enum LogLevel
    {
        DEBUG = 100,
        INFO = 200,
        WARN = 300,
        ERROR = 400
    }
}
