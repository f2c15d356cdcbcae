// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleParamDecl3 : IModuleParamDecl2
    {
        string Min { get; }

        string Max { get; }
    }
}
