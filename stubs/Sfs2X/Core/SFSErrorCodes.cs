// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: error messages by code.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    /// <summary>
    /// Messages set here replace the server's text in LOGIN_ERROR and ROOM_JOIN_ERROR events of
    /// the same code.
    /// </summary>
    public static class SFSErrorCodes
    {
        private static readonly Dictionary<int, string> messages = new Dictionary<int, string>();

        public static void SetErrorMessage(int code, string message)
        {
            lock (messages)
            {
                messages[code] = message;
            }
        }

        /// <summary>
        /// The message set for the code, or the given one when none was set.
        /// </summary>
        internal static string GetErrorMessage(int code, string fallback)
        {
            lock (messages)
            {
                string message;
                return messages.TryGetValue(code, out message) ? message : fallback;
            }
        }
    }
}
