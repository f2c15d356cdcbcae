// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleIoDecl
    {
        string Id { get; }

        EModuleIo Dir { get; }

        string VarPath { get; }

        string Type { get; }

        string Description { get; }

        string DisplayName { get; }
    }
}
