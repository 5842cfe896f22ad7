// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the requests' base.
using Newtonsoft.Json.Linq;

namespace Sfs2X.Requests
{
    /// <summary>
    /// A request that SmartFox.Send turns into one message ("op") of the line protocol.
    /// </summary>
    public abstract class BaseRequest
    {
        /// <summary>
        /// The message to send, or null when the request cannot be sent (Send then drops it).
        /// </summary>
        internal abstract JObject ToMessage(SmartFox sfs);
    }
}
