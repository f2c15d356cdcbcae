// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDefTypeFlag
    {
        System.Collections.Generic.IEnumerable<string> Flags { get; }
    }
}
