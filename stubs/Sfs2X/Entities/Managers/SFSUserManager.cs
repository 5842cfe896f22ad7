// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the users the client knows.
using System.Collections.Generic;

namespace Sfs2X.Entities.Managers
{
    /// <summary>
    /// The users met in the server's messages (oneself from the login on), by id.
    /// </summary>
    public class SFSUserManager
    {
        private readonly Dictionary<int, User> users = new Dictionary<int, User>();

        /// <summary>
        /// Null for an id the client has not met.
        /// </summary>
        public User GetUserById(int userId)
        {
            lock (users)
            {
                User user;
                return users.TryGetValue(userId, out user) ? user : null;
            }
        }

        internal void AddUser(User user)
        {
            lock (users)
            {
                users[user.Id] = user;
            }
        }

        internal void Clear()
        {
            lock (users)
            {
                users.Clear();
            }
        }
    }
}
