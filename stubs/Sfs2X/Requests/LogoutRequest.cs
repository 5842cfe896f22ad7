// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the logout request.
using Newtonsoft.Json.Linq;

namespace Sfs2X.Requests
{
    public class LogoutRequest : BaseRequest
    {
        internal override JObject ToMessage(SmartFox sfs)
        {
            JObject message = new JObject();
            message["op"] = "logout";
            return message;
        }
    }
}
