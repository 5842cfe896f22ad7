// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: user variables.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public interface UserVariable
    {
        string Name { get; }
        object Value { get; }
        bool IsNull();
        string GetStringValue();
        int GetIntValue();
    }

    /// <summary>
    /// A named value of a user. The getters read the value as their type; a value of another type
    /// is a cast error, and numbers convert between the numeric types.
    /// </summary>
    public class SFSUserVariable : UserVariable
    {
        public SFSUserVariable(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public bool IsNull()
        {
            return Value == null;
        }

        public string GetStringValue()
        {
            return TypedValue.As<string>(Value);
        }

        public int GetIntValue()
        {
            return TypedValue.ToNumber<int>(Value);
        }

        public override string ToString()
        {
            return "[UVar: " + Name + ", value: " + Value + "]";
        }
    }
}
