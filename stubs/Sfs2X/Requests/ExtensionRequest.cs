// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the extension request.
using Newtonsoft.Json.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace Sfs2X.Requests
{
    public class ExtensionRequest : BaseRequest
    {
        private readonly string extCmd;
        private readonly ISFSObject parameters;
        private readonly Room room;

        /// <summary>
        /// A null room addresses the zone's extension. useUDP is kept for the callers: every
        /// message goes over the one TCP connection.
        /// </summary>
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room, bool useUDP)
        {
            this.extCmd = extCmd;
            this.parameters = parameters;
            this.room = room;
        }

        internal override JObject ToMessage(SmartFox sfs)
        {
            if (string.IsNullOrEmpty(extCmd))
            {
                return null;
            }
            JObject message = new JObject();
            message["op"] = "ext";
            message["cmd"] = extCmd;
            message["params"] = Wire.Encode(parameters ?? new SFSObject());
            message["room"] = room != null ? new JValue(room.Id) : JValue.CreateNull();
            return message;
        }
    }
}
