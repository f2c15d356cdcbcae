// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILMLibraryInfo
    {
        ILibParameterTable ParamTable { get; set; }

        bool SystemApplication { get; set; }
    }
}
