// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDefTypeValue
    {
        System.Collections.Generic.IEnumerable<string> Values { get; }
    }
}
