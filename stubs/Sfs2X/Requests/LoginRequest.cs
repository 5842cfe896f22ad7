// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the login request.
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace Sfs2X.Requests
{
    public class LoginRequest : BaseRequest
    {
        private readonly string userName;
        private readonly string password;
        private readonly string zoneName;
        private readonly ISFSObject parameters;

        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            this.userName = userName;
            this.password = password;
            this.zoneName = zoneName;
            this.parameters = parameters;
        }

        /// <summary>
        /// With no zone named, the zone of the connection's ConfigData.
        /// </summary>
        internal override JObject ToMessage(SmartFox sfs)
        {
            JObject message = new JObject();
            message["op"] = "login";
            message["zone"] = zoneName ?? (sfs.Config != null ? sfs.Config.Zone : null);
            message["user"] = userName ?? string.Empty;
            message["pass"] = password ?? string.Empty;
            message["params"] = Wire.Encode(parameters ?? new SFSObject());
            return message;
        }
    }
}
