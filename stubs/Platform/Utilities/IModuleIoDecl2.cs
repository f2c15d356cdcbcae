// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleIoDecl2 : PELTELOR.ElreVia.Composer.IModuleIoDecl
    {
        System.Collections.Generic.IList<string> Modifiers { get; }

        PELTELOR.ElreVia.Utilities.IModuleTaskRef IoTask { get; }

        string VarPath { get; }

        PELTELOR.ElreVia.Composer.IInstanceAccess VarInstancePath { get; }

        PELTELOR.ElreVia.Composer.EModuleIo Dir { get; }

        string Type { get; }
    }
}
