// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleVarArray2 : PELTELOR.ElreVia.Utilities.IModuleVarArray
    {
        string Id { get; }

        string ArraySizeVarPath { get; }

        PELTELOR.ElreVia.Composer.IInstanceAccess ArraySizeVarInstancePath { get; }

        PELTELOR.ElreVia.Composer.IIECType Type { get; }

        string VarPath { get; }
    }
}
