// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IUserMembers
    {
        int Count { get; }

        object ToArray();

        bool Contains(string name);
    }
}
