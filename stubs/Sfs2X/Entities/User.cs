// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: users.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        bool IsItMe { get; }
        List<UserVariable> GetVariables();
        UserVariable GetVariable(string name);
    }

    public class SFSUser : User
    {
        private readonly object sync = new object();
        private readonly List<UserVariable> variables = new List<UserVariable>();

        public SFSUser(int id, string name, bool isItMe)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; private set; }

        public string Name { get; internal set; }

        public bool IsItMe { get; private set; }

        /// <summary>
        /// A copy of the user's variables, in the order they were first set.
        /// </summary>
        public List<UserVariable> GetVariables()
        {
            lock (sync)
            {
                return new List<UserVariable>(variables);
            }
        }

        public UserVariable GetVariable(string name)
        {
            lock (sync)
            {
                int i = IndexOf(name);
                return i < 0 ? null : variables[i];
            }
        }

        /// <summary>
        /// Sets a variable; a null variable value removes it.
        /// </summary>
        public void SetVariable(UserVariable variable)
        {
            lock (sync)
            {
                int i = IndexOf(variable.Name);
                if (variable.IsNull())
                {
                    if (i >= 0)
                    {
                        variables.RemoveAt(i);
                    }
                }
                else if (i >= 0)
                {
                    variables[i] = variable;
                }
                else
                {
                    variables.Add(variable);
                }
            }
        }

        public override string ToString()
        {
            return "[User: " + Name + ", Id: " + Id + ", isMe: " + IsItMe + "]";
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < variables.Count; i++)
            {
                if (variables[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
