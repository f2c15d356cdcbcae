// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IAssemblyResolutionType
    {
        PELTELOR.ElreVia.Core.Components.IResolutionType NotFoundInPlugInDirs { get; }

        PELTELOR.ElreVia.Core.Components.IResolutionType NotFound { get; }
    }
}
