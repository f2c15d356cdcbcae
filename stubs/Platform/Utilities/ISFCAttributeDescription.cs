// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ISFCAttributeDescription
    {
        object Identifier { get; }

        bool Hidden { get; }
    }
}
