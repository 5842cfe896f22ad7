// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: connection settings.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public ConfigData()
        {
            Host = "127.0.0.1";
            Port = 9933;
        }

        public string Host { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The zone that logins name when their request gives none.
        /// </summary>
        public string Zone { get; set; }

        /// <summary>
        /// Writes each message sent and received to the standard error.
        /// </summary>
        public bool Debug { get; set; }

        /// <summary>
        /// Kept for the callers; the connection is always a plain socket.
        /// </summary>
        public bool UseBlueBox { get; set; }
    }
}
