// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPackage5 : PELTELOR.ElreVia.Utilities.IPackage4
    {
        string Build { get; }
    }
}
