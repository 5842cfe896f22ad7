// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the leave-room request.
using Newtonsoft.Json.Linq;
using Sfs2X.Entities;

namespace Sfs2X.Requests
{
    public class LeaveRoomRequest : BaseRequest
    {
        private readonly Room room;

        public LeaveRoomRequest(Room room)
        {
            this.room = room;
        }

        /// <summary>
        /// With no room given, the last joined room; with none joined, nothing is sent.
        /// </summary>
        internal override JObject ToMessage(SmartFox sfs)
        {
            Room target = room ?? sfs.LastJoinedRoom;
            if (target == null)
            {
                return null;
            }
            JObject message = new JObject();
            message["op"] = "leave";
            message["room"] = target.Id;
            return message;
        }
    }
}
