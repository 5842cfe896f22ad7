// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: rooms.
namespace Sfs2X.Entities
{
    public interface Room
    {
        int Id { get; }
        string Name { get; }
        bool IsGame { get; }
    }

    public class SFSRoom : Room
    {
        public SFSRoom(int id, string name, bool isGame)
        {
            Id = id;
            Name = name;
            IsGame = isGame;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public bool IsGame { get; private set; }

        public override string ToString()
        {
            return "[Room: " + Name + ", Id: " + Id + "]";
        }
    }
}
