// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleMetaData2 : IModuleMetaData
    {
        string DefaultInstName { get; }
    }
}
