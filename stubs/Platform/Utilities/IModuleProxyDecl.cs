// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleProxyDecl
    {
        IDecl FBDecl { get; }
    }
}
