// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPriorityInfo
    {
        string this[string key] { get; }

        bool ContainsKey(string key);
    }
}
