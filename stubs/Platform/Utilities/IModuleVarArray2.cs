// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleVarArray2 : IModuleVarArray
    {
        string Id { get; }

        string ArraySizeVarPath { get; }

        IInstanceAccess ArraySizeVarInstancePath { get; }

        IIECType Type { get; }
    }
}
